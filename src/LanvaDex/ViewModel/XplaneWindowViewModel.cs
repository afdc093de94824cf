/*
 * Drives an X-Plane session from the main window. At init it installs a device config for each
 * detected device. At startup it locates the first installation and, only if one exists, starts a
 * two-second timer that tracks the sim, connects the dataref cache and may auto start. When the
 * cache connects, the default mapping profile is loaded and each of its datarefs is subscribed;
 * each dataref callback then switches outputs on the matching HID devices. Changing boost mode
 * shows an overlay that CloseDeactivateOverlayCommand hides.
 */
using CymeTix.Model.Base;
using CymeTix.Model.MobiFlight.Joysticks;
using CymeTix.Model.xplane;
using MobiFlight;
using MobiFlight.xplane;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml.Linq;
using static CymeTix.Model.xplane.XplaneTools;

namespace LanvaDex.ViewModel
{
    /// <summary>
    /// View model for X-Plane. It uses the first installation found and polls to track
    /// whether the sim is running.
    /// </summary>
    public class XplaneWindowViewModel : MainWindowViewModel
    {
        protected XplaneMappingProfileList MappingProfileList = new XplaneMappingProfileList();
        private readonly XplaneCache xplaneCache = new XplaneCache();

        private Visibility deactivateBoostOverlayVisible = Visibility.Hidden;
        private string overlayType = "";

        public ICommand InstallXplanePluginCommand { get; }
        public ICommand CloseDeactivateOverlayCommand { get; }

        public Visibility DeactivateBoostOverlayVisible
        {
            get => deactivateBoostOverlayVisible;
            protected set => SetProperty(ref deactivateBoostOverlayVisible, value);
        }
        public string OverlayType
        {
            get => overlayType;
            protected set => SetProperty(ref overlayType, value);
        }

        public XplaneWindowViewModel() : base()
        {
            CloseDeactivateOverlayCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(CloseDeactivateOverlay);
            SimCache = xplaneCache;
            // The profile must be loaded before its datarefs are read. Each subscription lambda
            // captures its own foreach variable, so every callback reports the dataref it was
            // subscribed for.
            xplaneCache.Connected += (s, e) =>
            {
                Log.Instance.log("Sim connected", LogSeverity.Info);
                ConnectionStatus = "Sim connected";

                MappingProfileList.LoadProfile("default");
                xplaneCache.Start();
                
                SimConnection_Established();

                foreach (String simVar in MappingProfileList.GetSimVars())
                    xplaneCache.subscribeDataRef(simVar, (result) => { OnDataRefChanged(simVar, result); });
            };
        }

        protected override string UpdateMode => "xplane";

        private void CloseDeactivateOverlay()
        {
            DeactivateBoostOverlayVisible = Visibility.Hidden;
        }

        protected override void ContinueNormalStartUp()
        {
            base.ContinueNormalStartUp();

            DeactivateBoostOverlayVisible = Visibility.Hidden;
            InputMapper = new XplaneInputMapper();
            InputMapper.LoadConfigurations(ConfigInstaller.ProfilesDirectory);

            var xplaneInstallations = XplaneTools.FindXplaneInstallations();
            XplaneInstallation xplane = xplaneInstallations.FirstOrDefault();

            // The not-found state is set first, so a missing installation leaves auto start off
            // and no timer running.
            FlightSimStatus = "NotFound";
            CanAutoStart = false;

            if (xplane == null)
            {
                Log.Instance.log("Xplane not found on this system", LogSeverity.Error);
                return;
            }

            Log.Instance.log($"Xplane ({xplane.Version}) installation found on this system at {xplane.InstallPath}", LogSeverity.Info);

            FlightSimStatus = "Found";
            CanAutoStart = true;

            timer.Interval = 2 * 1000; // one call every 2 seconds should do
            // If X-Plane is running, the sim button is disabled and Connect is called. If another
            // sim is running, the button is enabled. With no sim running, it acts only once
            // DeviceCfgStatus is "Configured": it drops any stale connection and auto starts until
            // FlightSimWasStarted is set.
            timer.Elapsed += (s, e) =>
            {
                // are we connected to flightsimulator
                if (FlightSim.IsAvailable())
                {
                    if (FlightSim.FlightSimType == FlightSimType.XPLANE)
                    {
                        FlightSimWasStarted = true;
                        FlightSimStatus = "Running";
                        FlightSimEnabled = false;

                        // Called every two seconds while X-Plane runs, whether or not the cache is
                        // already connected.
                        xplaneCache.Connect();
                    }
                    else
                    {
                        FlightSimStatus = "NotRunning";
                        FlightSimEnabled = true;
                    }

                    return; // we are done in this case
                }

                if (DeviceCfgStatus == "Configured" && xplane != null)
                {
                    FlightSimStatus = "NotRunning";
                    FlightSimEnabled = true;
                    ConnectionStatus = "Waiting";

                    if (xplaneCache.IsConnected())
                    {
                        xplaneCache.Disconnect();
                    }

                    if (AutoStartEnabled && CanAutoStart && !FlightSimWasStarted && BoostOverlayVisibility != Visibility.Visible)
                    {
                        StartFlightSim();
                    }
                }
            };

            timer.Start();
        }

