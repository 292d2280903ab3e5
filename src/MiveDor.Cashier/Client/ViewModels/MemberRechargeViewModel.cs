/*
 * Runs member top-ups from the recharge dialog. OnInitialized picks the member, InitData loads
 * this shift's recharge records, and a top-up by scanned payment code or by cash first stores a
 * not-paid recharge record through CreateRecharge. When money is received, OnRechargePaid passes a
 * success result to PostPayManager.Handle. HandleRechargeSuccess marks the record paid, updates
 * the member's balance and points, notifies the member detail view and reloads the record list.
 * Shift, POS and user data come from ShiftViewModel, Pos and ShareData.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Prism.Commands;
using MiveDor.Cashier.Business.Pay.BusinessHandlers;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.ScanModel;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.MiveDorPay;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 会员充值：当前会员、充值金额与收款（扫顾客付款码或现金）、本班次该会员的充值记录、充值成功后的处理
    /// </summary>
    public class MemberRechargeViewModel : MiveDorViewModelBase
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly MemberRechargeService _rechargeService = new MemberRechargeService();

        private MemberInfoViewModel _memberInfoViewModel;

        private QueryMemberModel _member;

        /// <summary>
        /// 充值的会员
        /// </summary>
        public QueryMemberModel Member
        {
            get { return _member; }
            set { SetProperty(ref _member, value); }
        }

        private bool _showCashDetailInfo;

        /// <summary>
        /// 是否显示收款明细
        /// </summary>
        public bool ShowCashDetailInfo
        {
            get { return _showCashDetailInfo; }
            set { SetProperty(ref _showCashDetailInfo, value); }
        }

        private ObservableCollection<pos_member_recharge_flow> _rechargeFlows = new ObservableCollection<pos_member_recharge_flow>();

        /// <summary>
        /// 本班次该会员的充值记录
        /// </summary>
        public ObservableCollection<pos_member_recharge_flow> RechargeFlows
        {
            get { return _rechargeFlows; }
            set { SetProperty(ref _rechargeFlows, value); }
        }

        private pos_member_recharge_flow _selectedRechargeFlow;

        /// <summary>
        /// 选中的充值记录
        /// </summary>
        public pos_member_recharge_flow SelectedRechargeFlow
        {
            get { return _selectedRechargeFlow; }
            set { SetProperty(ref _selectedRechargeFlow, value); }
        }

        private decimal _rechargeAmount;

        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal RechargeAmount
        {
            get { return _rechargeAmount; }
            set { SetProperty(ref _rechargeAmount, value); }
        }

        private string _payCode;

        /// <summary>
        /// 付款码（顾客出示）
        /// </summary>
        public string PayCode
        {
            get { return _payCode; }
            set { SetProperty(ref _payCode, value); }
        }

        private DelegateCommand<string> _scanRechargeCommand;

        /// <summary>
        /// 扫顾客付款码收款充值
        /// </summary>
        public DelegateCommand<string> ScanRechargeCommand => _scanRechargeCommand ?? (_scanRechargeCommand = new DelegateCommand<string>(ScanRecharge));

        private DelegateCommand _cashRechargeCommand;

        /// <summary>
        /// 现金收款充值
        /// </summary>
        public DelegateCommand CashRechargeCommand => _cashRechargeCommand ?? (_cashRechargeCommand = new DelegateCommand(CashRecharge));

        private DelegateCommand _subTitleBarCloseCommand;

        /// <summary>
        /// 标题栏关闭，由弹框设置
        /// </summary>
        public DelegateCommand SubTitleBarCloseCommand
        {
            get { return _subTitleBarCloseCommand; }
            set { SetProperty(ref _subTitleBarCloseCommand, value); }
        }

        /// <summary>
        /// 打开充值：传入会员信息时以它为准，传入null时沿用当前订单的会员
        /// </summary>
        public void OnInitialized(MemberInfoViewModel memberInfoViewModel)
        {
            if (memberInfoViewModel != null)
            {
                // A null argument keeps the previously stored member view, so reopening the dialog
                // without one still uses it.
                _memberInfoViewModel = memberInfoViewModel;
            }

            // Falls back to the current order's member when no member view is held or that view
            // has no member.
            Member = _memberInfoViewModel?.MemberInfo ?? OrderViewModel.Instance.CurMemberInfo;
        }

        /// <summary>
        /// 弹框加载时读取数据
        /// </summary>
        public override void InitData()
        {
            ShowCashDetailInfo = true;
            GetMemberRechargeList();
        }

        /// <summary>
        /// 读取本班次该会员的充值记录
        /// </summary>
        public void GetMemberRechargeList()
        {
            // Without a member or an open shift, the list is emptied instead of queried.
            if (Member == null || ShiftViewModel.PosShiftLog == null)
            {
                RechargeFlows = new ObservableCollection<pos_member_recharge_flow>();
                return;
            }

            var flows = _rechargeService.GetRechargeFlows(ShiftViewModel.PosShiftLog.ID, Member.id);
            // Newest records are listed first.
            RechargeFlows = new ObservableCollection<pos_member_recharge_flow>(flows.OrderByDescending(o => o.rechargeDate));
        }

        /// <summary>
        /// 清除选中的充值记录
        /// </summary>
        public void ResetRechargeRuleSelection(object parameter)
        {
            SelectedRechargeFlow = null;
        }

        /// <summary>
        /// 顾客出示付款码：新建充值单，以扫码支付收款，收款成功后记为成功
        /// </summary>
        private async void ScanRecharge(string code)
        {
            // The input is cleared straight away, so the next scan starts from an empty box even
            // if this one fails.
            PayCode = "";
            var payCodeModel = new PayCodeValidator().ValidatePayCode(code);
            if (!payCodeModel.IsOk)
            {
                ShowToast("付款码识别失败");
                return;
            }

            // The recharge record is stored as not paid before payment starts. A null return means
            // a check failed and its toast was already shown.
            var recharge = CreateRecharge(MiveDorPaymentMethod.Scan.GetMeta().Code);
            if (recharge == null)
            {
                return;
            }

            var paymentService = GlobalContainer.Resolve<PaymentService>();
            // The channel trade number from the payment response is passed on together with the
            // record.
            paymentService.SuccessEvent += response => OnRechargePaid(recharge, response.channel_trade_no);
            paymentService.PayFailEvent += response => ShowToast(response?.ReturnMsg ?? "支付失败");
            paymentService.TimeOutEvent += () => ShowToast("支付超时");
            // terminal_trace and terminal_time are taken from the stored record, which ties the
            // payment request to it.
            await paymentService.ProcessPaymentAsync(new SancPayParameters
            {
                total_fee = MoneyHelper.YuanToFen(recharge.rechargeAmount).ToString(),
                auth_no = payCodeModel.PayCode,
                url = ApplicationConfig.Pay,
                order_body = "会员充值",
                operator_id = Global.UserInfo.userId,
                terminal_trace = recharge.TerminalTrace,
                terminal_time = recharge.TerminalTime
            }, CancellationToken.None);
        }

        /// <summary>
        /// 现金收款：新建充值单并记为成功
        /// </summary>
        private void CashRecharge()
        {
            var recharge = CreateRecharge(MiveDorPaymentMethod.Cash.GetMeta().Code);
            if (recharge != null)
            {
                // Cash needs no channel, so an empty channel trade number is passed and the record
                // goes straight to success handling.
                OnRechargePaid(recharge, "");
            }
        }

        /// <summary>
        /// 新建一笔待收款的充值单：当前会员、充值金额、收款方式（门店的收款方式）
        /// </summary>
        public pos_member_recharge_flow CreateRecharge(string paySign)
        {
            // Checks run in order, member first and then amount, so when both fail only the
            // missing member is reported.
            if (Member == null)
            {
                ShowToast("请先登录会员");
                return null;
            }

            if (RechargeAmount <= 0)
            {
                ShowToast("请输入充值金额");
                return null;
            }

            // The payment method is looked up by sign among the POS's methods, and Assert.NotNull
            // is given a message naming the sign for the case where none matches.
            var payMode = Pos.Instance.GetPayMethods().Find(o => o.Pmsign == paySign);
            Assert.NotNull(payMode, $"收款方式[{paySign}]不存在");
            var now = DateTime.Now;
            // The recharge number also seeds OrderPayNo below, so the merchant trade number is
            // derived from it.
            var rechargeNo = OrderNoService.GenerateOrderNo(TradeOrderType.Recharge);
            // Balances are projected from the member as currently loaded: with a balance of 100
            // and an amount of 50, beforeAmount is 100 and totalBalanceAmount is 150. tradeStatus
            // starts as NotPaid and UploadStatus as Pending.
            var recharge = new pos_member_recharge_flow
            {
                id = IdWorker.Instance.nextId(),
                rechargeNo = rechargeNo,
                rechargeDate = now.ToDateTimeString(),
                memberId = Member.id,
                memberNo = Member.memberNo,
                memberName = Member.mname,
                memberMobile = Member.mobile,
                memberCardNo = Member.cardNo,
                rechargeAmount = RechargeAmount,
                receiableAmount = RechargeAmount,
                beforeAmount = Member.balanceAmount,
                totalBalanceAmount = Member.balanceAmount + RechargeAmount,
                totalPoint = Member.point,
                payMethodId = payMode.ID,
                payMethodSign = payMode.Pmsign,
                payMethodName = payMode.Pmname,
                PaymentTypeCode = PayHelper.ConvertPaymentMethodToUsualPayType(PayHelper.MapPaymentSignToPaymentType(payMode.Pmsign)),
                posNo = ShareData.posNo,
                storeId = ShareData.StoreId,
                tenantId = ShareData.TenantId,
                shiftId = ShiftViewModel.PosShiftLog.ID,
                workerId = ShareData.UserId.ToString(),
                workerName = ShareData.UserName,
                tradeStatus = ((int)TradeStatus.NotPaid).ToString(),
                createDate = now.ToDateTimeString(),
                createUser = ShareData.UserName,
                OrderPayNo = OrderPaymentHelper.GenerateTradeNo(rechargeNo),
                TerminalTrace = OrderNoUtil.GetTerminalTrace(),
                TerminalTime = now.FormatyyyyMMddHHmmss(),
                UploadStatus = TaskHandleStatus.Pending,
                OrderType = RechargeOrderType.Recharge
            };
            // Stored before any money moves, so a record exists for the payment that follows.
            _rechargeService.AddRecharge(recharge);
            _logger.Info($"会员[{recharge.memberNo}]充值单{recharge.rechargeNo}已创建，金额：{recharge.rechargeAmount}，收款方式：{recharge.payMethodName}");
            return recharge;
        }

        /// <summary>
        /// 充值单收款成功：交给支付后的业务处理（会员储值的处理器）记为成功
        /// </summary>
        public void OnRechargePaid(pos_member_recharge_flow recharge, string channelTradeNo)
        {
            // Both Id and OrderId carry the record id, and the payment type is mapped back from
            // the stored method sign.
            var verification = new PayMentStateModel
            {
                Id = recharge.id,
                OrderId = recharge.id,
                OrderNo = recharge.rechargeNo,
                BusinessType = TradeOrderType.Recharge,
                PaymentMethod = PayHelper.MapPaymentSignToPaymentType(recharge.payMethodSign),
                Amount = recharge.rechargeAmount,
                OrderCreateTime = recharge.createDate
            };
            // The result is built here with Success status, and the merchant trade number is the
            // record's OrderPayNo.
            PostPayManager.Handle(verification, new PayQueryResult
            {
                MerchantTradeNo = recharge.OrderPayNo,
                ChannelTradeNo = channelTradeNo,
                TradeStatus = ChannelTradeStatus.Success,
                Amount = recharge.rechargeAmount
            });
            // Cleared after handling, so the next top-up needs a new amount.
            RechargeAmount = 0;
        }

        /// <summary>
        /// 充值支付成功：充值单记为成功，会员余额与积分更新并通知
        /// </summary>
        public void HandleRechargeSuccess(RechargeModel recharge, string channelTradeNo, bool isFromVerification)
        {
            // The record is marked paid, using the id from the recharge model, before the member
            // is updated.
            _rechargeService.SetRechargePaySuccess(recharge.id, channelTradeNo);
            _logger.Info($"会员[{recharge.memberNo}]充值成功，充值单：{recharge.orderNo}，金额：{recharge.amount}，赠送：{recharge.giveAmount}，来自核销：{isFromVerification}");

            // Only the member on screen is updated; a success for another member only refreshes
            // the list.
            if (Member != null && Member.id == recharge.memberId)
            {
                Member.balanceAmount = recharge.PostBalance;
                // Total balance is the new balance plus the member's gift amount, for example 150
                // plus 20 gives 170.
                Member.totalBalanceAmount = recharge.PostBalance + Member.giftAmount;
                Member.point = recharge.PostPoint;
                // Raised by hand because the member's fields changed, not the Member reference.
                RaisePropertyChanged(nameof(Member));
                // Passes the same member object to the member view, whose subscribers are then
                // notified.
                _memberInfoViewModel?.NotifyMemberAssetsChanged(Member);
            }

            GetMemberRechargeList();
            // A success that comes from verification is handled without a toast.
            if (!isFromVerification)
            {
                ShowToast($"充值成功，充值金额：{recharge.amount}");
            }
        }
    }
}
