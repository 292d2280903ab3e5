/*
 * Keeps the current cashier's shift in the static PosShiftLog property, which all instances share
 * and other code reads through ShareData.ShiftGetter. EnsureShift must run after login to fetch or
 * create that shift; InitShift calls it when no shift is loaded or a reload is asked for, then
 * builds the payment and product summaries from the shift's orders. ChangeShiftExecute asks for
 * confirmation and runs ChangeShift, which closes the shift through ShiftService, raises
 * OnShifted, prints the shift ticket and waits on the order uploader. Only after all of that
 * succeeds does it exit the POS.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.Events;
using MiveDor.Cashier.Service.Shift;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 交班：当前收银员的班次与班次内的收款汇总
    /// </summary>
    public class ShiftViewModel : MiveDorViewModelBase
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Static because the static EnsureShift method uses it.
        /// </summary>
        private static readonly ShiftService _shiftService = new ShiftService();

        private readonly SaleOrderService _saleOrderService = new SaleOrderService();

        public ShiftViewModel()
        {
            ChangeShiftCmd = new DelegateCommand(ChangeShiftExecute);
        }

        /// <summary>
        /// 交班
        /// </summary>
        public DelegateCommand ChangeShiftCmd { get; }

        /// <summary>
        /// 当前班次，登录后确定
        /// </summary>
        public static PosShiftLog PosShiftLog { get; private set; }

        private ObservableCollection<ShiftItem> _shiftItems = new ObservableCollection<ShiftItem>();

        /// <summary>
        /// 班次内的收款汇总
        /// </summary>
        public ObservableCollection<ShiftItem> ShiftItems
        {
            get { return _shiftItems; }
            set { SetProperty(ref _shiftItems, value); }
        }

        private ObservableCollection<ShiftProductItem> _shiftProductItems = new ObservableCollection<ShiftProductItem>();

        /// <summary>
        /// 班次内的商品销售（商品盘点）
        /// </summary>
        public ObservableCollection<ShiftProductItem> ShiftProductItems
        {
            get { return _shiftProductItems; }
            set { SetProperty(ref _shiftProductItems, value); }
        }

        private decimal _totalAmount;

        /// <summary>
        /// 班次内收款合计
        /// </summary>
        public decimal TotalAmount
        {
            get { return _totalAmount; }
            set { SetProperty(ref _totalAmount, value); }
        }

        /// <summary>
        /// 当前班次
        /// </summary>
        public PosShiftLog CurrentShift => PosShiftLog;

        /// <summary>
        /// 登录后取当前收银员未交班的班次，没有则新建
        /// </summary>
        public static void EnsureShift(LoginResultModel loginInfo)
        {
            // The service returns the cashier's open shift or a newly added one; the out flag is
            // used only for the log line.
            PosShiftLog = _shiftService.GetOrAddShift(loginInfo, Pos.Instance.EnsureCurrentWorker(), Pos.Instance.LocalInfo, out var isNewShift);
            // The lambda reads the property on each call, so it follows later reassignments
            // instead of fixing the current shift.
            ShareData.ShiftGetter = () => PosShiftLog;
            _logger.Info($"当前班次：{PosShiftLog.No}，新班次：{isNewShift}");
        }

        /// <summary>
        /// 加载当前班次及其收款汇总、商品销售
        /// </summary>
        /// <param name="reloadShift">是否重新从本地读取当前班次</param>
        public void InitShift(bool reloadShift)
        {
            // The shift is reloaded when asked, or when none has been loaded yet in this process.
            if (reloadShift || PosShiftLog == null)
            {
                EnsureShift(Pos.Instance.LoginResultInfo);
            }

            var orders = _saleOrderService.GetOrdersByShiftId(PosShiftLog.ID);
            var items = _shiftService.BuildShiftItems(orders);
            ShiftItems = new ObservableCollection<ShiftItem>(items);
            ShiftProductItems = new ObservableCollection<ShiftProductItem>(_shiftService.BuildShiftProductItems(orders));
            // Payments with negative PayDirection are subtracted; for example, cash 100 in and a
            // refund of 30 give a total of 70.
            TotalAmount = items.Sum(o => o.PayDirection < 0 ? -o.Amount : o.Amount);
            // CurrentShift is computed from the static property, so its change has to be raised by
            // hand.
            RaisePropertyChanged(nameof(CurrentShift));
        }

        /// <summary>
        /// 确认后交班，交班后退出登录，下次登录时开新班次
        /// </summary>
        private void ChangeShiftExecute()
        {
            // Only an explicit Yes continues; Cancel or a closed dialog leaves the shift
            // untouched.
            if (XMessageBox.ShowMiveDorYesCancel("确定交班？交班后将退出登录。", "交班") != true)
                return;

            try
            {
                ChangeShift();
            }
            catch (Exception ex)
            {
                // On failure the error is handled and the method returns without exiting, so the
                // cashier stays logged in.
                ExceptionHandler.Handle(ex, "交班失败");
                return;
            }

            Pos.Instance.Exit();
        }

        /// <summary>
        /// 交班：汇总并关闭当前班次，打印交班小票（按小票类型设置），等待交班记录上传
        /// </summary>
        public void ChangeShift()
        {
            // The shift is copied to a local first, so the close, the event and the ticket all
            // refer to the same log object.
            var shift = PosShiftLog;
            // The service returns the shift's orders, which the ticket uses for its order counts.
            var orders = _shiftService.ChangeShift(shift);
            Singleton<OrderEventMonitor>.Instance.OnShifted(shift);

            // A print failure is only logged; the shift stays closed either way.
            var printResult = PrintManager.Instance.DoPrint(BuildShiftTicket(shift, orders), false);
            if (!printResult.Item1)
            {
                _logger.Info($"交班小票未打印：{printResult.Item2}");
            }

            // Wakes the uploader and waits on it before returning, so the exit in
            // ChangeShiftExecute comes after that upload pass.
            SaleOrderUploader.Instance.WakeUpAndWaitOneDone();
        }

        /// <summary>
        /// 交班小票：班次信息、交易笔数、按支付方式的收退款、会员业务收款、商品销售、备用金
        /// </summary>
        private ShiftTicket BuildShiftTicket(PosShiftLog shift, List<PosOrder> orders)
        {
            var printGoods = new UserService().IsPrintShiftGoods();
            // Return orders are counted as refunds. For example, 12 orders with 2 returns print 12
            // in total, 10 successful and 2 failed.
            var refundCount = orders.Count(o => o.OrderType == SaleOrderType.Return);
            // Refund rows get a suffix, and their amount is multiplied by the direction, so
            // direction -1 with amount 30 prints "-30.00".
            var payRows = _shiftService.GetShiftItemsByShiftId(shift.ID)
                .Select(o => Tuple.Create(o.PayDirection < 0 ? o.PaymentMethodName + "(退款)" : o.PaymentMethodName, o.Quantity.ToString(), (o.PayDirection * o.Amount).ToString("0.00")))
                .ToList();
            var productRows = _shiftService.GetShiftProductItems(shift.ID)
                .Select(o => Tuple.Create(o.ProductName, o.Quantity.ToString("0.###"), o.Amount.ToString("0.00")))
                .ToList();

            // The user setting read above decides whether the product section is printed.
            var ticket = new ShiftTicket { PrintProductOrderShift = printGoods };
            // Each entry is keyed by the TicketKeyType name; values are plain strings or lists of
            // tuples.
            ticket.values = new List<VariableValueTemplate>
            {
                ShiftTicketValue(TicketKeyType.ShortName, Pos.Instance.LoginResultInfo.storeName),
                ShiftTicketValue(TicketKeyType.UserCode, shift.Posno),
                ShiftTicketValue(TicketKeyType.UserName, shift.Workername),
                ShiftTicketValue(TicketKeyType.ShiftDate, shift.Shifttime),
                ShiftTicketValue(TicketKeyType.FirstShiftTime, shift.Firstdealtime),
                ShiftTicketValue(TicketKeyType.LastShiftTime, shift.Enddealtime),
                ShiftTicketValue(TicketKeyType.OrderCount, orders.Count.ToString()),
                ShiftTicketValue(TicketKeyType.SuccOrderCount, (orders.Count - refundCount).ToString()),
                ShiftTicketValue(TicketKeyType.FailOrderCount, refundCount.ToString()),
                ShiftTicketValue(TicketKeyType.OrderList, payRows),
                ShiftTicketValue(TicketKeyType.QuickOrderList, BuildMemberBusinessRows(shift.ID)),
                ShiftTicketValue(TicketKeyType.ProductOrderList, productRows),
                ShiftTicketValue(TicketKeyType.CashJOList, new List<Tuple<string, string>> { Tuple.Create("备用金", shift.Imprest.ToString("0.00")) })
            };
            return ticket;
        }

        /// <summary>
        /// 班次内会员业务的收款（笔数、金额），没有的业务不列出
        /// </summary>
        private static List<Tuple<string, string, string>> BuildMemberBusinessRows(long shiftId)
        {
            // Five services each return this shift's flows or summary items for one kind of member
            // business.
            var recharges = new MemberRechargeService().GetRecharge_FlowsByShiftId2(shiftId);
            var onceCards = new LimitedCardService().GetOnceCardDal_FlowsByShiftId(shiftId);
            var couponPackages = new CouponPackageService().GetCouponPackageDal_FlowsByShiftId(shiftId);
            var exchanges = new MemberPointService().GetExchangeShiftItemsByShiftId(shiftId);
            var plusMembers = new PlusMemberService().GetBuyPlusMemberShiftItemsByShiftId(shiftId);
            // For recharge, once-card and coupon-package rows, the count is the number of flows.
            // For exchange and PLUS rows, the text Quantity and Amount fields are parsed and
            // summed, and int.Parse or decimal.Parse throws on text that is not a number.
            var rows = new List<Tuple<string, int, decimal>>
            {
                Tuple.Create("会员充值", recharges.Count, recharges.Sum(o => o.receiableAmount)),
                Tuple.Create("购买次卡", onceCards.Count, onceCards.Sum(o => o.amount)),
                Tuple.Create("购买券包", couponPackages.Count, couponPackages.Sum(o => o.amount)),
                Tuple.Create("积分兑换", exchanges.Sum(o => int.Parse(o.Quantity)), exchanges.Sum(o => decimal.Parse(o.Amount))),
                Tuple.Create("购买PLUS会员", plusMembers.Sum(o => int.Parse(o.Quantity)), plusMembers.Sum(o => decimal.Parse(o.Amount)))
            };
            // Rows with a zero count are dropped; for example, a shift with no recharges prints no
            // recharge line.
            return rows.Where(o => o.Item2 > 0)
                .Select(o => Tuple.Create(o.Item1, o.Item2.ToString(), o.Item3.ToString("0.00")))
                .ToList();
        }

        private static VariableValueTemplate ShiftTicketValue(TicketKeyType key, object value)
        {
            // Every shift ticket value uses the Normal data type.
            return new VariableValueTemplate { Key = key.ToString(), DataType = Common.Enums.DataType.Normal, Value = value };
        }
    }
}
