/*
 * Backs an update prompt. The constructor wraps the two private handlers in relay commands so a
 * view can bind UpdateNowCommand and UpdateLaterCommand, and ObservableObject supplies change
 * notification for those bindings.
 */
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LanvaDex.Model.Base;
using System.Windows.Controls.Primitives;
using CymeTix.Model.xplane;

namespace LanvaDex.ViewModel
{
    public class UpdatePopupViewModel : ObservableObject
    {
        public UpdatePopupViewModel()
        {
            this.UpdateNowCommand = new RelayCommand(UpdateNow);
            this.UpdateLaterCommand = new RelayCommand(UpdateLater);
        }

        public ICommand UpdateNowCommand { get; }
        public ICommand UpdateLaterCommand { get; }

        private void Exit()
        {
            Application.Current.Shutdown();
        }

        private void UpdateNow()
        {
        }

        private void UpdateLater()
        {
        }
    }
}
