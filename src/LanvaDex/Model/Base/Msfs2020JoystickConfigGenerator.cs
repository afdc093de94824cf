using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LanvaDex.Model.Base
{
    /// <summary>
    /// Writes joystick.cfg for the WASM module: whether boost mode is on, then one line per
    /// attached panel, its order and friendly name.
    /// </summary>
    public class Msfs2020JoystickConfigGenerator
    {
        /// <summary>
        /// Relative to the working directory, beside the module's other .cfg files.
        /// </summary>
        public static readonly string ConfigPath = Path.Combine("Plugin", "lanvadex-wasm", "modules", "joystick.cfg");

        public void WriteConfig(bool boostMode)
        {
            WriteConfig(JoystickHelper.DetectSelnotoDevices(), boostMode);
        }

        internal void WriteConfig(Dictionary<int, Tuple<string, int>> devices, bool boostMode)
        {
            var config = new StringBuilder();
            config.AppendLine("boost=" + (boostMode ? 1 : 0));
            foreach (var device in devices)
            {
                config.AppendLine(device.Key + "=" + device.Value.Item1);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            File.WriteAllText(ConfigPath, config.ToString());
        }
    }
}
