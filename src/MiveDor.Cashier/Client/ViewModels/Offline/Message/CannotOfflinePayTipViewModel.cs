/*
 * Backs a tip shown in the "MaskHost" mask, and its only action closes that mask through
 * NavManager. IsNavigationTarget returns false, so Prism creates a fresh instance for each
 * navigation instead of reusing one.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Service.Sys.Setting;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels.Offline.Message
{
    public class CannotOfflinePayTipViewModel : BindableBase, INavigationAware
    {
        private NavManager _navManager;

        public CannotOfflinePayTipViewModel(NavManager navManager)
        {
            _navManager = navManager;

            this.CloseCommand = new DelegateCommand(CloseMethod);
        }

        #region bind

        private ICommand _CloseCommand;
        public ICommand CloseCommand
        {
            get => _CloseCommand;
            private set => SetProperty(ref _CloseCommand, value);
        }
        #endregion

        #region method

        private void CloseMethod()
        {
            // The region is named here, so this string must match the region the tip was navigated
            // into.
            _navManager.CloseMask("MaskHost");
        }
        #endregion

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
    }
}
