/*
 * Tracks which monitor one named group of displays uses, and keeps one window per profile key.
 * ShowWindow creates or reuses a window, shows and starts it, then places it on the current screen
 * after a short delay on the UI dispatcher. HideCurrentWindow stops and hides it. NextScreen and
 * ResetScreen change the stored screen device name and move the active window or external app.
 * They then save the name into application settings under a property chosen by the group name, and
 * the constructor reads it back.
 */
using CymeTix.Model.Base;
using CymeTix.Model.ExternalApps;
using CymeTix.Properties;
using CymeTix.View.AircraftWindows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WpfScreenHelper;

namespace CymeTix.ViewModel
{
    public class DeviceGroupManager
    {
        public string GroupName { get; }
        public ISteamGaugeWindow CurrentWindow { get; private set; }
        /// <summary>
        /// Device name of the chosen screen. GetCurrentScreen falls back to the primary screen when
        /// this is empty or names a monitor that is not attached.
        /// </summary>
        private string _currentScreenName;
        private IExternalApp _currentExternalApp;
        
        public Screen CurrentScreen => GetCurrentScreen();
        
        /// <summary>
        /// Windows keyed by profile key stay here after being hidden, so returning to a profile
        /// shows the same instance again instead of constructing a new one.
        /// </summary>
        private readonly Dictionary<string, ISteamGaugeWindow> _windowInstances = new Dictionary<string, ISteamGaugeWindow>();

        public DeviceGroupManager(string groupName)
        {
            GroupName = groupName;
            RestoreScreenName();
        }

        public ISteamGaugeWindow ShowWindow<T>(string profileKey) where T : Window, new()
        {
            // The current window is hidden here only when the requested key has no cached window
            // yet.
            if (CurrentWindow != null && !_windowInstances.ContainsKey(profileKey))
            {
                HideCurrentWindow();
            }

            if (!_windowInstances.ContainsKey(profileKey))
            {
                var window = new T { ShowInTaskbar = false };
                // The window is stored under its interface, and the location event is wired only
                // when that cast gives a WPF Window.
                var steamWindow = window as ISteamGaugeWindow;
                if (steamWindow is Window wpfWindow)
                    wpfWindow.LocationChanged += OnWindowLocationChanged;
                _windowInstances[profileKey] = steamWindow;
            }

            CurrentWindow = _windowInstances[profileKey];
            CurrentWindow.Show();
            CurrentWindow.Start();
            
            // The continuation of Task.Delay runs on a thread-pool thread, so positioning is
            // marshalled through the dispatcher, since WPF windows may only be touched on their UI
            // thread.
            Task.Delay(100).ContinueWith(_ => 
                Application.Current.Dispatcher.Invoke(() => PositionWindowOnCurrentScreen()));

            return CurrentWindow;
        }

        public void HideCurrentWindow()
        {
            if (CurrentWindow == null) return;
            
            // Clearing CurrentWindow after stopping and hiding makes NextScreen, ResetScreen and
            // the delayed positioning skip the window.
            CurrentWindow.Stop();
            CurrentWindow.Hide();
            CurrentWindow = null;
        }

        public void NextScreen()
        {
            var screens = Screen.AllScreens;
            var currentIndex = GetCurrentScreenIndex();
            // The modulo wraps around: with three screens and the current one at index 2, the next
            // index is (2 + 1) % 3 = 0.
            var nextIndex = (currentIndex + 1) % screens.Count();
            _currentScreenName = screens.ElementAt(nextIndex).DeviceName;

            if (CurrentWindow != null)
                PositionWindowOnCurrentScreen();
            if (_currentExternalApp != null)
                _currentExternalApp.Show(CurrentScreen);

            SaveScreenName();
        }

        public void ResetScreen()
        {
            // Unlike NextScreen, this ignores the current choice and recomputes the preferred
            // monitor from scratch.
            string defaultScreen = FindDefaultScreenName();
            _currentScreenName = defaultScreen;
            
            if (CurrentWindow != null)
                PositionWindowOnCurrentScreen();
            if (_currentExternalApp != null)
                _currentExternalApp.Show(CurrentScreen);

            SaveScreenName();
        }

