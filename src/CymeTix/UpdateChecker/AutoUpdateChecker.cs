/*
 * Checks a remote XML version list for a newer release, then downloads and launches its installer.
 * CheckForUpdate builds a cache query from a user/machine hash, a stored GUID and the start count.
 * It fetches the list and sets Available and LatestVersion when an eligible entry is newer than
 * the running assembly. StartUpdate is meant to receive such a version dictionary. The download
 * saves the installer under the temp folder and forwards progress only when the whole percentage
 * changes. It then checks the file's SHA-1 against the entry's "checksum" value and, on a match,
 * starts the installer silently and exits the process. StopUpdate cancels and disposes whichever
 * client the last download created.
 */
using MobiFlight;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;
using System.Xml;

namespace CymeTix.UpdateChecker
{
    public class AutoUpdateChecker
    {
        /// <summary>
        /// Used as WebRequest.Timeout, which covers the GetResponse call.
        /// </summary>
        private readonly int UpdateCheckTimeoutInMs = 5000;
        private readonly string UpdateUrl = "https://downloads.example/launcher/updates.xml";
        private WebClient client;

        public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;

        /// <summary>
        /// Reset to false at the start of every check, while LatestVersion keeps the value from an
        /// earlier successful check.
        /// </summary>
        public bool Available { get; protected set; }
        public Dictionary<string, string> LatestVersion { get; protected set; }

        private void _handleWebException(WebException e)
        {
            String reason = "";
            if (e.Status == WebExceptionStatus.Timeout)
            {
                reason = " due to timeout";
            }
            Log.Instance.log($"Download FAILED{reason}, probably a connection error. ({e.Status})", LogSeverity.Error);
        }

        /// <summary>
        /// Produces version → child element name → inner text. For example, a version element with
        /// version="1.2.3" and children beta "no", url and checksum becomes {"1.2.3": {"beta":
        /// "no", "url": ..., "checksum": ...}}. An empty dictionary is returned on any failure.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> DownloadVersionInformation(string url)
        {
            Dictionary<string, Dictionary<string, string>> version_list = new Dictionary<string, Dictionary<string, string>>();

            WebRequest wr = WebRequest.Create(url);

            // NoCacheNoStore stops a cached copy of the list from being served.
            wr.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

            wr.Timeout = UpdateCheckTimeoutInMs;

            Stream stream = null;
            try
            {
                Log.Instance.log("Checking for available updates...", LogSeverity.Info);
                stream = wr.GetResponse().GetResponseStream();
            }
            catch (WebException e)
            {
                _handleWebException(e);
                return version_list;
            }

            if (stream == null)
            {
                MessageBox.Show("Error download version list failed");
                return version_list;
            }

            XmlDocument versionFile = new XmlDocument();
            try
            {
                // Disposing the stream releases the response and its connection.
                using (stream)
                {
                    versionFile.Load(stream);
                }
            }
            catch (XmlException e)
            {
                // An unreadable list, like a failed download, reports no update.
                Log.Instance.log($"Version list could not be read: {e.Message}", LogSeverity.Error);
                return version_list;
            }

            foreach (XmlNode version in versionFile.DocumentElement)
            {
                if (version.HasChildNodes)
                {
                    // Elements without children are skipped; a repeated version attribute replaces
                    // the earlier entry.
                    version_list[version.Attributes["version"].Value] = new Dictionary<string, string>();

                    foreach (XmlNode node in version)
                    {
                        version_list[version.Attributes["version"].Value][node.Name] = node.InnerText;
                    }
                }
            }

            return version_list;
        }

        public void CheckForUpdate(bool BetaEnabled)
        {
            Available = false;

            // add some unique data so each user can be tracked individually
            // this way registering and keeping track of the cache id in the webserver access log
            // we can count number of users much better
            string uniqueCacheId = (Environment.UserName + Environment.MachineName).GetHashCode().ToString();

            // even if a user has a shared account and delets his generated cachid
            // this number can help to identify how often the first start happens
            if (Properties.Settings.Default.CacheId == "0")
            {
                // Replaces the "0" default once, on the first check, and persists it so later
                // checks reuse the same GUID.
                Properties.Settings.Default.CacheId = System.Guid.NewGuid().ToString();
                Properties.Settings.Default.Save();
            }
            // Example: "12345-<guid>-3" for user/machine hash 12345 and a start count of 3.
            string completeCacheId = $"{uniqueCacheId}-{Properties.Settings.Default.CacheId}-{Properties.Settings.Default.Started}";

            var info = DownloadVersionInformation(UpdateUrl + "?cache=" + completeCacheId);

            var currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // A major version of 0 marks an unreleased build, and no result is set.
            if (currentVersion.Major == 0)
            {
                Log.Instance.log("Skipping update check since this is an unreleased build.", LogSeverity.Info);
                return;
            }

            // Find returns the first key, in dictionary enumeration order, whose entry is allowed.
            // Without BetaEnabled only beta "no" qualifies; with it, "yes" also does. An empty
            // list gives "0.0.0", which never exceeds a released version.
            string max = info.Keys.ToList().Find(v => (BetaEnabled && info[v]["beta"] == "yes") || info[v]["beta"] == "no") ?? "0.0.0";

            var maxVersion = new Version(max);
            // Version compares numerically by component, so 1.10.0 is newer than 1.9.0.
            if (maxVersion.CompareTo(currentVersion) <= 0)
            {
                Log.Instance.log("Application is up to date.", LogSeverity.Info);
                return;
            }

            LatestVersion = info[max];
            Available = true;
            Log.Instance.log("Update available. Latest version is: " + max, LogSeverity.Info);
        }

