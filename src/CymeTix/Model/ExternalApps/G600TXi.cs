/*
 * Installs, launches, shows, feeds and stops a TXi avionics executable kept under the common
 * application-data folder. Install downloads an XML descriptor, reads the package URL from its url
 * element, downloads the package with progress and extracts it next to the executable. Launch
 * first kills any running copy and then starts the executable with arguments chosen by simulator
 * type. Show waits for a data-download window and then the main window before the base class
 * positions it. Button presses are sent as UDP text packets to a local port, but only after a
 * first press has created the client. Hide closes that client and kills the process.
 */
using CymeTix.Model.MobiFlight.Joysticks;
using MobiFlight;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Automation;
using System.Xml.Linq;
using static CymeTix.Model.AircraftManager;
using static System.Net.Mime.MediaTypeNames;

namespace CymeTix.Model.ExternalApps
{
    internal class G600TXi : ExternalBaseApp
    {
        private const string XML_CONFIG_URL = "https://updates.example/txi/TXi.xml";
        /// <summary>
        /// Launch arguments: the XPLANE set is used when FlightSim.FlightSimType is XPLANE, and the
        /// MSFS set in every other case.
        /// </summary>
        private const string LAUNCH_ARGS_MSFS = "/MSFS /SELNOTO_G1000";
        private const string LAUNCH_ARGS_XPLANE = "/XPLANE /SELNOTO_G1000";
        /// <summary>
        /// Created lazily by ActivateTxi and cleared by ShutDownNativeTxiAvionics; its being null
        /// means presses are not forwarded.
        /// </summary>
        protected UdpClient udpClient;
        protected readonly string udpTargetIp = "127.0.0.1";
        protected readonly int udpTargetPort = 12347;

        /// <summary>
        /// Set by the first button press and reset on Hide, so after each Hide the next press only
        /// reactivates.
        /// </summary>
        protected bool IsTxiActivated = false;

        /// <summary>
        /// Reset at the start of every Show so each Show waits for the download window again.
        /// </summary>
        private bool DownloadWindowDetectedFlag = false;
        private double? lastProgress = null;

        public override string Executable => "EZS_TXi.exe";

        public override string AppName => "SELNOTO G600TXi";

        public override string WindowTitle => "Native TXI Avionics";

        /// <summary>
        /// Compared by UI Automation against the whole window name, ignoring case, so only a window
        /// named exactly this matches.
        /// </summary>
        public string DownloadWindowTitle => " - Updating Data";


        #region Core ExternalBaseApp overrides

