/*
 * Splits the amount due across several pay modes, checks that the parts add up, then either sends
 * the scan part to the scan screen or runs the merged pay and finishes the order. Each visit
 * rebuilds the offered modes from the POS methods flagged for reception and clears earlier parts.
 * Chosen parts are clones of offered modes, and every add, remove or clear re-raises
 * UnallocatedMoney, which is computed on read from SelectedPays. For the fresh edition, ticks on
 * its own pay screen arrive as events that are subscribed while this view is shown and
 * unsubscribed when it is left.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Mapster;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay.Item;
using MiveDor.Cashier.Model.Pay;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Merge
{
    /// <summary>
    /// 组合支付：把应收金额分到几种收款方式上。含扫码支付时先去扫码，扫码成功后再收其余部分；
    /// 不含时直接收各部分并完成订单。生鲜版的组合支付（FW_MergePayView）在左侧勾选收款方式，勾选经事件传来
    /// </summary>
    public class MergePayViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly NavManager _navManager;
        private readonly PayHomeViewModel _payHomeViewModel;
        private readonly MorePayViewModel _morePayViewModel;
        private readonly IExecuteMergePay _executeMergePay;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Read from the navigation parameters and may be null; it is copied onto every offered and
        /// chosen mode.
        /// </summary>
        private QueryMemberModel _memberInfo;
        /// <summary>
        /// True when the parameters carry "FWPayAmount"; it decides the event subscriptions and
        /// whether the scan screen needs a pay popup opened first.
        /// </summary>
        private bool _isFreshWeight;

        public MergePayViewModel(NavManager navManager, PayHomeViewModel payHomeViewModel, MorePayViewModel morePayViewModel, IExecuteMergePay executeMergePay, IEventAggregator eventAggregator)
        {
            _navManager = navManager;
            _payHomeViewModel = payHomeViewModel;
            _morePayViewModel = morePayViewModel;
            _executeMergePay = executeMergePay;
            _eventAggregator = eventAggregator;
            AddPayCommand = new DelegateCommand<MiveDorPosPayMode>(AddPay);
            RemovePayCommand = new DelegateCommand<MiveDorPosPayMode>(RemovePay);
            ConfirmCommand = new DelegateCommand(Confirm);
        }

        /// <summary>
        /// 可参与组合的收款方式
        /// </summary>
        public ObservableCollection<MiveDorPosPayMode> PayModes { get; } = new ObservableCollection<MiveDorPosPayMode>();

        /// <summary>
        /// 已分配金额的收款方式
        /// </summary>
        public ObservableCollection<MiveDorPosPayMode> SelectedPays { get; } = new ObservableCollection<MiveDorPosPayMode>();

        private decimal _receivableMoney;

        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal ReceivableMoney
        {
            get { return _receivableMoney; }
            set { SetProperty(ref _receivableMoney, value); }
        }

        /// <summary>
        /// 尚未分配的金额
        /// </summary>
        public decimal UnallocatedMoney => ReceivableMoney - SelectedPays.Sum(o => o.MergeReceivableMoney);

        public DelegateCommand<MiveDorPosPayMode> AddPayCommand { get; }

        public DelegateCommand<MiveDorPosPayMode> RemovePayCommand { get; }

        public DelegateCommand ConfirmCommand { get; }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _memberInfo = navigationContext.Parameters.GetValue<QueryMemberModel>("MemberInfo");
            // The amount due comes from the pay home view model, not from the navigation
            // parameters.
            ReceivableMoney = _payHomeViewModel.ReceivableMoney;
            SelectedPays.Clear();
            PayModes.Clear();
            foreach (var payMode in Pos.Instance.GetPayMethods().Where(o => o.Pmreception))
            {
                // Adapt builds a new object, so setting MemberInfo below leaves the POS list's own
                // entries unchanged.
                var mode = payMode.Adapt<MiveDorPosPayMode>();
                // Member balance takes part only when a member is logged in.
                if (mode.MiveDorPayType == MiveDorPaymentMethod.Member && _memberInfo == null)
                    continue;

                mode.MemberInfo = _memberInfo;
                PayModes.Add(mode);
            }

            // Needed because neither the cleared SelectedPays nor the ReceivableMoney setter
            // notifies the computed UnallocatedMoney.
            RaisePropertyChanged(nameof(UnallocatedMoney));

            // The fresh edition opens this view with its amount and ticks the pay modes on its own
            // pay screen.
            _isFreshWeight = navigationContext.Parameters.ContainsKey("FWPayAmount");
            if (_isFreshWeight)
            {
                // Unsubscribing before subscribing keeps a single handler per event when the view
                // is navigated to again without being left.
                _eventAggregator.GetEvent<FWMergePayOperationEvent>().Unsubscribe(OnFreshWeightPayOperation);
                _eventAggregator.GetEvent<FWMergePayOperationEvent>().Subscribe(OnFreshWeightPayOperation);
                _eventAggregator.GetEvent<FWMergePayClearEvent>().Unsubscribe(OnFreshWeightPayClear);
                _eventAggregator.GetEvent<FWMergePayClearEvent>().Subscribe(OnFreshWeightPayClear);
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Removing the handlers on leave stops ticks from the fresh pay screen from reaching a
            // view that is no longer shown.
            _eventAggregator.GetEvent<FWMergePayOperationEvent>().Unsubscribe(OnFreshWeightPayOperation);
            _eventAggregator.GetEvent<FWMergePayClearEvent>().Unsubscribe(OnFreshWeightPayClear);
        }

        /// <summary>
        /// 生鲜版勾选（加入）或取消勾选（移出）一种收款方式
        /// </summary>
        private void OnFreshWeightPayOperation((Model.Enums.OperationType OpType, PaymentOption Option) operation)
        {
            // A missing option or a parameter that is not a pay mode yields null: AddPay then
            // ignores it, and the removal finds nothing to remove.
            var payMode = operation.Option?.CommandParameter as MiveDorPosPayMode;
            if (operation.OpType == Model.Enums.OperationType.Checked)
            {
                AddPay(payMode);
                return;
            }

            // Parts are matched by Pmsign because they are clones, not the objects the event
            // carries.
            RemovePay(SelectedPays.FirstOrDefault(o => o.Pmsign == payMode?.Pmsign));
        }

        private void OnFreshWeightPayClear()
        {
            SelectedPays.Clear();
            RaisePropertyChanged(nameof(UnallocatedMoney));
        }

        /// <summary>
        /// 加一种收款方式，金额默认为尚未分配的金额
        /// </summary>
        private void AddPay(MiveDorPosPayMode payMode)
        {
            // One part per pay mode: a second tick of the same Pmsign is ignored.
            if (payMode == null || SelectedPays.Any(o => o.Pmsign == payMode.Pmsign))
                return;

            // Cloning gives this part its own amount and member info without changing the offered
            // mode.
            var selected = (MiveDorPosPayMode)payMode.Clone();
            selected.MemberInfo = _memberInfo;
            // With 100 due and one part of 60, the new part gets 40; if the parts already exceed
            // the amount due, it starts at 0.
            selected.MergeReceivableMoney = UnallocatedMoney > 0 ? UnallocatedMoney : 0;
            SelectedPays.Add(selected);
            RaisePropertyChanged(nameof(UnallocatedMoney));
        }

        private void RemovePay(MiveDorPosPayMode payMode)
        {
            SelectedPays.Remove(payMode);
            RaisePropertyChanged(nameof(UnallocatedMoney));
        }

        /// <summary>
        /// 确认组合：各部分合计要等于应收金额
        /// </summary>
        private void Confirm()
        {
            // A split needs at least two parts.
            if (SelectedPays.Count < 2)
            {
                Toast.Show("组合支付至少选择两种收款方式");
                return;
            }

            // With 100 due, 60 plus 40 passes; 60 plus 50 leaves -10 unallocated, and any part of
            // 0 or less is refused.
            if (SelectedPays.Any(o => o.MergeReceivableMoney <= 0) || UnallocatedMoney != 0)
            {
                Toast.Show("各收款方式的金额合计要等于应收金额");
                return;
            }

            var context = new MergePayContext
            {
                MiveDorPosPayModes = SelectedPays.ToList(),
                MemberInfo = _memberInfo,
                TotalReceivableMoney = ReceivableMoney,
                PayItems = new ObservableCollection<PayResultItem>(SelectedPays.Select(o => new PayResultItem { Title = o.Pmname, Amount = o.MergeReceivableMoney }))
            };

            // Only the first scan part goes to the scan screen; any other parts are listed in the
            // merge context.
            var scanPay = SelectedPays.FirstOrDefault(o => o.MiveDorPayType == MiveDorPaymentMethod.Scan);
            if (scanPay != null)
            {
                // The scan part is collected first; the pending screen collects the rest once the
                // scan has succeeded.
                var payContext = new PayContext { ReceivableAmount = scanPay.MergeReceivableMoney, Remark = _payHomeViewModel.Remark };
                // The parameter-less pay popup is opened in the mask host first, so the scan
                // screen has a pay-main region to open in.
                if (_isFreshWeight)
                {
                    // The fresh edition's pay screen is no pay popup: the scan screen gets one.
                    _navManager.RequestNavigate<PayMainView>(NavNames.MaskHost, null, false);
                }

                // Both contexts travel together so the scan screen can collect its own part and
                // then hand the whole split on.
                var parameters = new NavigationParameters
                {
                    { "ScanPayContext", payContext },
                    { "MergePayContext", context }
                };
                _navManager.RequestNavigate<ScanMainView>(NavNames.PayMain, parameters, false);
                return;
            }

            // With no scan part, every part is collected here, and the callback lets the pay
            // screen finish the order as a merged pay.
            _executeMergePay.ExecuteMergePayAsync(context, MiveDorPaymentMethod.None,
                () => _morePayViewModel.FinishOrderIfFullyPaid(MiveDorPaymentMethod.Merge, true));
        }
    }
}