        /// <summary>
        /// Installs device configs as part of init, so DeviceCfgStatus is set for the timer's
        /// "Configured" check.
        /// </summary>
        protected override void InitOnStartup()
        {
            base.InitOnStartup();
            InstallDeviceConfig();
        }

        protected override void InstallPlugin()
        {
        }

        /// <summary>
        /// Installs one config per detected device, chosen by the device's friendly name. Because
        /// &amp;= always evaluates its right side, one failure makes the result false while the
        /// remaining installs still run; for example, PFD succeeding and MFD failing gives false.
        /// Two devices with the same friendly name install the same config twice. An exception
        /// stops the loop and counts as failure.
        /// </summary>
        protected override void InstallDeviceConfig()
        {
            Dictionary<int, Tuple<string, int>> connectedDevices = LanvaDex.Model.Base.JoystickHelper.DetectSelnotoDevices();
            if (connectedDevices.Count == 0)
            {
                Log.Instance.log("No devices found. Skipping installation of device config", LogSeverity.Warn);
                DeviceCfgStatus = "Not Configured";
                return;
            }

            var installResult = true;
            try
            {
                foreach (int p in connectedDevices.Keys)
                    if (connectedDevices[p] != null)
                        installResult &= ConfigInstaller.InstallConfig(
                            connectedDevices[p].Item1, BoostModeEnabled);
            }
            catch (Exception e)
            {
                installResult = false;
                Log.Instance.log("Exception installing device configs: " + e.Message, LogSeverity.Error);
            }

            if (installResult)
            {
                DeviceCfgStatus = "Configured";
                FlightSimEnabled = true;
                Log.Instance.log("Installation of device configs successful.", LogSeverity.Debug);
                return;
            }
            
            CanAutoStart = false;
            DeviceCfgStatus = "Error";
            FlightSimEnabled = false;
            Log.Instance.log("Installation of device configs not successful", LogSeverity.Error);
        }

        protected override void UpdateDeviceConfig()
        {
        }

        protected override void ConfigureSimConnection()
        {
        }

        /// <summary>
        /// Rescans the installations and launches the first one; without any installation it
        /// returns silently. FlightSimWasStarted is not set here, only by the timer once X-Plane is
        /// seen running, so each qualifying tick before then calls this again.
        /// </summary>
        protected override void StartFlightSim()
        {
            if (FlightSimStatus == "Running") { return; }

            var xplaneInstallations = XplaneTools.FindXplaneInstallations();
            XplaneInstallation xplane = xplaneInstallations.FirstOrDefault();

            if (xplane == null) { return; }

            bool success = XplaneTools.Start(xplane);
            if (!success)
            {
                FlightSimStatus = "Error starting";
                return;
            }
        }

        /// <summary>
        /// The overlay text follows the new mode, "activate" or "deactivate". The overlay is shown
        /// on every change until CloseDeactivateOverlay hides it.
        /// </summary>
        protected override void BoostModeChanged(bool boostModeEnabled)
        {
            base.BoostModeChanged(boostModeEnabled);
            OverlayType = "deactivate";

            if (boostModeEnabled)
            {
                OverlayType = "activate";
            }
            DeactivateBoostOverlayVisible = Visibility.Visible;
        }

        /// <summary>
        /// Outputs are switched on or off. The value is rounded (halves to even), and each mapped
        /// output is 1 only when that rounded value equals the output's configured value. Example:
        /// with a configured 2, a value of 1.6 or 2.5 gives 1 and a value of 3 gives 0.
        /// </summary>
        protected void OnDataRefChanged(string dataRef, float value)
        {

            List<MappingProfile> profiles = MappingProfileList.GetProfilesForSimVar(dataRef);
            if (profiles == null)
            {
                Log.Instance.log("No profile found for " + dataRef, LogSeverity.Debug);
                return;
            }

            foreach (MappingProfile profile in profiles)
            {
                // Uses the same lookup as the MSFS view: the IDs are written as four-digit
                // uppercase hex and compared with the profile's VID and PID with "0x" removed.
                SelnotoHidDevice device = HidDevices.Find(d => d.VendorId.ToString("X4") == profile.VID.Replace("0x", "") && d.ProductId.ToString("X4") == profile.PID.Replace("0x", ""));

                if (device == null)
                {
                    Log.Instance.log("No device found for VID:" + profile.VID + " & PID:" + profile.PID, LogSeverity.Debug);
                    continue;
                }

                // The lock serializes the state writes and Update calls on the same device across
                // dataref callbacks.
                lock (device)
                {
                    foreach (var output in (profile as XplaneMappingProfile).Mapping.Keys)
                    {
                        int val = (int)System.Math.Round(value, 0);
                        int compareVal = (profile as XplaneMappingProfile).Mapping[output].Value;

                        // configured value equals value from X-Plane
                        device.SetState(output, val == compareVal ? (byte)1 : (byte)0);
                    }
                    device.Update();
                }
                   
            }            
        }
    }
}
