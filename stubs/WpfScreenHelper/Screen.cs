// Stand-in for the WpfScreenHelper library: the screen list and the screen under a point, handed
// on to Windows Forms' Screen.
using System.Collections.Generic;
using System.Linq;

namespace WpfScreenHelper
{
    public class Screen
    {
        private readonly System.Windows.Forms.Screen screen;

        private Screen(System.Windows.Forms.Screen screen)
        {
            this.screen = screen;
        }

        public static IEnumerable<Screen> AllScreens
        {
            get { return System.Windows.Forms.Screen.AllScreens.Select(s => new Screen(s)); }
        }

        public static Screen FromPoint(System.Windows.Point point)
        {
            return new Screen(System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)point.X, (int)point.Y)));
        }
    }
}

namespace WpfScreenHelper.Enum
{
    public enum WindowPositions
    {
        Left
    }
}