        private void DownloadInstallerToTempFile(Dictionary<string, string> versionInfo, string mode)
        {
            string url = versionInfo["url"];
            // Upper-cased because CheckIfFileIsHere produces uppercase hex and compares exactly.
            string checksum = versionInfo["checksum"].ToUpper();

            string TempPath = Path.GetTempPath();
            String fileName = GetFileName(url);
            // GetTempPath ends with a separator, so plain concatenation forms a valid path.
            string CurrentFileName = TempPath + fileName;
            Uri uri = new Uri(url);

            client = new WebClient();
            var downloadPercentage = 0;

            client.DownloadProgressChanged += (s, e) =>
            {
                // Example: 512 of 2048 bytes gives 25; repeated values are dropped, so subscribers
                // see about one event per percent.
                int currentPercentage = (int)(Math.Round((double)(e.BytesReceived * 100) / e.TotalBytesToReceive, 0));
                if (currentPercentage == downloadPercentage) return;
                downloadPercentage = currentPercentage;
                DownloadProgressChanged?.Invoke(s, e);
            };

            client.DownloadFileCompleted += new AsyncCompletedEventHandler((s, e) =>
            {
                client.Dispose();

                // A cancelled or failed download ends silently, with no checksum check or launch.
                if (e.Cancelled || e.Error != null) return;

                if (!CheckIfFileIsHere(CurrentFileName, checksum))
                {
                    Log.Instance.log($"Downloaded installer {CurrentFileName} does not match the expected checksum.", LogSeverity.Error);
                    try
                    {
                        File.Delete(CurrentFileName);
                    }
                    catch (Exception ex)
                    {
                        Log.Instance.log($"Failed to delete {CurrentFileName}: {ex.Message}", LogSeverity.Error);
                    }
                    return;
                }

                // Start the installer and close the app to open the update.
                var processOptions = "/silent /closeapplications";
                // Any mode other than "xplane" uses the base options.
                if (mode == "xplane")
                {
                    processOptions = "/silent /closeapplications /mode=xplane";
                }
                Process.Start(CurrentFileName, processOptions);
                // The process ends right after the installer starts, so nothing after this line
                // runs.
                Environment.Exit(0);
            });

            client.DownloadFileAsync(uri, CurrentFileName);
        }

        public void StartUpdate(Dictionary<string, string> info, string mode)
        {
            DownloadInstallerToTempFile(info, mode);
        }

        public void StopUpdate()
        {
            client?.CancelAsync();
            client?.Dispose();
        }

        /// <summary>
        /// The hash is uppercase hex without dashes, compared ordinally, so ShaOne must be
        /// uppercase too.
        /// </summary>
        public static Boolean CheckIfFileIsHere(String FileName, String ShaOne)
        {
            string computeHash = "";
            if (!File.Exists(FileName))
            {
                Log.Instance.log($"CheckIfFileIsHere : {FileName} -> Does not exist", LogSeverity.Debug);
                return false;
            }
            using (FileStream fs = File.OpenRead(FileName))
            computeHash = BitConverter.ToString(SHA1.Create().ComputeHash(fs)).Replace("-", "");

            if (ShaOne != computeHash)
            {
                Log.Instance.log($"CheckIfFileIsHere : {FileName} -> Checksum missmatch", LogSeverity.Debug);
                return false;
            }

            Log.Instance.log($"CheckIfFileIsHere : {FileName} -> Is already downloaded, checksum are equals", LogSeverity.Debug);
            return true;
        }

        public static String GetFileName(string url)
        {
            var uri = new Uri(url);
            // LocalPath excludes the query, so a URL whose path ends in /dir/Setup.exe followed by
            // a query string gives "Setup.exe".
            return Path.GetFileName(uri.LocalPath);
        }
    }
}
