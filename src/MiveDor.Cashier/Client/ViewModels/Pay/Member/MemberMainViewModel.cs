using System;
using System.Windows;
using Prism.Commands;
using Prism.Regions;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Member
{
    /// <summary>
    /// 会员余额支付：订单会员的储值余额付待收金额，余额不够时付到余额为止（其余另付），
    /// 扣款后记一笔会员卡付款，付清即完成订单；会员和金额用储值卡消费的 memberInfo、BuyAmount
    /// </summary>
    public class MemberMainViewModel : StoreCardPayViewModel, INavigationAware
    {
        private readonly IMemberPay _memberPay;

        public MemberMainViewModel(IMemberPay memberPay)
        {
            _memberPay = memberPay;
            ConfirmCommand = new DelegateCommand(Confirm);
        }

        /// <summary>
        /// 确认支付
        /// </summary>
        public DelegateCommand ConfirmCommand { get; }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            memberInfo = OrderViewModel.Instance.CurMemberInfo;
            BuyAmount = Math.Min(memberInfo?.totalBalanceAmount ?? 0, OrderViewModel.Instance.CurrentEntireOrder.UnreceivedAmount);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// The card is debited on the back end before the pay is added; a refusal is shown as the
        /// member pay reports it.
        /// </summary>
        private async void Confirm()
        {
            var (success, message) = await _memberPay.MemberPayAsync(OrderViewModel.Instance.CurrentEntireOrder, BuyAmount);
            if (!success)
            {
                Toast.Show(message, MessageBoxImage.None);
            }
        }
    }
}
