/*
 * View model for the scan-payment success page: its Money property carries a display amount, and
 * its confirm command closes the mask in the "MaskHost" region. The navigation hooks take no
 * action, and the instance accepts every navigation request.
 */
using Prism.Commands;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Core.Event;
using System;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Scan
{
    public class PaySuccessViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly NavManager _navManager;
        public PaySuccessViewModel(NavManager navManager) : base(null)
        {
            _navManager = navManager;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets navigation reuse this instance instead of creating a new view
            // model each time.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        private string money;
        public string Money
        {
            get { return money; }
            set
            {
                // The ordinal comparison skips identical strings before SetProperty, so setting
                // the same amount raises no change notification.
                if (string.Equals(money, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref money, value, nameof(Money));
            }
        }

        private DelegateCommand confirmCmd;
        /// <summary>
        /// 微信/支付宝支付成功页面的确定按钮
        /// </summary>
        public ICommand ConfirmCmd
        {
            get { return confirmCmd ?? (confirmCmd = new DelegateCommand(PerformConfirmCmd)); }
        }
        [Obsolete("产品优化：这里应该有个自动确认的，支付成功后不可能一直卡在成功页面")]
        private void PerformConfirmCmd()
        {
            // Only the mask host is closed here; no payment state is touched, so this command
            // leaves the completed payment as it is.
            _navManager.CloseMask("MaskHost");
        }
    }
}
