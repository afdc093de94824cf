/*
 * Describes an external avionics app whose install folder is read from the current user's
 * registry. Launching, showing and hiding all come from ExternalBaseApp.
 */
using Microsoft.Win32;
using System;
using static CymeTix.Model.AircraftManager;

namespace CymeTix.Model.ExternalApps
{
    internal class TDSGTN750 : ExternalBaseApp
    {
        public override string Executable => "TDSGTNXiFlightSimEXE.exe";

        public override string AppName => "TDS GTN750Xi";

        public override string WindowTitle => "TDS GTN750Xi";

        protected override string GetInstallationPath()
        {
            string keyName = "InstallPath";

            try
            {
                // Returns null when the key or its InstallPath value is missing or not a string;
                // ExternalBaseApp.Launch then throws as not installed. A read error is logged and
                // also yields null.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\TDS\GTNXi EXE Flight Simulator"))
                {
                    return key?.GetValue(keyName) as string;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.error($"Error reading TDS GTN registry value '{keyName}': {ex.Message}");
            }
            return null;
        }
    }
}
