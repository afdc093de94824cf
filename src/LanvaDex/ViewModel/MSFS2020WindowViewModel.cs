/*
 * Drives an MSFS 2020 or 2024 session from the main window. It picks the active edition, keeps the
 * WASM module and device config in that edition's Community folder current, starts the sim when
 * auto start allows, and passes SimConnect variable changes to HID device outputs.
 * ContinueNormalStartUp sets the edition flags, and their setters run OnMsfsVersionChanged, which
 * sets InstallStatus and DeviceCfgStatus. AfterStartUpComplete then starts a one-second timer that
 * acts only while those two statuses read "Installed" and "Configured". When SimConnect connects,
 * the default mapping profile is loaded and its variables are requested; each change event then
 * writes the rounded value to the matching devices.
 */
using CymeTix;
using CymeTix.Model.Base;
using CymeTix.Model.MobiFlight.Joysticks;
using CymeTix.Model.SimConnectMSFS;
using MobiFlight;
using MobiFlight.SimConnectMSFS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using static MobiFlight.SimConnectMSFS.WasmModuleUpdater;
using cymetix = CymeTix.Properties.Settings;

namespace LanvaDex.ViewModel
{
    public class MSFS2020WindowViewModel : MainWindowViewModel
    {
        /// <summary>
        /// Field initializers run before this body, so SimConnectCache already exists when it is
        /// assigned to SimCache.
        /// </summary>
        public MSFS2020WindowViewModel() : base()
        {
            SetMsfsVersionCommand = new CommunityToolkit.Mvvm.Input.RelayCommand<string>(SetMsfsActiveVersion);
            SimCache = SimConnectCache;
        }

        /// <summary>
        /// Routes the cache's connection events and variable-change event to the handlers below;
        /// Closed and ConnectionLost both end in SimConnection_Lost.
        /// </summary>
        protected override void ConfigureSimConnection()
        {
            SimConnectCache.ConnectionLost += new EventHandler(simConnect_ConnectionLost);
            SimConnectCache.Connected += new EventHandler(simConnect_Connected);

            SimConnectCache.Closed += new EventHandler(simConnect_Closed);
            SimConnectCache.SimVarChanged += SimConnectCache_SimVarChanged;
        }

        private bool usingMsfs2020;
        public bool UsingMsfs2020
        {
            get => usingMsfs2020;
            private set {
                // SetProperty returns true only when the value actually changes, so assigning the
                // current edition again does not rerun the install and configuration check.
                if (SetProperty(ref usingMsfs2020, value))
                {
                    OnMsfsVersionChanged();
                }
            }
        }

        private bool usingMsfs2024;
        public bool UsingMsfs2024
        {
            get => usingMsfs2024;
            private set {
                if (SetProperty(ref usingMsfs2024, value))
                {
                    OnMsfsVersionChanged();
                }
            }
        }

        /// <summary>
        /// True when more than one installed edition is found. It is set in OnMsfsVersionChanged,
        /// which still acts only on the edition chosen by the flags.
        /// </summary>
        private bool multipleSimsDetected;
        public bool MultipleSimsDetected
        {
            get => multipleSimsDetected;
            private set => SetProperty(ref multipleSimsDetected, value);
        }

        public System.Windows.Input.ICommand SetMsfsVersionCommand { get; }

        /// <summary>
        /// Chooses the edition to activate: the stored one if it is installed, otherwise the first
        /// installed entry. Example: a stored "v2024" with only a 2020 install gives "v2020". With
        /// no install at all the version stays null, and SetMsfsActiveVersion leaves the flags and
        /// the setting untouched.
        /// </summary>
        protected override void ContinueNormalStartUp()
        {
            base.ContinueNormalStartUp();

            var msfsInfos = WasmModuleUpdater.GetMsfsInfos();

            // get last used version
            string lastUsedVersion = cymetix.Default.ActiveMsfsVersion;
            // check if stored version is installed on this system
            bool selectedVersionIsInstalled = msfsInfos.Where(item => item.version.ToString() == lastUsedVersion && item.installationType != MsfsInstallationType.NONE).Any();

            // Not Set (first installation) or selected version not installed (Sim deinstalled)
            if (lastUsedVersion == null || lastUsedVersion == "NotSet" || !selectedVersionIsInstalled) {
                var firstInstalledSim = msfsInfos.Where(i => i.installationType != MsfsInstallationType.NONE).FirstOrDefault();

                lastUsedVersion = firstInstalledSim?.version.ToString();
                selectedVersionIsInstalled = lastUsedVersion != null;
            }

            SetMsfsActiveVersion(lastUsedVersion);
        }

