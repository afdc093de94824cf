/*
 * Describes one selectable profile: its label, the virtual device it drives (PFD unless set),
 * which simulators it applies to, and its group and external-app settings.
 */
using CymeTix.Model.MobiFlight.Joysticks;
using Newtonsoft.Json;

namespace CymeTix.Model.Base
{
    public class Profile
    {
        public string Label { get; set; }
        public string VirtualDeviceName { get; set; } = "PFD";
        public bool Available { get; set; } = true;
        public bool Msfs { get; set; } = true;
        public bool Xplane { get; set; } = true;
        public bool IsNative { get; set; } = false;
        public bool IsStandby { get; set; } = false;
        public string Group { get; set; }
        public string ExternalApp { get; set; }
    }
}
