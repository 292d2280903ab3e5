using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Service.SaleOrder;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Cash
{
    /// <summary>
    /// 现金收款（现金二次确认）：输入顾客给的现金，显示找零，确认后记一笔现金付款，付清即完成订单。
    /// 给的现金少于待收金额时不收，提示收款方式构建时的原因
    /// </summary>
    public class CashMainViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly IContainerProvider _containerProvider;

        public CashMainViewModel(IContainerProvider containerProvider)
        {
            _containerProvider = containerProvider;
            ConfirmCommand = new DelegateCommand(Confirm);
        }

        private decimal _receivableMoney;

        /// <summary>
        /// 待收金额
        /// </summary>
        public decimal ReceivableMoney
        {
            get { return _receivableMoney; }
            set
            {
                if (SetProperty(ref _receivableMoney, value))
                {
                    RaisePropertyChanged(nameof(ChangeAmount));
                }
            }
        }

        private decimal _tenderedAmount;

        /// <summary>
        /// 顾客给的现金
        /// </summary>
        public decimal TenderedAmount
        {
            get { return _tenderedAmount; }
            set
            {
                if (SetProperty(ref _tenderedAmount, value))
                {
                    RaisePropertyChanged(nameof(ChangeAmount));
                }
            }
        }

        /// <summary>
        /// 找零
        /// </summary>
        public decimal ChangeAmount => TenderedAmount > ReceivableMoney ? TenderedAmount - ReceivableMoney : 0;

        /// <summary>
        /// 确认收款
        /// </summary>
        public DelegateCommand ConfirmCommand { get; }

        /// <summary>
        /// Each visit starts from the order's amount still due, offered as the cash handed over.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            ReceivableMoney = OrderViewModel.Instance.CurrentEntireOrder.UnreceivedAmount;
            TenderedAmount = ReceivableMoney;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// The builder refuses cash below the amount due with its own message; the cash pay keeps
        /// the amount due and the rest as change.
        /// </summary>
        private void Confirm()
        {
            var posPayMode = Pos.Instance.GetPayMethods().Find(o => o.Pmsign == "02"); //现金
            Infrastructure.Validation.Assert.NotNull(posPayMode, "收款方式[02]不存在");
            PayDetail payDetail = OrderBuilder.BuildCashPayDetailFully(posPayMode, TenderedAmount, OrderViewModel.Instance.CurrentEntireOrder.UnreceivedAmount);
            OrderViewModel.Instance.AddPayment(payDetail);
            FinishOrderIfFullyPaid();
        }

        /// <summary>
        /// The pay screen finishes the order once it is fully paid, as for every other pay.
        /// </summary>
        private void FinishOrderIfFullyPaid()
        {
            _containerProvider.Resolve<MorePayViewModel>().FinishOrderIfFullyPaid(MiveDorPaymentMethod.现金收款, false);
        }
    }
}
