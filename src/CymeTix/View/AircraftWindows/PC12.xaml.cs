using System.Windows;
using System.Windows.Controls;

namespace CymeTix.View.AircraftWindows
{
    /// <summary>
    /// Interaction logic for PC12.xaml
    /// </summary>
    public partial class PC12 : BaseSteamGaugeWindow
    {
        public PC12()
        {
            // Loads the PC12.xaml markup; without it the window shows no gauges.
            this.InitializeComponent();
        }
    }
}
