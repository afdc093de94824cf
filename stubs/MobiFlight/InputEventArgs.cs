// Stand-in for the MobiFlight library's input event: what a panel reports when one of its buttons
// changes.
using System;

namespace MobiFlight
{
    public enum DeviceType
    {
        Button
    }

    public class InputEventArgs : EventArgs
    {
        public string Name { get; set; }
        public string DeviceId { get; set; }
        public string DeviceLabel { get; set; }
        public int ControllerIndex { get; set; }
        public DeviceType Type { get; set; }
        public int Value { get; set; }
    }

    public delegate void ButtonEventHandler(object sender, InputEventArgs e);
}
