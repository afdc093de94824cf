using System;
using System.Windows;

namespace CymeTix.View.AircraftWindows
{
    /// <summary>
    /// A gauge window as its owner places, shows and runs it.
    /// </summary>
    public interface ISteamGaugeWindow
    {
        void Show();
        void Hide();
        double Left { get; set; }
        double Top { get; set; }
        double Width { get; }
        double Height { get; }
        ResizeMode ResizeMode { get; set; }
        WpfScreenHelper.Enum.WindowPositions WindowPosition { get; set; }
        event EventHandler LocationChanged;
        void Start();
        void Stop();
    }
}
