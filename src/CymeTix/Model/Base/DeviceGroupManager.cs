using CymeTix.Model.ExternalApps;
using CymeTix.Properties;
using CymeTix.View;
using CymeTix.View.AircraftWindows;
using MobiFlight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WpfScreenHelper;

namespace CymeTix.Model.Base
{
    /// <summary>
    /// Manages a group of related instrument profiles (e.g., SteamGauges, G1000, G1000One, G1000Two)
    /// Handles window lifecycle and screen management
    /// </summary>
    public class DeviceGroupManager
    {
        private string _currentScreenName;
        private readonly Dictionary<string, ISteamGaugeWindow> _windowInstances = new Dictionary<string, ISteamGaugeWindow>();
        private IExternalApp _currentExternalApp;

        public IExternalApp CurrentExternalApp => _currentExternalApp;
        public string GroupName { get; }
        public ISteamGaugeWindow CurrentWindow { get; private set; }
        public Screen CurrentScreen => GetCurrentScreen();
        /// <summary>
        /// Restores this group's saved screen. A group name outside the five known ones has no
        /// saved slot and always starts on the default screen.
        /// </summary>
        public DeviceGroupManager(string groupName)
        {
            GroupName = groupName;
            RestoreScreenName();
        }

        /// <summary>
        /// Shows a window for a specific profile or reuses an existing one
        /// Only one window stays active at a time within the group
        /// </summary>
        public ISteamGaugeWindow ShowWindow<T>(string profileKey) where T : Window, new()
        {
            // Hide previous window if it exists and we're not reusing the same instance
            if (CurrentWindow != null &&
                (!_windowInstances.TryGetValue(profileKey, out var existingWindow) || existingWindow != CurrentWindow))
            {
                HideCurrentWindow();
            }

            // Reuse or create window for this profile
            if (!_windowInstances.ContainsKey(profileKey))
            {
                // One instance is created per profileKey and cached for the lifetime of this
                // manager. Windows are hidden and reused, never closed here.
                var newWindow = new T();
                // Set window properties for external app mode
                newWindow.ShowInTaskbar = false;
                
                var profileWindow = newWindow as ISteamGaugeWindow;
                var window = profileWindow as Window;
                if (window != null)
                {
                    window.LocationChanged += OnWindowLocationChanged;
                }
                _windowInstances[profileKey] = profileWindow;
            }

            CurrentWindow = _windowInstances[profileKey];
            // Show and Start run on every call, even when this profile's window is already
            // current. Positioning happens 100 ms later through the dispatcher because the Delay
            // continuation runs off the UI thread. It positions whichever window is current at
            // that moment.
            CurrentWindow.Show();

            // Start profile-specific event handling
            CurrentWindow.Start();

            // Position after a tiny delay to ensure proper placement
            Task.Delay(100).ContinueWith(_ =>
                Application.Current.Dispatcher.Invoke(() => PositionWindowOnCurrentScreen())
            );

            return CurrentWindow;
        }

        /// <summary>
        /// Stops, then hides. The instance stays cached so ShowWindow can reuse it. Does nothing
        /// when no window is shown.
        /// </summary>
        public void HideCurrentWindow()
        {
            if (CurrentWindow == null)
            {
                return;
            }

            // Stop event handling
            CurrentWindow.Stop();
            CurrentWindow.Hide();
            // Don't close - keep instance for reuse
            CurrentWindow = null;
        }

        /// <summary>
        /// What Hide does depends on the app type. The TXi app, for example, also ends its process.
        /// </summary>
        public void HideCurrentExternalApp()
        {
            if (_currentExternalApp == null)
            {
                return;
            }

            _currentExternalApp.Hide();
            // Don't close - keep instance for reuse
            _currentExternalApp = null;
        }

        public void Shutdown()
        {
            HideCurrentWindow();
            HideCurrentExternalApp();
        }

        /// <summary>
        /// Cycles in Screen.AllScreens order and wraps around: with 3 screens, index 2 goes to 0.
        /// If the current screen is not in the list, FindIndex gives -1 and the next index is 0.
        /// The choice is persisted.
        /// </summary>
        public void NextScreen()
        {
            var allScreens = Screen.AllScreens;
            int nextIndex = (GetCurrentScreenIndex() + 1) % allScreens.Count();
            _currentScreenName = allScreens.ElementAt(nextIndex).DeviceName;

            if (CurrentWindow != null)
            {
                PositionWindowOnCurrentScreen();
            }

            if (_currentExternalApp != null)
            {
                _currentExternalApp.Show(CurrentScreen);
            }

            SaveScreenName();
        }

        /// <summary>
        /// Re-runs default detection, moves whatever is shown onto that screen and persists it.
        /// </summary>
        public void ResetScreen()
        {
            _currentScreenName = FindDefaultScreenName();

            if (CurrentWindow != null)
            {
                PositionWindowOnCurrentScreen();
            }

            if (_currentExternalApp != null)
            {
                _currentExternalApp.Show(CurrentScreen);
            }

            SaveScreenName();
        }

        /// <summary>
        /// Cleanup method to properly dispose of windows from previous profile
        /// </summary>
        public void CleanupProfile(Profile previousProfile)
        {
            if (previousProfile == null)
            {
                return;
            }

            // Only dispose windows if the previous profile was native
            if (previousProfile.IsNative)
            {
                HideCurrentWindow();
            }

            // Dispose external app if previous profile used one
            if (!string.IsNullOrEmpty(previousProfile.ExternalApp))
            {
                HideCurrentExternalApp();
            }
        }

