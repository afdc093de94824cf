/*
 * Runs the launcher's start-up and keeps the state its window binds to, leaving each simulator's
 * steps to abstract and virtual hooks. InitOnStartup upgrades and counts settings, configures the
 * simulator link, shows the device labels and connects the panels from the default profile, then
 * either hands over to the update installer or continues with ContinueNormalStartUp. Panel presses
 * reach the simulator through InputMapper and SimCache only in boost mode, and changing boost mode
 * saves it, informs the panels and rewrites the device configuration.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CymeTix.Model.Base;
using CymeTix.Model.MobiFlight.Joysticks;
using LanvaDex.Model.Base;
using MobiFlight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Settings = CymeTix.Properties.Settings;

namespace LanvaDex.ViewModel
{
    /// <summary>
    /// Shared view model of the two launcher windows: start-up, status, the detected devices and
    /// panels, boost mode and the update overlay. Each simulator's window fills in the hooks.
    /// </summary>
    public abstract class MainWindowViewModel : ObservableObject
    {
        /// <summary>
        /// A device label of the window: its name and whether it is shown.
        /// </summary>
        public record DeviceLabel(string Name, Visibility VisibleState);

        /// <summary>
        /// Set by the subclass hooks and null until then, which OnButtonPressed and Exit allow for.
        /// </summary>
        protected ISimCache SimCache;
        protected readonly Timer timer = new Timer();
        protected IInputMapper InputMapper;
        /// <summary>
        /// Replaced on each ConnectPanels call; holds only panels whose Connect succeeded.
        /// </summary>
        protected List<SelnotoHidDevice> HidDevices = new List<SelnotoHidDevice>();

        public BoostActivator BoostActivator { get; }
        public ModuleDeployer ModuleDeployer { get; }

        public ICommand InitOnStartupCommand { get; }
        public ICommand AfterStartUpCompleteCommand { get; }
        public ICommand InstallPluginCommand { get; }
        public ICommand ConfigureCommand { get; }
        public IRelayCommand ConnectCommand { get; }

        protected MainWindowViewModel()
        {
            InitOnStartupCommand = new RelayCommand(InitOnStartup);
            AfterStartUpCompleteCommand = new RelayCommand(AfterStartUpComplete);
            InstallPluginCommand = new RelayCommand(InstallPlugin);
            ConfigureCommand = new RelayCommand(() =>
            {
                UpdateDeviceConfig();
                InstallDeviceConfig();
            });
            // The connect button is enabled only while FlightSimEnabled is true; its setter
            // refreshes this.
            ConnectCommand = new RelayCommand(StartFlightSim, () => FlightSimEnabled);

            // Accepting the overlay goes through the BoostModeEnabled setter, so the setting is
            // saved, the panels told and the configuration rewritten.
            BoostActivator = new BoostActivator(() => BoostModeEnabled = true);
            // UpdateMode is read here, inside the base constructor, so an override runs before the
            // subclass constructor body and must not rely on fields set there.
            ModuleDeployer = new ModuleDeployer(UpdateMode, ContinueNormalStartUp);
        }

        /// <summary>
        /// The installer's mode when an update is installed from this window.
        /// </summary>
        protected virtual string UpdateMode => "";

        #region Status

        private string installStatus;
        public string InstallStatus
        {
            get => installStatus;
            protected set
            {
                // SetProperty returns true only on a real change, and only then is the dependent
                // button visibility announced.
                if (SetProperty(ref installStatus, value))
                    OnPropertyChanged(nameof(InstallModuleButtonVisibility));
            }
        }

        /// <summary>
        /// Example: null or "Installed" hides the install button; any other status shows it.
        /// </summary>
        public Visibility InstallModuleButtonVisibility =>
            InstallStatus != null && InstallStatus != "Installed" ? Visibility.Visible : Visibility.Collapsed;

        private string deviceCfgStatus;
        public string DeviceCfgStatus
        {
            get => deviceCfgStatus;
            protected set => SetProperty(ref deviceCfgStatus, value);
        }

        private string flightSimStatus;
        public string FlightSimStatus
        {
            get => flightSimStatus;
            protected set => SetProperty(ref flightSimStatus, value);
        }

        private string connectionStatus;
        public string ConnectionStatus
        {
            get => connectionStatus;
            protected set => SetProperty(ref connectionStatus, value);
        }

        private bool canAutoStart;
        public bool CanAutoStart
        {
            get => canAutoStart;
            protected set => SetProperty(ref canAutoStart, value);
        }

        private bool flightSimEnabled;
        public bool FlightSimEnabled
        {
            get => flightSimEnabled;
            protected set
            {
                // The timers set this off the UI thread; the button follows on the UI thread.
                if (SetProperty(ref flightSimEnabled, value))
                    Application.Current?.Dispatcher.BeginInvoke(ConnectCommand.NotifyCanExecuteChanged);
            }
        }

        private bool flightSimWasStarted;
        public bool FlightSimWasStarted
        {
            get => flightSimWasStarted;
            protected set => SetProperty(ref flightSimWasStarted, value);
        }

        public bool AutoStartEnabled
        {
            get => Settings.Default.AutoStart;
            set
            {
                // Unchanged values return early, so settings are not saved and no notification
                // fires.
                if (Settings.Default.AutoStart == value) return;
                Settings.Default.AutoStart = value;
                Settings.Default.Save();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Saved, sent to every panel that supports it, and then handed to BoostModeChanged.
        /// </summary>
        public bool BoostModeEnabled
        {
            get => Settings.Default.BoostMode;
            set
            {
                // Setting the current value again does not resend boost mode to the panels or
                // rewrite the device configuration.
                if (Settings.Default.BoostMode == value) return;
                Settings.Default.BoostMode = value;
                Settings.Default.Save();
                OnPropertyChanged();

                // The panels are told before BoostModeChanged rewrites and installs the device
                // configuration.
                foreach (var device in HidDevices.Where(d => d.SupportsBoostMode))
                    device.SetBoostMode(value);
                BoostModeChanged(value);
            }
        }

        public Visibility BoostOverlayVisibility => BoostActivator.BoostActivatorOverlayVisibility;

        #endregion Status

        #region Device labels

        private DeviceLabel pfd = new DeviceLabel("PFD", Visibility.Collapsed);
        public DeviceLabel PFD { get => pfd; protected set => SetProperty(ref pfd, value); }

        private DeviceLabel mfd = new DeviceLabel("MFD", Visibility.Collapsed);
        public DeviceLabel MFD { get => mfd; protected set => SetProperty(ref mfd, value); }

        private DeviceLabel gns = new DeviceLabel("GNS", Visibility.Collapsed);
        public DeviceLabel GNS { get => gns; protected set => SetProperty(ref gns, value); }

        private DeviceLabel audio = new DeviceLabel("AUDIO", Visibility.Collapsed);
        public DeviceLabel Audio { get => audio; protected set => SetProperty(ref audio, value); }

        private DeviceLabel gauges = new DeviceLabel("GAUGES", Visibility.Collapsed);
        public DeviceLabel Gauges { get => gauges; protected set => SetProperty(ref gauges, value); }

        private DeviceLabel noDevice = new DeviceLabel("None", Visibility.Visible);
        public DeviceLabel NoDevice { get => noDevice; protected set => SetProperty(ref noDevice, value); }

        protected void UpdateDeviceLabels()
        {
            // Item1 of each detected device is its name; the dictionary keys are not used here.
            var names = JoystickHelper.DetectSelnotoDevices().Values.Select(d => d.Item1).ToList();
            Visibility Shown(bool found) => found ? Visibility.Visible : Visibility.Collapsed;

            PFD = new DeviceLabel("PFD", Shown(names.Contains("PFD")));
            MFD = new DeviceLabel("MFD", Shown(names.Contains("MFD")));
            // GNS devices are found by a test rather than one fixed name, and the label then shows
            // the found name instead of "GNS".
            var gnsName = names.FirstOrDefault(JoystickHelper.IsGnsDevice);
            GNS = new DeviceLabel(gnsName ?? "GNS", Shown(gnsName != null));
            Audio = new DeviceLabel("AUDIO", Shown(names.Contains("AUDIO")));
            Gauges = new DeviceLabel("GAUGES", Shown(names.Contains("GAUGES")));
            // Example: with "PFD" and "MFD" detected, those two labels show and None hides; with
            // nothing detected only None shows.
            NoDevice = new DeviceLabel("None", Shown(names.Count == 0));
        }

        #endregion Device labels

        #region Panels

        /// <summary>
        /// One panel per device of Profiles/default.json, with its lights; HidDevices holds those
        /// that connected.
        /// </summary>
        protected void ConnectPanels()
        {
            HidDevices = new List<SelnotoHidDevice>();
            var profiles = new MSFS2020MappingProfileList();
            try
            {
                // On a failed read the error is logged and HidDevices stays empty.
                profiles.LoadProfile("default");
            }
            catch (Exception e)
            {
                Log.Instance.log("Panels not read from the default profile: " + e.Message, LogSeverity.Error);
                return;
            }

            foreach (var profile in profiles.mappings)
            {
                // VID and PID are hex strings with an optional 0x prefix: "0x1A2B" becomes "1A2B"
                // and then 6699.
                var device = new SelnotoHidDevice()
                {
                    VendorId = Convert.ToInt32(profile.VID.Replace("0x", ""), 16),
                    ProductId = Convert.ToInt32(profile.PID.Replace("0x", ""), 16),
                };
                // A profile without lights gives an empty set; two lights with the same name keep
                // the later one.
                foreach (var light in profile.Switches ?? new List<SwitchLight>())
                    device.SwitchLights[light.Name] = light;

                // A panel that fails to connect is skipped and gets no button handler.
                if (!device.Connect()) continue;

                // Read once here, so the handler passes the name the profile had at connect time.
                var deviceName = profile.Device;
                device.OnButtonPressed += (s, e) => OnButtonPressed(deviceName, e);
                HidDevices.Add(device);
            }
        }

        /// <summary>
        /// In boost mode the launcher sends the panel's buttons to the simulator: a press (Value 0)
        /// is looked up in the device configuration and its action sent. Otherwise the simulator
        /// reads the panel itself.
        /// </summary>
        protected void OnButtonPressed(string deviceName, MobiFlight.InputEventArgs e)
        {
            // Every guard returns silently: boost off, any value other than 0, or a missing mapper
            // or cache.
            if (!BoostModeEnabled || e.Value != 0 || InputMapper == null || SimCache == null) return;

            // The event's DeviceId is passed as the button name.
            var mapping = InputMapper.GetInputMapping(deviceName, e.DeviceId);
            if (mapping == null)
            {
                Log.Instance.log($"No action for {e.DeviceId} of {deviceName}", LogSeverity.Debug);
                return;
            }
            // The mapping's Action is sent as a simulator event name.
            SimCache.SendCommand(mapping.Action);
        }

        #endregion Panels

        #region Start-up

        protected virtual void InitOnStartup()
        {
            // Settings are upgraded before the start counter is raised and saved.
            ApplicationHelpers.UpgradeSettingsFromPreviousInstallation();
            Settings.Default.Started++;
            Settings.Default.Save();

            // Panels are connected before the update check, so ContinueNormalStartUp can offer the
            // boost overlay from HidDevices.
            ConfigureSimConnection();
            UpdateDeviceLabels();
            ConnectPanels();

            // When this returns true, ContinueNormalStartUp is not called here; the deployer was
            // given it in the constructor.
            if (!ModuleDeployer.InstallUpdateIfAvailable())
            {
                ContinueNormalStartUp();
            }
        }

        /// <summary>
        /// The start without an update: auto start is allowed until a step fails, and the boost
        /// overlay is offered.
        /// </summary>
        protected virtual void ContinueNormalStartUp()
        {
            CanAutoStart = true;
            BoostActivator.ShowIfNeeded(HidDevices, BoostModeEnabled);
        }

        protected virtual void AfterStartUpComplete()
        {
            ConnectionStatus = "Waiting";
        }

        protected abstract void ConfigureSimConnection();
        protected abstract void InstallPlugin();
        protected abstract void InstallDeviceConfig();
        protected abstract void UpdateDeviceConfig();
        protected abstract void StartFlightSim();

        #endregion Start-up

        #region Simulator

        /// <summary>
        /// The device configuration changes with boost mode, so it is written and installed again.
        /// </summary>
        protected virtual void BoostModeChanged(bool boostModeEnabled)
        {
            UpdateDeviceConfig();
            InstallDeviceConfig();
        }

        protected virtual void SimConnection_Established()
        {
            // Once the simulator is connected the connect button is disabled; SimConnection_Lost
            // enables it again.
            FlightSimEnabled = false;
        }

        /// <summary>
        /// The lights no longer follow the simulator, so they are switched off.
        /// </summary>
        protected virtual void SimConnection_Lost(object sender, EventArgs e)
        {
            ConnectionStatus = "Connection lost";
            FlightSimEnabled = true;

            foreach (var device in HidDevices)
            {
                // Every light of every panel is set to 0 before that panel's Update is called.
                foreach (var light in device.SwitchLights.Values)
                    light.State = 0;
                device.Update();
            }
        }

        protected virtual void HandleWndProcMessage(int msg)
        {
        }

        /// <summary>
        /// Only msg reaches the hook; hwnd, the parameters and handled are ignored.
        /// </summary>
        public void WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, bool handled)
        {
            HandleWndProcMessage(msg);
        }

        public void Exit()
        {
            // Stops the timer, then disconnects the simulator if one was configured, and every
            // connected panel.
            timer.Stop();
            SimCache?.Disconnect();
            foreach (var device in HidDevices)
                device.Disconnect();
        }

        #endregion Simulator
    }
}
