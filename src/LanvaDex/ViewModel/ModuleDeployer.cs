using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CymeTix.UpdateChecker;
using System;
using System.Windows;
using System.Windows.Input;
using Settings = CymeTix.Properties.Settings;

namespace LanvaDex.ViewModel
{
    /// <summary>
    /// The update overlay: at start it asks AutoUpdateChecker for a newer release and, when there
    /// is one, downloads and runs its installer while the overlay shows.
    /// </summary>
    public class ModuleDeployer : ObservableObject
    {
        private readonly AutoUpdateChecker updateChecker = new AutoUpdateChecker();
        private readonly string mode;
        private readonly Action continueStartUp;

        /// <param name="mode">the installer's mode, "xplane" from the X-Plane window</param>
        /// <param name="continueStartUp">the start without an update, run when the user cancels</param>
        public ModuleDeployer(string mode, Action continueStartUp)
        {
            this.mode = mode;
            this.continueStartUp = continueStartUp;
            CancelDownloadCommand = new RelayCommand(CancelDownload);
        }

        public ICommand CancelDownloadCommand { get; }

        private Visibility overlayVisibility = Visibility.Collapsed;
        public Visibility OverlayVisibility
        {
            get => overlayVisibility;
            private set => SetProperty(ref overlayVisibility, value);
        }

        /// <summary>
        /// True when an update is being installed; the installer then closes the program.
        /// </summary>
        public bool InstallUpdateIfAvailable()
        {
            updateChecker.CheckForUpdate(Settings.Default.BetaUpdates);
            if (!updateChecker.Available) return false;

            OverlayVisibility = Visibility.Visible;
            updateChecker.StartUpdate(updateChecker.LatestVersion, mode);
            return true;
        }

        private void CancelDownload()
        {
            updateChecker.StopUpdate();
            OverlayVisibility = Visibility.Collapsed;
            continueStartUp();
        }
    }
}