        /// <summary>
        /// Checks the active edition's setup in order: edition installed, Community folder found,
        /// WASM module current (reinstalled if not), device config written and installed. Each
        /// failing step sets its own status and returns early, and those statuses gate the timer.
        /// </summary>
        private void OnMsfsVersionChanged()
        {
            // A switch between editions can run this twice, the first time with both flags or
            // neither set. With both set "v2020" wins; with neither, the check waits for the
            // flag that is set next.
            if (!UsingMsfs2020 && !UsingMsfs2024) { return; }
            var activeVersion = UsingMsfs2020 ? "v2020" : UsingMsfs2024 ? "v2024" : "NotSet";
            
            var updater = new WasmModuleUpdater();
            var msfsInfos = WasmModuleUpdater.GetMsfsInfos();

            // An entry counts only when its installationType is not NONE; the version is compared
            // by its enum name, such as "v2020".
            var selectedMsfsVersionIsInstalled = msfsInfos.Where(item => item.version.ToString() == activeVersion && item.installationType != MsfsInstallationType.NONE).Any();

            if (!selectedMsfsVersionIsInstalled)
            {
                SetSelectedMsfsVersionNotInstalledStatus();
                return;
            }

            // a user might have installed both versions. We use the selected version in GUI
            MultipleSimsDetected = msfsInfos.Where(i => i.installationType != MsfsInstallationType.NONE).Count() > 1;

            if (!updater.AutoDetectCommunityFolder())
            {
                SetCommunityFolderNotDetectedStatus();
                return;
            }

            // The folder follows the same flag priority as activeVersion; a null folder ends the
            // check with every status unchanged.
            var communityFolder = UsingMsfs2020 ? updater.CommunityFolder : UsingMsfs2024 ? updater.CommunityFolder2024 : null;

            if (communityFolder == null) { return; }

            // if .cfg or .wasm is different, we show the user that its going to be update
            bool forceUpdate = cymetix.Default.Started == 1 && WasmCfgFilesAreDifferent(communityFolder);

            // explicitly do not remove old installtion. The user might have installed an alternative plugin or even is using a different version
            if (WasmModulesAreDifferent(communityFolder) | forceUpdate)
            {
                InstallStatus = "Requires Update";
                // On a failed install InstallStatus stays "Requires Update", so the timer never
                // connects, and auto start is switched off.
                if (InstallWasmModule(communityFolder))
                {
                    InstallStatus = "Installed";
                } 
                else
                {
                    CanAutoStart = false;
                }
            }
            else
            {
                InstallStatus = "Installed";
            }
            // The generator writes the joystick config first so the install below copies the
            // current one. That install runs only once the module is in place.
            UpdateDeviceConfig();
            if (InstallStatus == "Installed")
            {
                InstallDeviceConfig(communityFolder, true);
            } 

            // Any DeviceCfgStatus other than "Configured" turns off the sim button and auto start.
            // This covers a failed install and also an earlier status kept when the install was
            // skipped.
            if (DeviceCfgStatus != "Configured")
            {
                CanAutoStart = false;
                FlightSimEnabled = false;
            }
        }

        private void SetCommunityFolderNotDetectedStatus()
        {
            DeviceCfgStatus = "Not Configured";
            InstallStatus = "Community Folder missing.";
            CanAutoStart = false;
        }

        /// <summary>
        /// Marks every status as unusable, so the timer handler returns early and auto start stays
        /// off.
        /// </summary>
        private void SetSelectedMsfsVersionNotInstalledStatus()
        {
            FlightSimStatus = "NotSet";
            CanAutoStart = false;
            FlightSimEnabled = false;

            DeviceCfgStatus = "Not Configured";
            InstallStatus = "Sim folder " + cymetix.Default.ActiveMsfsVersion + " missing.";

            Log.Instance.error("Default MSFS version " + cymetix.Default.ActiveMsfsVersion + " not installed.");
        }

        /// <summary>
        /// Shared by the change handler and the connect handler; the default profile must be loaded
        /// before its variable names are read.
        /// </summary>
        protected MSFS2020MappingProfileList MappingProfileList = new MSFS2020MappingProfileList();
        public readonly SimConnectCache SimConnectCache = new SimConnectCache();

