using System.Windows.Controls;

namespace LanvaDex.View.Controls.Overlays
{
    /// <summary>
    /// The settings both windows place in their top-right corner: auto start, boost mode and, in
    /// the MSFS window, the edition.
    /// </summary>
    public partial class Settings : UserControl
    {
        public Settings()
        {
            InitializeComponent();
        }
    }
}