        /// <summary>
        /// Same folder as GetExecutablePath, so the base CheckIfInstalled and Launch logic look in
        /// the same place.
        /// </summary>
        protected override string GetInstallationPath()
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "LanvaDex",
                "G600TXi");
        }

        /// <summary>
        /// Never throws: every failure is logged and reported as an Error status.
        /// DeviceGroupManager then still calls Launch, which reports "Installation not found" if
        /// the executable is still missing.
        /// </summary>
        public override async Task Install()
        {
            try
            {
                string exePath = GetExecutablePath();

                // Ensure the destination directory exists
                EnsureDirectoryExists(exePath);

                // Check if TXi is already installed
                if (!File.Exists(exePath))
                {
                    // TXi not found - fetch zip and install
                    await DownloadAndInstallAsync(exePath);
                }
            }
            catch (Exception ex)
            {
                OnStatusChanged("Error", "Installation failed", 0);
                Log.Instance.error("Error installing/launching TXi: " + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the base Launch, a missing executable is reported through status and log instead
        /// of an exception.
        /// </summary>
        public override void Launch()
        {
            string exePath = GetExecutablePath();

            if (!File.Exists(exePath))
            {
                OnStatusChanged("Error", "Installation not found", 0);
                Log.Instance.error("TXi executable not found. Please launch TXi manually once to complete installation.");
                return;
            }

            LaunchIfAvailable(exePath);
        }

        /// <summary>
        /// Returns to the caller at the first await; positioning happens after the waits, through
        /// the base class retry loop.
        /// </summary>
        public override async void Show(WpfScreenHelper.Screen screen)
        {
            DownloadWindowDetectedFlag = false;

            // The .txi file downloading may take a while and should be complete before showing the window
            await WaitForNavDataDownloadedCompletely();

            base.Show(screen);
        }

        /// <summary>
        /// Each pass of the first loop costs a lookup of up to one second plus 100 ms, so 300
        /// misses take at least 30 seconds. If no download window appears, the method returns and
        /// Show positions the window straight away.
        /// </summary>
        private async Task WaitForNavDataDownloadedCompletely() {
            int retryAttempts = 0;

            // Wait 30 seconds for the download window to appear
            while (retryAttempts < 300 && !DownloadWindowDetectedFlag)
            {
                AutomationElement downloadWindow = await UIAutomationHelper.FindWindowByTitleAsync(DownloadWindowTitle);

                if (downloadWindow != null)
                {
                    DownloadWindowDetectedFlag = true;
                    Log.Instance.debug("TXi download window detected"); 
                }
                else
                {
                    retryAttempts++;
                    await Task.Delay(100);
                }
            }

            if (!DownloadWindowDetectedFlag)
            {
                Log.Instance.debug("TXi download window not detected after waiting 30 seconds");
                return;
            }

            AutomationElement txiWindowFound = null;
            int txiWindowRetryCount = 0;

            // Wait for the TXi window to appear
            while (txiWindowRetryCount < 50 && txiWindowFound == null)
            {
                // The second loop allows 50 misses of at least 100 ms each before giving up.
                txiWindowFound = await UIAutomationHelper.FindWindowByTitleAsync(WindowTitle);

                if (txiWindowFound == null)
                {
                    txiWindowRetryCount++;
                    await Task.Delay(100);
                    Log.Instance.log($"Waiting for TXi window to appear{new string('.', txiWindowRetryCount)}", LogSeverity.Info);
                    continue;
                }
                Log.Instance.debug("TXi window detected");
                break;
            }

            // Either outcome lets Show continue; this only decides what is logged.
            if (txiWindowFound == null)
            {
                Log.Instance.debug("TXi window not detected after waiting for 5 seconds");
                return;
            }

            Log.Instance.debug("TXi window progress detection completed");
        }

        /// <summary>
        /// The UDP client is closed first, so presses after this point are not sent. If the process
        /// has exited, the base Hide finds no window and returns.
        /// </summary>
        public override void Hide()
        {
            try
            {
                ShutDownNativeTxiAvionics();
                StopTxiProcess();
            }
            catch (Exception ex)
            {
                Log.Instance.debug("Error terminating TxiAvionics: " + ex.Message);
            }

            base.Hide();
        }

        #endregion

        #region Install Helper Methods

        private static string GetExecutablePath()
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "LanvaDex",
                "G600TXi",
                "EZS_TXi.exe");
        }

        private static void EnsureDirectoryExists(string exePath)
        {
            // CreateDirectory does nothing when the folder already exists, and it creates any
            // missing parent folders.
            Directory.CreateDirectory(Path.GetDirectoryName(exePath));
        }

        /// <summary>
        /// Progress reports go out through StatusChanged, which DeviceGroupManager forwards to a
        /// LoadingWindow.
        /// </summary>
        private async Task DownloadAndInstallAsync(string exePath)
        {
            Log.Instance.info("EZS_TXi.exe not found, checking XML configuration...");
            OnStatusChanged("Install", "Verifying installation", 0);

            // Fetch XML configuration and extract download URL
            string downloadUrl = await GetDownloadUrlFromXmlAsync(XML_CONFIG_URL);
            // With no URL, nothing is downloaded; Launch later finds no executable and reports
            // that.
            if (string.IsNullOrEmpty(downloadUrl))
            {
                Log.Instance.error("Could not find download URL in XML configuration.");
                // return without launching, let user launch manually
                return;
            }

            Log.Instance.info($"Downloading TXi package from {downloadUrl}...");
            OnStatusChanged("Install", "Downloading package", 0);

            // Temporary file location during download
            string tempDownloadPath = Path.Combine(
                Path.GetTempPath(),
                "EZS_TXi_Download.zip");

            // Download the file with progress tracking
            await DownloadFileWithProgressAsync(downloadUrl, tempDownloadPath);
            OnStatusChanged("Install", "Extracting package",0);

            // Extract or move the downloaded file
            ExtractOrMoveTxiPackage(tempDownloadPath, exePath);

            OnStatusChanged("Install", "Installation complete", 100);
            Log.Instance.info("TXi download and installation complete.");
        }

        /// <summary>
        /// A zip is unpacked into the executable's folder, replacing files with the same names; any
        /// other file is moved onto the executable path, replacing it.
        /// </summary>
        private static void ExtractOrMoveTxiPackage(string downloadedFilePath, string targetExePath)
        {
            if (Path.GetExtension(downloadedFilePath)
                    .Equals(".zip", StringComparison.OrdinalIgnoreCase))
            {
                // If it's a zip file, extract it
                Log.Instance.info("Extracting ZIP package...");
                string destDirectory = Path.GetDirectoryName(targetExePath);

                ZipFile.ExtractToDirectory(downloadedFilePath, destDirectory, overwriteFiles: true);
            }
            else
            {
                // Not a zip, so just move it as "G600TXi/EZS_TXi.exe"
                File.Move(downloadedFilePath, targetExePath, overwrite: true);
            }
        }

        /// <summary>
        /// Matches by process name without ".exe". Each process gets a close request, then a kill,
        /// then a wait of up to one second. Errors are caught per process, so one failure does not
        /// stop the others.
        /// </summary>
        private void StopTxiProcess()
        {
            // Get all processes with the name "EZS_TXi"
            var processes = Process.GetProcessesByName("EZS_TXi");

            // If there aren't any processes, return
            if (processes.Length == 0)
            {
                return;
            }

            // For each process, close the main window and kill the process
            foreach (Process proc in processes)
            {
                try
                {
                    // Raised once for each running process, with the progress at 100.
                    OnStatusChanged("Launch", "Stopping avionics", 100);
                    // Close the main window of the process
                    proc.CloseMainWindow();
                    proc.Kill();
                    // Wait for the process to exit
                    proc.WaitForExit(1000);
                }
                catch (SystemException ex)
                {
                    Log.Instance.error("Error terminating existing TXi process: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Killing any running copy first keeps a single instance running with the new arguments.
        /// </summary>
        private void LaunchIfAvailable(string exePath)
        {
            // for now just terminate any existing instances before launching
            StopTxiProcess();

            // Check again if the file exists (it may have been added manually)
            if (File.Exists(exePath))
            {
                OnStatusChanged("Launch", "Launching avionics", 100);
                Log.Instance.info("Launching TXi from " + exePath + "...");

                var launchArgs = FlightSim.FlightSimType == FlightSimType.XPLANE
                    ? LAUNCH_ARGS_XPLANE
                    : LAUNCH_ARGS_MSFS;

                // Launch the TXi executable
                var startInfo = new ProcessStartInfo
                {
                    FileName = exePath,
                    Arguments = launchArgs,
                    UseShellExecute = false,
                    WorkingDirectory = Path.GetDirectoryName(exePath)
                };

                Process.Start(startInfo);
            }
            else
            {
                Log.Instance.error("TXi executable could not be found even after download attempt.");
            }
        }

        /// <summary>
        /// Returns the trimmed text of the root's url child, or null when the root or that element
        /// is missing. Network and XML parse errors propagate to Install's catch.
        /// </summary>
        private static async Task<string> GetDownloadUrlFromXmlAsync(string xmlUrl)
        {
            using (var client = new WebClient())
            {
                string xmlContent = await client.DownloadStringTaskAsync(xmlUrl);
                var doc = XDocument.Parse(xmlContent);
                var root = doc.Root;
                return root?.Element("url")?.Value?.Trim();
            }
        }

        /// <summary>
        /// Each WebClient progress event is passed on as an Install status carrying the same
        /// percentage.
        /// </summary>
        private async Task DownloadFileWithProgressAsync(string url, string destinationPath)
        {
            using (var client = new WebClient())
            {
                client.DownloadProgressChanged += (s, e) =>
                {
                    OnStatusChanged("Install",$"Downloading base package ({e.ProgressPercentage}%)" , e.ProgressPercentage);
                };
                await client.DownloadFileTaskAsync(new Uri(url), destinationPath);
            }
        }
        #endregion

        #region Native Button Handling

        /// <summary>
        /// The first press after start or Hide only creates the UDP client; that press itself is
        /// not sent.
        /// </summary>
        public override void OnButtonPressed(string deviceName, InputEventArgs e)
        {

            if (!IsTxiActivated)
            {
                ActivateTxi();
                return;
            }
            SendUdpInputEvent(deviceName, e);
        }


        /// <summary>
        /// Activates the native TXi avionics the first time a physical avionics button is pressed.
        /// This is required to enable native avionics functionality, which must be pressed at least once.
        /// </summary>
        protected virtual void ActivateTxi()
        {
            // A repeated call leaves the existing client in place.
            if (IsTxiActivated)
            {
                return;
            }
            // We can just create the UdpClient here to send events
            udpClient = new UdpClient();
            IsTxiActivated = true;
        }

        /// <summary>
        /// The finally clears the client and the activation flag even if Close throws.
        /// </summary>
        protected void ShutDownNativeTxiAvionics()
        {
            try
            {
                udpClient?.Close();
                // Release the client immediately.
            }
            finally
            {
                udpClient = null;
                IsTxiActivated = false;
            }
        }

        /// <summary>
        /// Sends a UDP Packet to TXi - the UDP gateway is operational in this Window after TXi is activated
        /// </summary>
        private void SendUdpInputEvent(string deviceName, InputEventArgs e)
        {
            // Logs and drops the press when the client is missing, for example after a Hide.
            if (udpClient == null)
            {
                Log.Instance.log($"UDP client not initialized. Cannot send input event for {e.Name} on {e.DeviceId}", LogSeverity.Error);
                return;
            }

            try
            {
                // The payload is the device name, an underscore and the event's DeviceId, encoded
                // as UTF-8; for example, device "G1000One" and id "7" give "G1000One_7".
                string packetData = deviceName + "_" + e.DeviceId;
                byte[] sendBytes = Encoding.UTF8.GetBytes(packetData);

                udpClient.Send(sendBytes, sendBytes.Length, udpTargetIp, udpTargetPort);
            }
            catch (Exception ex)
            {
                Log.Instance.log($"Failed to send UDP packet: {ex.Message}", LogSeverity.Error);
            }
        }


        #endregion
    }
}
