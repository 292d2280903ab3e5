/*
 * View model for the notice that checkout is back online. It has the same two commands as the
 * offline notice: show OfflineDescView in "MaskHost", or close the "OfflineNotice" mask. Each
 * navigation to it reads the "NoDesc" parameter and sets ShowDesc to the opposite value. ShowDesc
 * tells the view whether to offer the description.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels.Offline.Message
{
    /// <summary>
    /// Notice shown when checkout went back online; it offers the offline-mode description (not
    /// when opened with "NoDesc", as after the cashier left offline mode) and a close.
    /// </summary>
    public class AutoOnlineViewModel : BindableBase, INavigationAware
    {
        private NavManager _navManager;

        public AutoOnlineViewModel(NavManager navManager)
        {
            _navManager = navManager;

            this.CloseCommand = new DelegateCommand(CloseMethod);
            this.OfflineDescCommand = new DelegateCommand(OfflineDescMethod);
        }

        #region bind

        private bool _ShowDesc;

        /// <summary>
        /// 是否显示离线模式说明
        /// </summary>
        public bool ShowDesc
        {
            get => _ShowDesc;
            set => SetProperty(ref _ShowDesc, value);
        }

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
            _navManager.RequestNavigate<OfflineDescView>("MaskHost");
        }

        private void CloseMethod()
        {
            _navManager.CloseMask("OfflineNotice");
        }
        #endregion

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets the region reuse the existing instance. OnNavigatedTo then runs
            // on each navigation, so ShowDesc is recomputed every time the notice is shown.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Prism's GetValue gives false when "NoDesc" is absent, so the description is offered
            // unless the caller passes NoDesc = true.
            this.ShowDesc = !navigationContext.Parameters.GetValue<bool>("NoDesc");
        }
    }
}
