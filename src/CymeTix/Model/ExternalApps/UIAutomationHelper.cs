using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using FlightSimulatorInstaller.Helpers;
using MobiFlight;

namespace CymeTix.Model.ExternalApps
{
    internal class UIAutomationHelper
    {
        private const int SW_MINIMIZE = 6;  // Minimize window

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// The timeout does not cancel the search. A search still running after timeoutMs continues
        /// on the thread pool and its result is discarded. Returns null on timeout or error.
        /// </summary>
        public static async Task<AutomationElement> FindWindowByTitleAsync(string windowTitle, int timeoutMs = 1000)
        {
            try
            {
                // Use a task with timeout for more robust search
                var searchTask = Task.Run(() => FindWindowByTitle(windowTitle));

                // Wait for either the search to complete or timeout
                if (await Task.WhenAny(searchTask, Task.Delay(timeoutMs)) == searchTask)
                {
                    return await searchTask;
                }

                Log.Instance.debug($"UI Automation search timed out for '{windowTitle}'");
                return null;
            }
            catch (Exception ex)
            {
                Log.Instance.error($"Error finding window '{windowTitle}': {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Searches only top-level windows, the direct children of the desktop root. A window
        /// matches when its Name equals windowTitle, ignoring case; partial titles never match.
        /// Returns the first hit, or null if none is found or on error.
        /// </summary>
        public static AutomationElement FindWindowByTitle(string windowTitle)
        {
            try
            {
                AutomationElement root = AutomationElement.RootElement;
                PropertyCondition condition = new PropertyCondition(
                    AutomationElement.NameProperty,
                    windowTitle,
                    PropertyConditionFlags.IgnoreCase);

                return root.FindFirst(TreeScope.Children, condition);
            }
            catch (Exception ex)
            {
                Log.Instance.error($"Error finding window '{windowTitle}': {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Determines if a window is visible (either minimized, just loaded, or in normal state)
        /// </summary>
        public static bool IsWindowVisible(AutomationElement window)
        {
            // Returns false for null, for elements without a native window handle, and when
            // reading the element fails.
            if (window == null)
            {
                return false;
            }

            try
            {
                // Check if it's a native window
                if (window.Current.NativeWindowHandle != 0)
                {
                    // Check if it's visible or minimized
                    IntPtr hwnd = new IntPtr(window.Current.NativeWindowHandle);
                    return IsWindowVisibleOrMinimized(hwnd);
                }

                // Not a native window
                return false;
            }
            catch (Exception ex)
            {
                Log.Instance.error($"Error checking if window is visible: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Determines if a window is minimized, just loaded, or in any active state
        /// </summary>
        private static bool IsWindowVisibleOrMinimized(IntPtr hwnd)
        {
            WindowInteropHelper helper = new WindowInteropHelper();

            // Window is just loaded or uses default state
            if (helper.IsJustLoaded(hwnd))
            {
                return true;
            }

            // Window is visible in normal or maximized state
            if (helper.IsWindowInNormalState(hwnd) || helper.IsWindowInMaximizedState(hwnd))
            {
                return true;
            }

            // Window is minimized or hidden
            if (helper.IsWindowMinimized(hwnd) || helper.IsWindowHidden(hwnd))
            {
                return true;
            }

            return true; // Default Windows behavior
        }

        /// <summary>
        /// Finds progress bar controls within a window
        /// </summary>
        public static AutomationElement FindProgressBar(AutomationElement window)
        {
            // Searches all descendants, not only direct children, and returns the first progress
            // bar, or null.
            if (window == null)
            {
                return null;
            }

            try
            {
                // Find progress bar controls
                PropertyCondition progressBarCondition = new PropertyCondition(
                    AutomationElement.ControlTypeProperty,
                    ControlType.ProgressBar);

                // Try to find a progress bar
                var progressBar = window.FindFirst(
                    TreeScope.Descendants,
                    progressBarCondition);

                return progressBar;
            }
            catch (Exception ex)
            {
                Log.Instance.error($"Error finding progress bar: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Finds text elements within a window that match the specified text
        /// </summary>
        public static string FindTextByPartialMatch(AutomationElement window, string partialText)
        {
            // Returns the first Text element whose name contains partialText, ignoring case.
            // Returns an empty string, never null, when nothing matches or on error. Elements that
            // fail to read are skipped.
            if (window == null)
            {
                return string.Empty;
            }

            try
            {
                // Condition to find any text element
                PropertyCondition textCondition = new PropertyCondition(
                    AutomationElement.ControlTypeProperty,
                    ControlType.Text);

                // Find all text elements
                var textElements = window.FindAll(
                    TreeScope.Descendants,
                    textCondition);

                // Look for text containing the partial match
                foreach (AutomationElement element in textElements)
                {
                    try
                    {
                        string text = element.Current.Name;
                        if (!string.IsNullOrWhiteSpace(text) &&
                            text.Contains(partialText, StringComparison.OrdinalIgnoreCase))
                        {
                            return text;
                        }
                    }
                    catch
                    {
                        // Skip this element if there's an error accessing it
                        continue;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.error($"Error finding text: {ex.Message}");
            }

            return string.Empty;
        }
    }
}