        public async void LaunchAndPositionExternalApp(string externalAppName)
        {
            if (string.IsNullOrEmpty(externalAppName))
            {
                return;
            }

            // The local copy lets the delayed Show check whether _currentExternalApp was replaced
            // or cleared while waiting.
            var externalApp = _currentExternalApp = ExternalAppFactory.Create(externalAppName);
            _currentExternalApp.StatusChanged += (sender, args) =>
            {
                UpdateWindowStatus(args.Item1, args.Item2.Item1, args.Item2.Item2);
            };

            // Check if the external app needs installation
            if (!_currentExternalApp.IsRunning)
            {
                try
                {
                    // Install is awaited even when the app is already installed; each app type
                    // decides whether there is work to do. Launch may throw
                    // InvalidOperationException, which is caught below.
                    await _currentExternalApp.Install();
                    _currentExternalApp.Launch();

                    // Wait for app to start and position it
                    await Task.Delay(2000);
                    // A profile switch or shutdown during the delay hides or replaces the app
                    if (_currentExternalApp == externalApp)
                        Application.Current.Dispatcher.Invoke(() => externalApp.Show(CurrentScreen));
                }
                catch (InvalidOperationException ex)
                {
                    Log.Instance.error(ex.Message);
                }
            }
            else
            {
                // If already running, just show the window after a short delay
                await Task.Delay(2000);
                if (_currentExternalApp == externalApp)
                    externalApp.Show(CurrentScreen);
            }
        }

        /// <summary>
        /// Progress reaches the user only while a LoadingWindow is current. Otherwise the update is
        /// dropped.
        /// </summary>
        private void UpdateWindowStatus(string status, string message, int progress)
        {
            if (CurrentWindow is LoadingWindow loadingWindow)
            {
                loadingWindow.UpdateStatus(message, progress);
            }
        }

        /// <summary>
        /// The window is always left with NoResize after positioning, whatever mode it had before.
        /// </summary>
        private void PositionWindowOnCurrentScreen()
        {
            if (CurrentWindow == null)
            {
                return;
            }

            var screen = CurrentScreen;
            CurrentWindow.ResizeMode = ResizeMode.CanMinimize;
            WindowHelper.SetWindowPosition(
                CurrentWindow as Window,
                CurrentWindow.WindowPosition,
                screen);
            CurrentWindow.ResizeMode = ResizeMode.NoResize;
        }

        private void OnWindowLocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Falls back to the primary screen when no name is stored or the named display is no
        /// longer attached.
        /// </summary>
        private Screen GetCurrentScreen()
        {
            if (!string.IsNullOrEmpty(_currentScreenName))
            {
                var screen = Screen.AllScreens.FirstOrDefault(s => s.DeviceName == _currentScreenName);
                if (screen != null)
                {
                    return screen;
                }
            }

            return Screen.PrimaryScreen;
        }

        private int GetCurrentScreenIndex()
        {
            var screen = GetCurrentScreen();
            return Screen.AllScreens.ToList().FindIndex(s => s.DeviceName == screen.DeviceName);
        }

        /// <summary>
        /// Preference order: the display named "SELNOTO Steam Gauges", then the first display that
        /// is 1024x768 in WPF units, then the primary screen. The same order applies to every
        /// group, not only SteamGauges.
        /// </summary>
        private string FindDefaultScreenName()
        {
            // Device Manager will typically enumerate in the same order as Windows Display Manager. 
            // It is likely that the 3rd monitor does not have the same resonance as the "SELNOTO Steam Gauges"
            var steamGauges = Screen.AllScreens.FirstOrDefault(s =>
                MonitorHelper.DeviceFriendlyName(s) == "SELNOTO Steam Gauges");

            if (steamGauges != null)
            {
                return steamGauges.DeviceName;
            }

            var um6Core = Screen.AllScreens.FirstOrDefault(s =>
                s.WpfBounds.Width == 1024 && s.WpfBounds.Height == 768);

            if (um6Core != null)
            {
                return um6Core.DeviceName;
            }

            return Screen.PrimaryScreen.DeviceName;
        }

        /// <summary>
        /// The switch must list the same group names as RestoreScreenName. For any other group
        /// nothing is stored, but Save still runs.
        /// </summary>
        private void SaveScreenName()
        {
            var settings = Settings.Default;
            switch (GroupName)
            {
                case "SteamGauges":
                    settings.SteamGaugeScreenName = _currentScreenName;
                    break;
                case "G1000One":
                    settings.G1000OneScreenName = _currentScreenName;
                    break;
                case "G1000Two":
                    settings.G1000TwoScreenName = _currentScreenName;
                    break;
                case "GnsOne":
                    settings.GnsOneScreenName = _currentScreenName;
                    break;
                case "GnsTwo":
                    settings.GnsTwoScreenName = _currentScreenName;
                    break;
            }
            settings.Save();
        }

        /// <summary>
        /// A saved name for a display that is no longer attached is replaced by the default, but it
        /// is not written back until the next save.
        /// </summary>
        private void RestoreScreenName()
        {
            var settings = Settings.Default;
            switch (GroupName)
            {
                case "SteamGauges":
                    _currentScreenName = settings.SteamGaugeScreenName;
                    break;
                case "G1000One":
                    _currentScreenName = settings.G1000OneScreenName;
                    break;
                case "G1000Two":
                    _currentScreenName = settings.G1000TwoScreenName;
                    break;
                case "GnsOne":
                    _currentScreenName = settings.GnsOneScreenName;
                    break;
                case "GnsTwo":
                    _currentScreenName = settings.GnsTwoScreenName;
                    break;
            }

            // Validate that the saved screen still exists
            if (string.IsNullOrEmpty(_currentScreenName) ||
                !Screen.AllScreens.Any(s => s.DeviceName == _currentScreenName))
            {
                _currentScreenName = FindDefaultScreenName();
            }
        }
    }
}
