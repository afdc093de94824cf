/*
 * Links the window's lifecycle to its view model. On Loaded it hooks the Win32 message loop so
 * each message reaches ViewModel.WndProc, runs the startup command and passes the window handle to
 * SimConnectCache. After the first render it runs the post-startup command, and Window_Closing
 * calls Exit.
 */
using LanvaDex.ViewModel;
using System;
using System.Windows;
using System.Windows.Interop;

namespace LanvaDex
{
    public partial class Msfs2020Window : Window
    {
        IntPtr _windowHandle;

        public Msfs2020Window()
        {
            InitializeComponent();

            this.Loaded += MainWindow_Loaded;
            this.ContentRendered += MainWindow_ContentRendered;
        }


        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            this.ViewModel.AfterStartUpCompleteCommand.Execute(this);
        }


        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            this.ViewModel.WndProc(hwnd, msg, wParam, lParam, handled);
            // The view model gets handled by value and zero is returned, so every message still
            // goes on to normal processing.
            return IntPtr.Zero;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The handle exists only once the window is loaded, so the hook and SetHandle are done
            // here and not in the constructor.
            _windowHandle = new WindowInteropHelper(this).Handle;
            HwndSource src = HwndSource.FromHwnd(_windowHandle);
            src.AddHook(new HwndSourceHook(WndProc));

            // call startup procedures after window loaded
            this.ViewModel.InitOnStartupCommand.Execute(this);
            this.ViewModel.SimConnectCache.SetHandle(_windowHandle);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ViewModel.Exit();
        }
    }
}
