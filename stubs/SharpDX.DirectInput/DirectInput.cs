// Stand-in for SharpDX.DirectInput: the enumeration of attached game controllers that
// JoystickHelper needs, handed on to HidSharp. A controller is a HID device whose top-level usage
// is a joystick or a gamepad; its name is the product name.
using HidSharp;
using HidSharp.Reports;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharpDX.DirectInput
{
    public enum DeviceType
    {
        Joystick = 20,
        Gamepad = 21,
        Flight = 23,
        FirstPerson = 24,
        Supplemental = 28,
    }

    public enum DeviceClass
    {
        GameControl = 4,
    }

    [Flags]
    public enum DeviceEnumerationFlags
    {
        AttachedOnly = 1,
    }

    public class DeviceInstance
    {
        public string InstanceName { get; set; }
        public DeviceType Type { get; set; }
    }

    public class DirectInput : IDisposable
    {
        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags enumerationFlags)
        {
            var result = new List<DeviceInstance>();
            foreach (var device in DeviceList.Local.GetHidDevices())
            {
                var type = ControllerType(device);
                if (type == null) continue;

                string name;
                try
                {
                    name = device.GetProductName();
                }
                catch (Exception)
                {
                    // Without access to the device its name can't be read; it can't be used either.
                    continue;
                }
                result.Add(new DeviceInstance
                {
                    InstanceName = name,
                    Type = type.Value,
                });
            }
            return result;
        }

        private static DeviceType? ControllerType(HidDevice device)
        {
            try
            {
                var usages = device.GetReportDescriptor().DeviceItems.SelectMany(item => item.Usages.GetAllValues());
                foreach (var usage in usages)
                {
                    if (usage == (uint)Usage.GenericDesktopJoystick) return DeviceType.Joystick;
                    if (usage == (uint)Usage.GenericDesktopGamepad) return DeviceType.Gamepad;
                }
            }
            catch (Exception)
            {
                // A descriptor that can't be read is no game controller to us.
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
}