        /// <summary>
        /// The input mapper reads its configurations from a path relative to the working directory
        /// before polling starts.
        /// </summary>
        protected override void AfterStartUpComplete()
        {
            base.AfterStartUpComplete();
            InputMapper = new Msfs2020InputMapper();
            InputMapper.LoadConfigurations(@".\Plugin\lanvadex-wasm\modules");

            StartMsfs2020AndWaitForSimConnect();
        }

        /// <summary>
        /// Waits for MSFS and SimConnect and configuresButtons based on the process of LanvaDex
        /// </summary>
        private void StartMsfs2020AndWaitForSimConnect()
        {
            // Adds a handler to the inherited timer; each call here adds another one.
            timer.Interval = 1000; // one call every second should do
            
            timer.Elapsed += (s, e) =>
            {
                // are we connected to flightsimulator
                FlightSimType msfsActiveVersion = UsingMsfs2020 ? FlightSimType.MSFS2020 : FlightSimType.MSFS2024;
                // With neither flag set, the target is MSFS2024. Both checks require a running
                // sim, so with no sim both are false and the code falls through to the waiting
                // state.
                bool isMsfsRunning = FlightSim.IsAvailable() && FlightSim.FlightSimType == msfsActiveVersion;
                bool otherSimRunning = FlightSim.IsAvailable() && FlightSim.FlightSimType != msfsActiveVersion;

                // Nothing changes, not even the status text, until the module is installed and the
                // device config is configured.
                if (InstallStatus != "Installed" || DeviceCfgStatus != "Configured") { return; }

                if (isMsfsRunning) {
                    FlightSimWasStarted = true;
                    FlightSimStatus = "Running";

                    // Connect is retried on every tick while the sim runs and SimConnect is not
                    // yet connected; logOnce keeps the debug line from repeating.
                    if (!SimConnectCache.IsConnected())
                    {
                        Log.Instance.logOnce("SimConnect not connected, trying to connect now.", LogSeverity.Debug);
                        SimConnectCache.Connect();
                        ConnectionStatus = "is starting";
                    }
                    return;
                }

                // if our version is not running, but another version is running we close SimConnect (it would not connect in any case, except the plugin update version fails)
                if(otherSimRunning)
                {
                    SimConnectCache?.Disconnect();
                }

                FlightSimStatus = "Not Running";
                ConnectionStatus = "Waiting";

                FlightSimEnabled = true;

                // Auto start also needs the boost overlay hidden. It stops once
                // FlightSimWasStarted is set, either by StartFlightSim or by the running branch
                // above.
                if (AutoStartEnabled && CanAutoStart && !FlightSimWasStarted && BoostOverlayVisibility != Visibility.Visible)
                {
                    StartFlightSim();
                }
            };

            timer.Start();
        }

        /// <summary>
        /// Installs the module into both editions' Community folders; InstallStatus becomes
        /// "Installed" only if both succeed. DeviceCfgStatus is reset either way, so the timer
        /// waits until the device config is installed again.
        /// </summary>
        protected override void InstallPlugin()
        {
            var updater = new WasmModuleUpdater();

            if (updater.AutoDetectCommunityFolder())
            {
                bool wasmInstallSuccess2020 = InstallMsfsPlugin(updater.CommunityFolder);
                bool wasmInstallSuccess2024 = InstallMsfsPlugin(updater.CommunityFolder2024);

                if (wasmInstallSuccess2020 && wasmInstallSuccess2024)
                {
                    InstallStatus = "Installed";
                } 
                else
                {
                    InstallStatus = "Error";
                    CanAutoStart = false;
                    FlightSimEnabled = false;
                }
                DeviceCfgStatus = "Not Configured"; // we have to reconfigure device because we need an update

            }
            else
            {
                InstallStatus = "Error";
            }
        }

        /// <summary>
        /// Returns true without copying when neither module nor .cfg files differ; otherwise it
        /// returns the install result. Example: same module, changed .cfg and a failed install give
        /// false.
        /// </summary>
        protected bool InstallMsfsPlugin(string communityFolder)
        {
            return (!WasmModulesAreDifferent(communityFolder) &&
                    !WasmCfgFilesAreDifferent(communityFolder)) || InstallWasmModule(communityFolder);
        }