        /// <summary>
        /// A native profile owns a window, and a profile with an external app owns that app; each
        /// is released so the next profile starts without them.
        /// </summary>
        public void CleanupProfile(Profile previousProfile)
        {
            if (previousProfile == null) return;

            if (previousProfile.IsNative)
                HideCurrentWindow();
            if (!string.IsNullOrEmpty(previousProfile.ExternalApp))
            {
                // Setting the field to null also stops a pending delayed Show from
                // LaunchAndPositionExternalApp, because its identity check then fails.
                _currentExternalApp?.Hide();
                _currentExternalApp = null;
            }
        }

        public void LaunchAndPositionExternalApp(string externalAppName)
        {
            if (string.IsNullOrEmpty(externalAppName)) return;

            // The local copy is captured so the delayed callback can tell whether the field still
            // holds this same app.
            var externalApp = _currentExternalApp = ExternalAppFactory.Create(externalAppName);
            if (!_currentExternalApp.IsRunning)
            {
                _currentExternalApp.Launch();
                // A freshly launched app gets 2 seconds before it is moved, unless a profile
                // switch has hidden or replaced it meanwhile.
                Task.Delay(2000).ContinueWith(_ => 
                    Application.Current.Dispatcher.Invoke(() => { if (_currentExternalApp == externalApp) externalApp.Show(CurrentScreen); }));
            }
            else
            {
                _currentExternalApp.Show(CurrentScreen);
            }
        }

        private void PositionWindowOnCurrentScreen()
        {
            if (CurrentWindow == null) return;

            var screen = CurrentScreen;
            // ResizeMode is CanMinimize only while WindowHelper sets the position, and NoResize
            // again afterwards, so the window always ends up non-resizable.
            CurrentWindow.ResizeMode = ResizeMode.CanMinimize;
            WindowHelper.SetWindowPosition(CurrentWindow as Window, CurrentWindow.WindowPosition, screen);
            CurrentWindow.ResizeMode = ResizeMode.NoResize;
        }

        private void OnWindowLocationChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Screens are matched by device name rather than by stored Screen objects, so a name saved
        /// in settings can be matched again on a later run.
        /// </summary>
        private Screen GetCurrentScreen()
        {
            if (!string.IsNullOrEmpty(_currentScreenName))
            {
                var screen = Screen.AllScreens.FirstOrDefault(s => s.DeviceName == _currentScreenName);
                if (screen != null) return screen;
            }
            return Screen.PrimaryScreen;
        }

        private int GetCurrentScreenIndex()
        {
            var currentScreen = GetCurrentScreen();
            return Screen.AllScreens.ToList().FindIndex(s => s.DeviceName == currentScreen.DeviceName);
        }

        /// <summary>
        /// The preference order is a monitor whose friendly name matches, then any screen with
        /// 1024x768 bounds, then the primary screen.
        /// </summary>
        private string FindDefaultScreenName()
        {
            // Try to find screen named "SELNOTO Steam Gauges"
            var monitorScreen = Screen.AllScreens.FirstOrDefault(s => 
                MonitorHelper.DeviceFriendlyName(s) == "SELNOTO Steam Gauges");
            if (monitorScreen != null)
                return monitorScreen.DeviceName;

            // Try to find 1024x768 screen
            var targetScreen = Screen.AllScreens.FirstOrDefault(s => 
                s.Bounds.Width == 1024 && s.Bounds.Height == 768);
            if (targetScreen != null)
                return targetScreen.DeviceName;

            return Screen.PrimaryScreen.DeviceName;
        }

        /// <summary>
        /// A group name outside these cases writes no property, but Save is still called.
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

            // A saved name is discarded when that device is no longer among the attached screens,
            // for example after a monitor is unplugged.
            if (string.IsNullOrEmpty(_currentScreenName) || !Screen.AllScreens.Any(s => s.DeviceName == _currentScreenName))
            {
                _currentScreenName = FindDefaultScreenName();
            }
        }
    }
}
