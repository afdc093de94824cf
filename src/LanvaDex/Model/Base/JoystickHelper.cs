using SharpDX.DirectInput;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanvaDex.Model.Base
{
    public partial class JoystickHelper
    {
        // Key is device order, first device is 0
        // Item1 Device name
        private readonly Dictionary<int, Tuple<string, int>> JoystickMapping = new Dictionary<int, Tuple<string, int>>();

        // Key Technical device name, value = our friendly device name
        private readonly Dictionary<String, String> DeviceNameMapping = new Dictionary<string, string>();

        /// <summary>
        /// Keys match exactly and are case-sensitive, so each spelling variant needs its own entry.
        /// </summary>
        public JoystickHelper()
        {
            DeviceNameMapping["LanvaDex G1000 PFD"] = "PFD";
            DeviceNameMapping["LanvaDex G1000 MFD"] = "MFD";
            DeviceNameMapping["LanvaDex 430"] = "GNS430";
            DeviceNameMapping["LanvaDex 530"] = "GNS530";
            DeviceNameMapping["LanvaDex 530 "] = "GNS530"; // device name may carry a trailing space
            DeviceNameMapping["LanvaDex Audio Panel"] = "AUDIO";
            DeviceNameMapping["LanvaDex Steam Gauges"] = "GAUGES";
        }

        public static bool IsGnsDevice(String deviceName)
        {
            // Substring test, so "GNS430" and "GNS530" both count. It is case-sensitive, and a
            // null name throws.
            return deviceName.Contains("GNS");
        }
        
        public Dictionary<int, Tuple<string, int>> GetLanvaDexJoystickMapping()
        {
            return JoystickMapping;
        }

        private bool IsSupportedDeviceType(DeviceInstance d)
        {
            // Devices of these DirectInput types are the ones treated as candidates.
            return d.Type == DeviceType.Joystick                    // Joystick
                || d.Type == DeviceType.Gamepad                     // Gamepad
                || d.Type == DeviceType.Flight                      // Flight
                || d.Type == DeviceType.Supplemental                // Supplemental
                || d.Type == DeviceType.FirstPerson;                // FirstPerson
        }


        /// <summary>
        /// Enumerates the attached game controllers and keeps those of a supported type whose name
        /// DeviceNameMapping knows. Each gets the next key, its friendly name and its index among
        /// the devices of that friendly name.
        /// </summary>
        public void Connect(IntPtr handle)
        {
            JoystickMapping.Clear();
            var devicesPerName = new Dictionary<string, int>();

            using (var directInput = new DirectInput())
            {
                foreach (var d in directInput.GetDevices(DeviceClass.GameControl, DeviceEnumerationFlags.AttachedOnly))
                {
                    if (!IsSupportedDeviceType(d) || !DeviceNameMapping.TryGetValue(d.InstanceName, out var friendlyName))
                    {
                        continue;
                    }

                    devicesPerName.TryGetValue(friendlyName, out var index);
                    devicesPerName[friendlyName] = index + 1;
                    JoystickMapping[JoystickMapping.Count] = new Tuple<string, int>(friendlyName, index);
                }
            }
        }

        public static Dictionary<int, Tuple<string, int>> DetectSelnotoDevices()
        {
            // A new helper on each call, so the mapping reflects the devices present at that
            // moment. MainWindowHandle is zero while the process has no main window.
            var h = new JoystickHelper();
            h.Connect(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);

            return h.GetLanvaDexJoystickMapping();
        }

    }
}