        /// <summary>
        /// Writes the config into both folders but lets only the active edition's call update the
        /// statuses, so the inactive folder is kept current without touching the UI.
        /// </summary>
        protected override void InstallDeviceConfig()
        {
            var updater = new WasmModuleUpdater();

            if (updater.AutoDetectCommunityFolder())
            {
                InstallDeviceConfig(updater.CommunityFolder, UsingMsfs2020);
                InstallDeviceConfig(updater.CommunityFolder2024, UsingMsfs2024);
            }
            else
            {
                DeviceCfgStatus = "Not Configured";
            }
        }

        /// <summary>
        /// A null folder counts as failure, the same as a failed install. With updateUI false, both
        /// success and failure leave every status as it was.
        /// </summary>
        protected void InstallDeviceConfig(string communityFolder, bool updateUI)
        {
            var updater = new WasmModuleUpdater();

            if (communityFolder != null && updater.InstallDeviceConfig(communityFolder))
            {
                // Not updating UI allows us to reinstall the device if a new device was connected.
                if (updateUI)
                {
                    DeviceCfgStatus = "Configured";
                    FlightSimEnabled = true;
                }
            }
            else if (updateUI)
            {
                CanAutoStart = false;
                FlightSimEnabled = false;
                DeviceCfgStatus = "Error";
            }
        }

        /// <summary>
        /// The config depends on BoostModeEnabled, and it is written again each time
        /// OnMsfsVersionChanged runs.
        /// </summary>
        protected override void UpdateDeviceConfig()
        {
            var generator = new LanvaDex.Model.Base.Msfs2020JoystickConfigGenerator();
            // device data will be collected by the generator
            generator.WriteConfig(BoostModeEnabled);
        }

        /// <summary>
        /// Launches the active edition through cmd.exe, preferring a Store installation over Steam
        /// when both exist. Every launch attempt, failed or not, sets FlightSimWasStarted, so the
        /// timer does not auto start again. With neither installation only an error is logged and
        /// the flag stays false, so the next qualifying tick calls this again.
        /// </summary>
        protected override void StartFlightSim()
        {
            if (FlightSimStatus == "Running") { return; }

            var msfsInfos = WasmModuleUpdater.GetMsfsInfos();
            // Builds the same enum-name string that GetMsfsInfos entries are compared by; 2020
            // takes priority when both flags are set.
            var activeVersion = usingMsfs2020 ? MsfsVersion.v2020.ToString() : 
                                usingMsfs2024 ? MsfsVersion.v2024.ToString() : 
                                "Not set";
            var foundMSStore = msfsInfos.Where(i => i.version.ToString() == activeVersion && i.installationType == MsfsInstallationType.MSStore).Any();
            var foundSteamVersion = msfsInfos.Where(i => i.version.ToString() == activeVersion && i.installationType == MsfsInstallationType.Steam).Any();

            if (foundMSStore)
            {
                string executable = "Microsoft.FlightSimulator_8wekyb3d8bbwe";
                if (usingMsfs2024) {
                    executable = "Microsoft.Limitless_8wekyb3d8bbwe";
                }

                try
                {
                    // Start the child process.
                    System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo();

                    // The Store edition is started through the shell's AppsFolder entry, with a
                    // different package name for 2024, and -FastLaunch is passed along.
                    var command = "/C " + "start shell:AppsFolder\\" + executable + "!App -FastLaunch";

                    p.UseShellExecute = true;
                    p.FileName = "C:\\Windows\\System32\\cmd.exe";
                    p.Arguments = command;
                    p.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

                    // Start the process with the info we specified.
                    System.Diagnostics.Process process = System.Diagnostics.Process.Start(p);
                    FlightSimWasStarted = true;

                    // check if the process has quit for up to a second
                    // if it takes longer, we assume that MSFS was started and the process will exit as soons as MSFS has finished loading
                    if (process.WaitForExit(1000))
                    {
                        // an non-zero exit means some error
                        if (process.ExitCode != 0)
                        {
                            // This throw only routes a non-zero exit into the catch below, which
                            // logs it. A process still running after one second is taken as a
                            // successful launch.
                            throw new System.Exception();
                        }
                        
                    }
                }
                catch (Exception)
                {
                    // we assume that there could be some internal error which could prevent start up
                    Log.Instance.log("Store edition " + executable + " could not be started.", LogSeverity.Error);
                    FlightSimWasStarted = true;
                }
            }
            else if (foundSteamVersion)
            {
                try
                {
                    // Start the child process.
                    System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo();

                    var appId = "1250410";
                    if (usingMsfs2024)
                    {
                        appId = "2537590";
                    }

                    // Unlike the Store path, this path does not wait for the cmd process, so only
                    // an exception from Process.Start counts as failure, and that failure is not
                    // logged.
                    var command = "/C " + "\"start steam://rungameid/" + appId + " -FastLaunch\"";

                    p.UseShellExecute = true;
                    p.FileName = "C:\\Windows\\System32\\cmd.exe";
                    p.Arguments = command;
                    p.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

                    // Start the process with the info we specified.
                    System.Diagnostics.Process.Start(p);
                    FlightSimWasStarted = true;
                }
                catch (Exception)
                {
                    // we assume that there could be some internal error which could prevent start up
                    FlightSimWasStarted = true;
                }
            }
            else
            {
                Log.Instance.log("Active version " + activeVersion + " could not be started. Neither Steam or Store installation.", LogSeverity.Error);
            }
        }

