/*
 * Carries user settings over once after a new version is installed, falling back to defaults when
 * the carry-over fails, and folds the Started count into StartedTotal.
 */
using CymeTix.Properties;

namespace CymeTix.Model.Base
{
    /// <summary>
    /// Various Application Helper functions for CymeTix
    /// </summary>
    public static class ApplicationHelpers
    {
        public static void UpgradeSettingsFromPreviousInstallation()
        {
            if (Settings.Default.UpgradeRequired)
            {
                try {
                    Settings.Default.Upgrade();
                } catch { 
                    Settings.Default.Reset();
                }
                // Runs after either Upgrade or Reset; for example StartedTotal 40 and Started 5
                // become 45 and 0.
                Settings.Default.StartedTotal += Settings.Default.Started;
                Settings.Default.Started = 0;
                Settings.Default.UpgradeRequired = false;
                Settings.Default.Save();
            }
        }
    }
}
