/*
 * Links the window's lifecycle to its view model. The startup command runs on Loaded and the
 * post-startup command after the first render, and Window_Closing calls Exit. Unlike
 * Msfs2020Window, it installs no message hook and passes no handle on.
 */
using LanvaDex.ViewModel;
using System;
using System.Windows;

namespace LanvaDex
{
    public partial class XplaneWindow : Window
    {
        private IntPtr _windowHandle;

        public XplaneWindow()
        {
            InitializeComponent();

            this.Loaded += XplaneWindow_Loaded;
            this.ContentRendered += MainWindow_ContentRendered;
        }

        private void XplaneWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.InitOnStartupCommand.Execute(this);
        }

        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            this.ViewModel.AfterStartUpCompleteCommand.Execute(this);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ViewModel.Exit();
        }
    }
}
