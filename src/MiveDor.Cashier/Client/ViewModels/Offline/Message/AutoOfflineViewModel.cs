/*
 * View model for the notice that checkout switched to offline mode. Its two commands go through
 * NavManager: one shows OfflineDescView in the "MaskHost" region, and the other closes the
 * "OfflineNotice" mask.
 */
using Prism.Commands;
using Prism.Mvvm;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels.Offline.Message
{
    /// <summary>
    /// Notice shown when checkout switched to offline mode by itself; it offers the offline-mode
    /// description and a close.
    /// </summary>
    public class AutoOfflineViewModel : BindableBase
    {
        private NavManager _navManager;

        public AutoOfflineViewModel(NavManager navManager)
        {
            _navManager = navManager;

            // Commands are set once here; the private setters go through SetProperty so bindings
            // are notified.
            this.CloseCommand = new DelegateCommand(CloseMethod);
            this.OfflineDescCommand = new DelegateCommand(OfflineDescMethod);
        }

        #region bind

        private ICommand _CloseCommand;
        public ICommand CloseCommand
        {
            get => _CloseCommand;
            private set => SetProperty(ref _CloseCommand, value);
        }

        private ICommand _OfflineDescCommand;
        public ICommand OfflineDescCommand
        {
            get => _OfflineDescCommand;
            private set => SetProperty(ref _OfflineDescCommand, value);
        }
        #endregion

        #region method

        private void OfflineDescMethod()
        {
            // Targets the "MaskHost" region, a different name from the "OfflineNotice" mask that
            // CloseMethod closes.
            _navManager.RequestNavigate<OfflineDescView>("MaskHost");
        }

        private void CloseMethod()
        {
            _navManager.CloseMask("OfflineNotice");
        }
        #endregion
    }
}