        /// <summary>
        /// Stores any non-null version. "v2020" or "v2024" sets the matching flag and clears the
        /// other; any other string clears both. The flags change before the setting is saved, and
        /// each change may run OnMsfsVersionChanged at once.
        /// </summary>
        private void SetMsfsActiveVersion(string version)
        {
            if (version == null) { return; }

            UsingMsfs2020 = version == "v2020";
            UsingMsfs2024 = version == "v2024";
            cymetix.Default.ActiveMsfsVersion = version;
            cymetix.Default.Save();
        }

        protected override void HandleWndProcMessage(int msg)
        {
            // Only the SimConnect user message is handled; every other message is ignored here.
            if (msg == SimConnectCache.WM_USER_SIMCONNECT)
            {
                SimConnectCache.ReceiveSimConnectMessage();
            }
        }

        /// <summary>
        /// The sender is the SimVar that changed. Each profile for its name selects one HID device
        /// whose VendorId and ProductId, written as four-digit uppercase hex, equal the profile's
        /// VID and PID with "0x" removed. Example: ProductId 0x1A2B gives "1A2B", which matches
        /// "0x1A2B".
        /// </summary>
        private void SimConnectCache_SimVarChanged(object sender, EventArgs e)
        {
            List<MappingProfile> profiles = MappingProfileList.GetProfilesForSimVar((sender as SimVar).Name);

            if (profiles == null)
            {
                Log.Instance.log("No profile found for " + (sender as SimVar).Name, LogSeverity.Debug);
                return;
            }

            foreach (MappingProfile profile in profiles)
            {
                SelnotoHidDevice device = HidDevices.Find(d => d.VendorId.ToString("X4") == profile.VID.Replace("0x", "") && d.ProductId.ToString("X4") == profile.PID.Replace("0x", ""));

                if (device == null)
                {
                    Log.Instance.log("No device found for VID:" + profile.VID + " & PID:" + profile.PID, LogSeverity.Debug);
                    continue;
                }

                foreach (var output in profile.Mapping.Keys)
                {
                    // Every mapped output gets the same value, rounded to a whole number and cast
                    // to byte; Math.Round rounds halves to even, so 2.5 gives 2. Update then runs
                    // once per device, after all its outputs are set.
                    device.SetState(output, (byte)System.Math.Round((sender as SimVar).Data, 0));
                }
                device.Update();
            }
        }

        #region SimConnect event handling

        private void simConnect_Closed(object sender, EventArgs e)
        {
            // Stops the cache, then shares the rest of the loss handling with ConnectionLost.
            SimConnectCache.Stop();
            SimConnection_Lost(sender, e);
        }

        private void simConnect_Connected(object sender, EventArgs e)
        {
            Log.Instance.log("Sim connected", LogSeverity.Info);

            ConnectionStatus = "Sim connected";

            // Stop then Start restarts the cache on each connection. The default profile is loaded
            // before its variable names are read and requested.
            SimConnectCache.Stop();
            SimConnectCache.Start();

            MappingProfileList.LoadProfile("default");
            SimConnection_Established();

            foreach (String simVar in MappingProfileList.GetSimVars())
                SimConnectCache.GetSimVar(simVar);
        }

        private void simConnect_ConnectionLost(object sender, EventArgs e)
        {
            SimConnection_Lost(sender, e);
        }

        #endregion SimConnect event handling
    }
}
