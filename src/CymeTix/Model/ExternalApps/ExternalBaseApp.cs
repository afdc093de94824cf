/*
 * Base for external avionics programs that run as separate processes. Subclasses supply the
 * executable name, window title and install folder, and may replace Install. DeviceGroupManager
 * installs, launches and shows an app through these members and listens to StatusChanged. Showing
 * finds the top-level window by its exact title through Win32 calls, retrying on a timer until the
 * window appears. It then fits the window to the target screen's working area, keeping its aspect
 * ratio and centring it. Hiding does not close the window; it only drops it to the bottom of the
 * z-order.
 */
using MobiFlight;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.Win32;
using static CymeTix.Model.AircraftManager;
using static System.Net.Mime.MediaTypeNames;
using Application = System.Windows.Application;
using CymeTix.Model.MobiFlight.Joysticks;

namespace CymeTix.Model.ExternalApps
{
    internal class ExternalBaseApp : IExternalApp
    {
        // Window positioning constants
        private static readonly IntPtr HWND_BOTTOM = new IntPtr(1);
        /// <summary>
        /// Win32 constants passed to GetWindowLong/SetWindowLong for the window style and to
        /// SetWindowPos as flags.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const uint WS_MINIMIZEBOX = 0x00020000;
        private const uint WS_THICKFRAME = 0x00040000;
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOACTIVATE = 0x0010;

        #region Win32 API Declarations
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hwnd, out RECT lpRect);
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        #endregion

        // IExternalApp Status event
        public event EventHandler<Tuple<string, Tuple<string, int>>> StatusChanged;

        // IExternalApp interface properties and methods
        public virtual string Executable => string.Empty;

        /// <summary>
        /// The default null makes IsInstalled false and makes Launch throw.
        /// </summary>
        protected virtual string GetInstallationPath()
        {
            return null;
        }

        public virtual string AppName => string.Empty;

        public virtual string WindowTitle => string.Empty;

        public virtual bool IsInstalled => CheckIfInstalled();

        /// <summary>
        /// A null path returns early because Path.Combine would throw on null; an empty path fails
        /// the IsNullOrEmpty check after the combine.
        /// </summary>
        protected virtual bool CheckIfInstalled()
        {
            var path = GetInstallationPath();
            if (path == null)
            {
                return false;
            }
            var exePath = Path.Combine(path, Executable);
            return !string.IsNullOrEmpty(path) &&
                   File.Exists(exePath);
        }

        public bool IsRunning => CheckIfRunning();

