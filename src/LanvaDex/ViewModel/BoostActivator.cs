/*
 * Drives the boost offer: ShowIfNeeded opens the overlay, AcceptCommand hides it and runs the
 * callback given by the owner, and CancelCommand only hides it. The don't-show-again flag lives in
 * the saved settings, so it lasts across starts.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CymeTix.Model.MobiFlight.Joysticks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Settings = CymeTix.Properties.Settings;

namespace LanvaDex.ViewModel
{
    /// <summary>
    /// The overlay that offers boost mode at start to users whose panels support it.
    /// </summary>
    public class BoostActivator : ObservableObject
    {
        private readonly Action activateBoostMode;

        public BoostActivator(Action activateBoostMode)
        {
            // The owner's action that turns boost mode on; Accept calls it after hiding the
            // overlay.
            this.activateBoostMode = activateBoostMode;
            AcceptCommand = new RelayCommand(Accept);
            // Cancel changes no setting, so the overlay can appear again on the next ShowIfNeeded.
            CancelCommand = new RelayCommand(() => BoostActivatorOverlayVisibility = Visibility.Collapsed);
        }

        public ICommand AcceptCommand { get; }
        public ICommand CancelCommand { get; }

        private Visibility boostActivatorOverlayVisibility = Visibility.Collapsed;
        public Visibility BoostActivatorOverlayVisibility
        {
            get => boostActivatorOverlayVisibility;
            // Private setter: only this class opens or closes the overlay.
            private set => SetProperty(ref boostActivatorOverlayVisibility, value);
        }

        public bool BoostActivatorOverlayDontShowAgain
        {
            get => Settings.Default.BoostOverlayDontShowAgain;
            set
            {
                // An unchanged value returns early, so there is no save and no change
                // notification.
                if (Settings.Default.BoostOverlayDontShowAgain == value) return;
                Settings.Default.BoostOverlayDontShowAgain = value;
                Settings.Default.Save();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Shown when a panel supports boost mode, boost mode is off and the user has not asked to
        /// see it no more.
        /// </summary>
        public void ShowIfNeeded(IEnumerable<SelnotoHidDevice> panels, bool boostModeEnabled)
        {
            // Example: boost off, flag unset and one panel supporting boost shows it; if any test
            // fails the visibility stays as it was, since nothing hides it here.
            if (!boostModeEnabled && !BoostActivatorOverlayDontShowAgain && panels.Any(p => p.SupportsBoostMode))
            {
                BoostActivatorOverlayVisibility = Visibility.Visible;
            }
        }

        private void Accept()
        {
            BoostActivatorOverlayVisibility = Visibility.Collapsed;
            activateBoostMode();
        }
    }
}
