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
    /// 扣款后记一笔会员卡付款，付清即完成订单
    /// </summary>
    public class MemberMainViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly IMemberPay _memberPay;

        public MemberMainViewModel(IMemberPay memberPay)
        {
            _memberPay = memberPay;
            ConfirmCommand = new DelegateCommand(Confirm);
        }

        private QueryMemberModel _memberInfo;

        /// <summary>
        /// 订单会员
        /// </summary>
        public QueryMemberModel MemberInfo
        {
            get { return _memberInfo; }
            set { SetProperty(ref _memberInfo, value); }
        }

        private decimal _payAmount;

        /// <summary>
        /// 本次余额支付的金额
        /// </summary>
        public decimal PayAmount
        {
            get { return _payAmount; }
            set { SetProperty(ref _payAmount, value); }
        }

        /// <summary>
        /// 确认支付
        /// </summary>
        public DelegateCommand ConfirmCommand { get; }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            MemberInfo = OrderViewModel.Instance.CurMemberInfo;
            PayAmount = Math.Min(MemberInfo?.totalBalanceAmount ?? 0, OrderViewModel.Instance.CurrentEntireOrder.UnreceivedAmount);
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
            var (success, message) = await _memberPay.MemberPayAsync(OrderViewModel.Instance.CurrentEntireOrder, PayAmount);
            if (!success)
            {
                Toast.Show(message, MessageBoxImage.None);
            }
        }
    }
}