        /// <summary>
        /// Matches processes by the executable name without its extension; for example
        /// "TDSGTNXiFlightSimEXE.exe" becomes "TDSGTNXiFlightSimEXE".
        /// </summary>
        protected virtual bool CheckIfRunning() =>
            Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Executable)).Length != 0;

        /// <summary>
        /// Does nothing here, so apps without their own installer must already be on disk.
        /// </summary>
        public virtual Task Install()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Throws InvalidOperationException for a missing path or executable;
        /// DeviceGroupManager.LaunchAndPositionExternalApp catches that type and logs it.
        /// </summary>
        public virtual void Launch()
        {
            string path = GetInstallationPath();
            if (string.IsNullOrEmpty(path))
            {
                throw new InvalidOperationException($"{AppName} is not installed (installation path not found in registry)");
            }

            string exePath = Path.Combine(path, Executable);
            if (File.Exists(exePath))
            {
                Process.Start(exePath);
            }
            else
            {
                throw new InvalidOperationException($"Cannot launch {AppName}: Executable not found at {exePath}");
            }
        }

        /// <summary>
        /// Up to ten retries one second apart, so about ten seconds for the window to appear.
        /// </summary>
        public virtual void Show(WpfScreenHelper.Screen screen)
        {
            ShowWithRetry(screen, maxAttempts: 10, retryDelayMs: 1000);
        }

        protected IntPtr FindWindowByTitle(string windowTitle)
        {
            return FindWindow(null, windowTitle);
        }

        /// <summary>
        /// Does not block: when the window is missing, it schedules itself again on the WPF
        /// dispatcher thread and returns. The first lookup is immediate, so maxAttempts of 10
        /// allows up to 11 lookups before an error is logged.
        /// </summary>
        public void ShowWithRetry(WpfScreenHelper.Screen screen, int maxAttempts, int retryDelayMs)
        {
            // Find the window by title
            IntPtr hWnd = FindWindowByTitle(WindowTitle);

            if (hWnd == IntPtr.Zero)
            {
                if (maxAttempts > 0)
                {
                    // Schedule retry after delay
                    Task.Delay(retryDelayMs).ContinueWith(_ =>
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ShowWithRetry(screen, maxAttempts - 1, retryDelayMs);
                        });
                    });
                    return;
                }
                Log.Instance.error($"Failed to find window '{WindowTitle}' after multiple attempts");
                return;
            }

            // Get current window bounds
            Log.Instance.debug($"Found window '{WindowTitle}', positioning on screen '{screen.DeviceName}'");
            RECT rect;
            // The current outer bounds provide the size whose aspect ratio is kept.
            GetWindowRect(hWnd, out rect);

            // Calculate original window size and aspect ratio
            int originalWidth = rect.Right - rect.Left;
            int originalHeight = rect.Bottom - rect.Top;
            // For example, an 800×600 window gives a ratio of about 1.333.
            double aspectRatio = (double)originalWidth / originalHeight;

            // Calculate the working area of the target screen
            var targetWorkingArea = screen.WorkingArea;

            // Calculate maximum fitting size while maintaining aspect ratio
            int maxHeight = (int)(targetWorkingArea.Height);
            // The window is fitted to full height first; a 1920×1040 working area gives a height
            // of 1040 and a width of 1386 for the 800×600 window.
            int maxWidth = (int)(maxHeight * aspectRatio);

            // If too wide, recalculate from width
            if (maxWidth > targetWorkingArea.Width)
            {
                // For a 1600×400 window (ratio 4), a width of 4160 is too wide, so the width
                // becomes 1920 and the height 480.
                maxWidth = (int)targetWorkingArea.Width;
                maxHeight = (int)(maxWidth / aspectRatio);
            }

            // Calculate new position to center in the screen
            int newX = (int)(targetWorkingArea.X + (targetWorkingArea.Width - maxWidth) / 2d);
            int newY = (int)(targetWorkingArea.Y + (targetWorkingArea.Height - maxHeight) / 2d);

            // Remember the original window style
            int origStyle = GetWindowLong(hWnd, GWL_STYLE);

            // Temporarily add WS_THICKFRAME and WS_MINIMIZEBOX to the window style
            int newStyle = origStyle | unchecked((int)(WS_THICKFRAME | WS_MINIMIZEBOX));
            // The added frame and minimize bits only hold during the MoveWindow call, because the
            // original style is written back right after.
            SetWindowLong(hWnd, GWL_STYLE, newStyle);

            // Move and resize window while preserving aspect ratio
            bool success = MoveWindow(hWnd, newX, newY, maxWidth, maxHeight, true);

            SetWindowLong(hWnd, GWL_STYLE, origStyle);
            SetForegroundWindow(hWnd);

            // The throw comes only after the style has been restored and the window brought to the
            // foreground.
            if (!success)
            {
                throw new InvalidOperationException($"Failed to move window '{WindowTitle}' to target screen");
            }
        }

        /// <summary>
        /// Returns quietly if no window with the title exists. Otherwise the window keeps its size
        /// and position and is not activated; only its z-order changes.
        /// </summary>
        public virtual void Hide()
        {
            IntPtr hWnd = FindWindow(null, WindowTitle);
            if (hWnd == IntPtr.Zero)
            {
                return;
            }
            // Use SetWindowPos to hide the window
            SetWindowPos(hWnd, HWND_BOTTOM, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE);
        }

        /// <summary>
        /// Start and OnButtonPressed are no-ops here; G600TXi overrides OnButtonPressed to forward
        /// button presses.
        /// </summary>
        public virtual void Start()
        {
        }

        public virtual void OnButtonPressed(string deviceName, InputEventArgs e)
        {
        }

        protected virtual void OnStatusChanged(string status, string message, int progress)
        {
            // Packs the status, then a nested (message, progress) tuple; DeviceGroupManager reads
            // Item1, Item2.Item1 and Item2.Item2 in that order.
            StatusChanged?.Invoke(this, Tuple.Create(status, Tuple.Create(message, progress)));
        }
    }
}
