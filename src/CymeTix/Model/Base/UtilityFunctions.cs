/*
 * Reports whether any tablet device that WPF lists is a touch device.
 */
using System.Linq;
using System.Windows.Input;

namespace CymeTix.Model.Base
{
    internal class UtilityFunctions
    {
        public static bool IsTouchDeviceConnected()
        {
            return Tablet.TabletDevices.OfType<TabletDevice>().Any(device => device.Type == TabletDeviceType.Touch);
        }
    }
}
