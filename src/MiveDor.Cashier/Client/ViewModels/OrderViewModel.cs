/*
 * Keeps the single current checkout order for the client and applies every change made to it. All
 * pricing goes through one OrderPricer. Each change calls the pricer, saves the order once it has
 * payments, and then raises the order-changed notification. That notification updates bindings,
 * calls OnOrderDataChanged, and publishes the receivable amount when it has changed. While no
 * order is open, the current order is the shared EntireOrder.Empty, and a member logged in then
 * waits in _pendingMember until an order starts. Hung orders are loaded lazily and written back
 * whole on each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Events;
using Prism.Mvvm;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Device.CustomerShow;
using MiveDor.Cashier.Business.Context;
using MiveDor.Cashier.Client.Business.Order;
using MiveDor.Cashier.Client.Business.Print;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Service.Store;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 当前收银订单：购物车商品、会员、优惠、付款、挂单与取单。订单计价交给订单计价器
    /// </summary>
    public class OrderViewModel : BindableBase
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lazy with its default mode builds the one instance on first use, even if several threads
        /// ask at once. The constructor is private, so Instance is the only way to get it.
        /// </summary>
        private static readonly Lazy<OrderViewModel> _instance = new Lazy<OrderViewModel>(() => new OrderViewModel());

        public static OrderViewModel Instance => _instance.Value;

        /// <summary>
        /// The pricer holds the current order, and CurrentEntireOrder reads it from here. Giving
        /// the pricer a different order is how the current order changes.
        /// </summary>
        private readonly OrderPricer _orderPricer = new OrderPricer();
        private readonly HangOrderService _hangOrderService = new HangOrderService();
        private readonly ErrorOrderService _errorOrderService = new ErrorOrderService();
        private readonly StoreService _storeService = new StoreService();

        /// <summary>
        /// 当前收银员的挂单，首次使用时从本地读取
        /// </summary>
        private List<EntireOrder> _hangEntireOrders;

        /// <summary>
        /// 还没有商品时登录的会员，开单时带入订单
        /// </summary>
        private QueryMemberModel _pendingMember;

        /// <summary>
        /// 最近一次通知收款页的应收金额
        /// </summary>
        private decimal _publishedReceivableAmount;

        private OrderViewModel()
        {
        }

        /// <summary>
        /// 订单数据变化（商品、会员、优惠、付款）
        /// </summary>
        public event Action<EntireOrder> OnOrderDataChanged;

        /// <summary>
        /// 当前订单，没有开单时为空单
        /// </summary>
        public EntireOrder CurrentEntireOrder => _orderPricer.EntireOrder;

        /// <summary>
        /// 当前订单的会员
        /// </summary>
        public QueryMemberModel CurMemberInfo => IsEmptyOrder ? _pendingMember : CurrentEntireOrder.MemberInfo;

        /// <summary>
        /// 是否已登录会员
        /// </summary>
        public bool IsLoginInMember => CurMemberInfo != null;

        /// <summary>
        /// 当前是否为空单
        /// </summary>
        public bool IsEmptyOrder => ReferenceEquals(CurrentEntireOrder, EntireOrder.Empty);

        /// <summary>
        /// 当前订单是否已付清
        /// </summary>
        public bool IsFullyPaid => !IsEmptyOrder && CurrentEntireOrder.IsFullyPaid;

        /// <summary>
        /// 牌号，开单时写入订单
        /// </summary>
        public string QueueNumber { get; set; } = "";

        /// <summary>
        /// 整单优惠之前的应收金额
        /// </summary>
        public decimal PreWholePreferentialReceivableAmount => _orderPricer.GetPreWholePreferentialReceivableAmount();

        #region 计价配置

        /// <summary>
        /// 把促销、活动、会员等级、收款方式和收银设置交给计价器
        /// </summary>
        public void ConfigPricerData()
        {
            // Reads the shared POS data and the global sale config at call time and hands each
            // piece to the pricer; nothing here is read again until the next call.
            var data = Pos.Instance.Data;
            _orderPricer.SetPromotions(data.AllPromotionSchemes);
            _orderPricer.SetActivities(data.AllActivies);
            _orderPricer.SetMemberLevels(data.AllMemberLevels);
            _orderPricer.SetPaymentMethods(data.AllPaymentMethods);
            _orderPricer.SetOrderConfig(data.OrderConfig);
            _orderPricer.SetSaleConfig(GlobalObject.SaleConfig);
            _orderPricer.SetAllowSaleAccumulation(data.AllowSaleAccumulation);
        }

        #endregion

        #region 开单与商品

        /// <summary>
        /// 空单时新开一单，带入已登录的会员和牌号
        /// </summary>
        private void EnsureOrderStarted(SaleOrderType orderType = SaleOrderType.Sale)
        {
            // Only the empty order is replaced, so callers can call this before any change without
            // losing a started order.
            if (!IsEmptyOrder)
                return;

            // The new order takes the pending member and the current QueueNumber. This is how a
            // member or queue number set before the first item reaches the order.
            var entireOrder = OrderBuilder.BuildEntireOrder(_storeService.GetCurrentWarehouse(), Pos.Instance.LocalInfo,
                ShiftViewModel.PosShiftLog, _pendingMember, orderType, QueueNumber);
            _orderPricer.SetOrder(entireOrder);
            if (_pendingMember != null)
            {
                // The member also goes through the pricer's ApplyMember, the same call
                // ApplyOrderMember makes on a started order.
                _orderPricer.ApplyMember(_pendingMember);
            }

            _logger.Info($"开单：{entireOrder.ReadableIdentity}");
        }

        /// <summary>
        /// 以指定订单作为当前订单
        /// </summary>
        public void StartWith(EntireOrder entireOrder)
        {
            // Replaces the current order outright. The caller must deal with any order that was
            // current before, as CheckOutPosOrderItem does by hanging it.
            _orderPricer.SetOrder(entireOrder);
            // Keeping the order's member as pending means the member stays logged in if this order
            // later falls back to the empty order.
            _pendingMember = entireOrder.MemberInfo;
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 向当前订单添加商品
        /// </summary>
        public void AddOrderItem(PosProductModelDto posProduct, decimal weight, WeightStatus status,
            OrderItemAddSource addSource = OrderItemAddSource.Select, PackagedCode packagedCode = null)
        {
            // Adding an item to an empty checkout opens a sale order first.
            EnsureOrderStarted();
            _orderPricer.AddOrderItem(posProduct, addSource, weight, status, packagedCode);
            SaveOrder();
            RaiseOrderDataChanged();
            // The customer display shows the selected row's price with two decimals, e.g. 12.5 as
            // "12.50"; with no selected row it receives null.
            CustomerShowUtils.Instance.DisplayDataAsync(CustomerDisplayType.Price, SelectedOrderItem?.Price.ToString("0.00"));
        }

        /// <summary>
        /// 当前选中的商品行
        /// </summary>
        public PosOrderItem SelectedOrderItem
        {
            get
            {
                // Any index outside 0 to Count-1, such as -1, gives null.
                var index = CurrentEntireOrder.SelectedItemIndex;
                return index >= 0 && index < CurrentEntireOrder.OrderItems.Count ? CurrentEntireOrder.OrderItems[index] : null;
            }
        }

        /// <summary>
        /// 选中商品行
        /// </summary>
        public void SelectOrderItem(int index)
        {
            // Out-of-range indexes and the empty order are ignored, and no change event is raised.
            if (IsEmptyOrder || index < 0 || index >= CurrentEntireOrder.OrderItems.Count)
                return;

            CurrentEntireOrder.SelectedItemIndex = index;
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 删除商品行，删完最后一行时订单清空
        /// </summary>
        public void DeleteOrderItem(PosOrderItem orderItem, PosWorker accreditor)
        {
            if (IsEmptyOrder || orderItem == null)
                return;

            _orderPricer.DeleteOrderItem(orderItem, accreditor);
            // Deleting the last row cancels the order and resets to empty. _pendingMember is left
            // as it is, so the member stays logged in for the next order.
            if (CurrentEntireOrder.OrderItems.Count == 0)
            {
                _orderPricer.Cancel();
                ResetOrder(true);
                return;
            }

            SaveOrder();
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 修改商品行数量
        /// </summary>
        public void ChangeQuantity(PosOrderItem orderItem, decimal newQuantity, PosWorker accreditor)
        {
            if (IsEmptyOrder || orderItem == null)
                return;

            _orderPricer.ChangeQuantity(orderItem, newQuantity, accreditor);
            SaveOrder();
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 选中商品行的单品折扣
        /// </summary>
        /// <param name="discount">折扣百分比，如80为8折；计价器要的是折扣率（0.8）</param>
        public void ManualChangeItemDiscount(decimal discount, PosWorker accreditor)
        {
            var orderItem = SelectedOrderItem;
            // Both item-level edits act only on the selected row, which is checked here before the
            // pricer is called.
            Infrastructure.Validation.Assert.NotNull(orderItem, "请先选择商品");
            _orderPricer.ManualChangeItemDiscount(orderItem, discount / 100, accreditor);
            SaveOrder();
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 选中商品行的单品改价
        /// </summary>
        public void ManualChangeItemPrice(decimal newPrice, PosWorker accreditor)
        {
            var orderItem = SelectedOrderItem;
            Infrastructure.Validation.Assert.NotNull(orderItem, "请先选择商品");
            _orderPricer.ManualChangePrice(orderItem, newPrice, accreditor);
            SaveOrder();
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 校验订单商品库存，库存不足时提示并返回false
        /// </summary>
        public bool CheckOrderProductInventory(object parameter)
        {
            if (IsEmptyOrder)
                return true;

            // Only rows with a positive quantity are checked; rows with zero or a negative
            // quantity pass.
            foreach (var item in CurrentEntireOrder.OrderItems.Where(o => o.Quantity > 0))
            {
                // Specs missing from SaleOrderProductCount are not limited. A spec with stock 2
                // and a row quantity of 3 stops the check at the first such row.
                if (CurrentEntireOrder.SaleOrderProductCount.TryGetValue(item.SpecID, out var stock) && stock < item.Quantity)
                {
                    Toast.Show($"{item.Productname}库存不足，当前库存{stock}", System.Windows.MessageBoxImage.Warning);
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region 会员

        /// <summary>
        /// 订单登录会员
        /// </summary>
        public void ApplyOrderMember(QueryMemberModel member)
        {
            // Stored even when an order is open, so the member survives a dropped or emptied
            // order. CurMemberInfo reads this field only while the order is empty.
            _pendingMember = member;
            if (!IsEmptyOrder)
            {
                // An open order gets the member through the pricer and is saved if it already has
                // payments.
                _orderPricer.ApplyMember(member);
                SaveOrder();
            }

            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 订单退出会员
        /// </summary>
        public void CancelOrderMember()
        {
            _pendingMember = null;
            // The pricer is asked to cancel only when the open order actually has a member.
            if (!IsEmptyOrder && CurrentEntireOrder.MemberInfo != null)
            {
                _orderPricer.CancelMember();
                SaveOrder();
            }

            RaiseOrderDataChanged();
        }

        #endregion

        #region 整单优惠

        /// <summary>
        /// 记录一条整单优惠
        /// </summary>
        public void AddOrderDiscount(PreferentialType preferentialType, decimal discountAmount)
        {
            if (IsEmptyOrder)
                return;

            // An existing entry of the same type is removed first, so this method leaves at most
            // one entry per discount type.
            DeleteDisCount(preferentialType);
            // DiscountName is the enum member's name. This path records the entry without calling
            // SaveOrder.
            _orderPricer.AddOrderDiscountList(new PosOrderDiscount
            {
                OrderNo = CurrentEntireOrder.OrderNo,
                PreferentialType = preferentialType,
                DiscountName = preferentialType.ToString(),
                DiscountAmount = discountAmount
            });
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 某类整单优惠的金额
        /// </summary>
        public decimal GetDisCountAmount(PreferentialType preferentialType)
        {
            // Returns 0 when there is no entry of that type.
            return CurrentEntireOrder.OrderDiscount.Where(o => o.PreferentialType == preferentialType).Sum(o => o.DiscountAmount);
        }

        /// <summary>
        /// 多类整单优惠的金额
        /// </summary>
        public decimal GetDisCountAmount(List<PreferentialType> preferentialTypes)
        {
            return CurrentEntireOrder.OrderDiscount.Where(o => preferentialTypes.Contains(o.PreferentialType)).Sum(o => o.DiscountAmount);
        }

        /// <summary>
        /// 删除某类整单优惠
        /// </summary>
        public void DeleteDisCount(PreferentialType preferentialType)
        {
            // Listeners are notified only when an entry was actually removed.
            if (CurrentEntireOrder.OrderDiscount.RemoveAll(o => o.PreferentialType == preferentialType) > 0)
            {
                RaiseOrderDataChanged();
            }
        }

        /// <summary>
        /// 整单改价
        /// </summary>
        public void ManualChangeWholeAmount(decimal deductedAmount, decimal newTotal, PosWorker accreditor)
        {
            ExecuteWholePreferential("整单改价", deductedAmount, () => _orderPricer.ManualChangeWholeAmount(newTotal, accreditor));
        }

        /// <summary>
        /// 整单减免
        /// </summary>
        public void ManualChangeReduceAmount(decimal deductedAmount, decimal reduceAmount, PosWorker accreditor)
        {
            ExecuteWholePreferential("整单减免", deductedAmount, () => _orderPricer.ManualChangeReduceAmount(reduceAmount, accreditor));
        }

        /// <summary>
        /// 整单折扣
        /// </summary>
        public void ManualChangeWholeDiscount(decimal deductedAmount, int discountRate, PosWorker accreditor)
        {
            ExecuteWholePreferential("整单折扣", deductedAmount, () => _orderPricer.ManualChangeWholeDiscount(discountRate, accreditor));
        }

        /// <summary>
        /// 抹零（角）
        /// </summary>
        public void ManualChangeRoundJiao(decimal deductedAmount, decimal amount, PosWorker accreditor)
        {
            ExecuteWholePreferential("抹角", deductedAmount, () => _orderPricer.ManualChangeRoundJiao(amount, accreditor));
        }

        /// <summary>
        /// 抹零（分）
        /// </summary>
        public void ManualChangeRoundFen(decimal deductedAmount, decimal amount, PosWorker accreditor)
        {
            ExecuteWholePreferential("抹分", deductedAmount, () => _orderPricer.ManualChangeRoundFen(amount, accreditor));
        }

        /// <summary>
        /// 使用优惠券
        /// </summary>
        public void ManualUseCoupon(long couponId, decimal deductedAmount, decimal amount, PosWorker accreditor)
        {
            ExecuteWholePreferential($"优惠券[{couponId}]", deductedAmount, () => _orderPricer.ManualCoupon(amount, accreditor));
        }

        /// <summary>
        /// 使用积分抵扣
        /// </summary>
        public void ManualUsePoint(decimal deductedAmount, decimal amount, PosWorker accreditor)
        {
            ExecuteWholePreferential("积分抵扣", deductedAmount, () => _orderPricer.ManualChangeUsePoint(amount, accreditor));
        }

        /// <summary>
        /// deductedAmount is only written to the log; the real change is whatever the action asks
        /// the pricer to do. On the empty order both the log and the action are skipped.
        /// </summary>
        private void ExecuteWholePreferential(string name, decimal deductedAmount, Action action)
        {
            if (IsEmptyOrder)
                return;

            _logger.Info($"{CurrentEntireOrder.ReadableIdentity}执行{name}，扣减金额：{deductedAmount}");
            // The pricer change comes first, then the save, then the notification, so listeners
            // see the updated order.
            action();
            SaveOrder();
            RaiseOrderDataChanged();
        }

        #endregion

        #region 付款

        /// <summary>
        /// 添加付款
        /// </summary>
        public PaymentPaidResult AddPayment(PayDetail payDetail)
        {
            // No empty-order check here. Callers that may start from an empty checkout, such as
            // PreCreatePayInfo, call EnsureOrderStarted first.
            var result = _orderPricer.AddPayment(payDetail);
            SaveOrder();
            RaiseOrderDataChanged();
            return result;
        }

        /// <summary>
        /// 按流水ID删除付款
        /// </summary>
        public void DeletePaymentById(long orderPayId)
        {
            var orderPay = CurrentEntireOrder.OrderPays.Find(o => o.Id == orderPayId);
            _orderPricer.DeletePayment(orderPay);
            SaveOrder();
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 发起移动支付前，把待支付的付款记到当前订单
        /// </summary>
        public void PreCreatePayInfo(MiveDorPosPayMode payMode, PayContext payContext)
        {
            // Opens an order when none is current, so the pending payment always has an order to
            // attach to.
            EnsureOrderStarted();
            var orderInfo = CurrentEntireOrder.OrderInfo;
            // The terminal trace and time from the pay context are stamped on the order before the
            // payment is built.
            orderInfo.TerminalTrace = payContext.TerminalTrace;
            orderInfo.TerminalTime = payContext.TerminalTime;
            // A positive merged receivable wins. With MergeReceivableMoney 30 and ReceivableAmount
            // 50 the payment is for 30; with MergeReceivableMoney 0 it is for 50.
            var payAmount = payMode.MergeReceivableMoney > 0 ? payMode.MergeReceivableMoney : payContext.ReceivableAmount;
            var payDetail = OrderBuilder.BuildScanPayDetail(payMode, payContext.ReceivableAmount, payAmount, payContext);
            AddPayment(payDetail);
        }

        /// <summary>
        /// 发起校园卡支付前，把待支付的付款记到当前订单
        /// </summary>
        public void PreCreatePayInfoSchoolPay(PayContext payContext)
        {
            EnsureOrderStarted();
            var orderInfo = CurrentEntireOrder.OrderInfo;
            orderInfo.TerminalTrace = payContext.TerminalTrace;
            orderInfo.TerminalTime = payContext.TerminalTime;
            // Finds the school-card method by its sign among the POS payment methods; the assert
            // covers the case where it is absent.
            var payMode = Pos.Instance.GetPayMethods().Find(o => o.Pmsign == MiveDorPaymentSigns.SchoolPay);
            Infrastructure.Validation.Assert.NotNull(payMode, "校园卡支付方式未开启");
            AddPayment(OrderBuilder.BuildGeneralPayDetail(payMode, payContext.ReceivableAmount));
        }

        /// <summary>
        /// 保存支付渠道返回的交易号
        /// </summary>
        public void SaveOutTradeNo(ResponsePay responsePay)
        {
            if (IsEmptyOrder || responsePay == null)
                return;

            // The trade number is written to the order even when no unpaid mobile payment is
            // found.
            CurrentEntireOrder.OrderInfo.OutTradeNo = responsePay.out_trade_no;
            // The first mobile payment not yet marked paid is taken as the one in progress.
            var orderPay = CurrentEntireOrder.OrderPays.Find(o => PayHelper.IsMobilePay(o.PaymentMethod) && o.Status != (int)PayStatus.Paid);
            if (orderPay != null)
            {
                orderPay.OutTradeNo = responsePay.out_trade_no;
                orderPay.ChannelPayNo = responsePay.channel_trade_no;
                orderPay.ChannelOrderNo = responsePay.channel_order_no;
            }

            SaveOrder();
        }

        /// <summary>
        /// 移动支付成功：付款记为成功，订单记为已支付
        /// </summary>
        public void SetMobilePaySuccess(PosOrder posOrder, PosOrderPay orderPay, PayQueryResult payQueryResult)
        {
            // Works on the order and payment passed in; SaveOrder then saves the pricer's current
            // order.
            posOrder.Paymentstatus = TradeStatus.Paid;
            if (orderPay != null)
            {
                orderPay.Status = (int)PayStatus.Paid;
                // The paid amount is the one the channel query reports.
                orderPay.PaidAmount = payQueryResult.Amount;
                orderPay.ChannelPayNo = payQueryResult.ChannelTradeNo;
                orderPay.ChannelOrderNo = payQueryResult.ChannelOrderNo;
            }

            SaveOrder();
        }

        /// <summary>
        /// 移动支付结果未知时保存订单，收银员口头确认已付时订单记为待核销
        /// </summary>
        public void SaveOnMobilePayStatusUncertain(bool hasPaidOrally)
        {
            if (IsEmptyOrder)
                return;

            if (hasPaidOrally)
            {
                // An order the cashier says was paid is flagged for verification; otherwise it is
                // saved unchanged.
                CurrentEntireOrder.OrderInfo.VerificationStatus = OrderVerificationStatus.Pending;
            }

            SaveOrder();
        }

        /// <summary>
        /// 删除失败的移动支付
        /// </summary>
        public void DeleteFailedMobilePay(string merchantTradeNo, bool isFromVerification)
        {
            if (IsEmptyOrder)
                return;

            // Matches the first unpaid mobile payment. A null or empty trade number matches any
            // such payment; otherwise PayNo or TerminalTrace must equal it.
            var orderPay = CurrentEntireOrder.OrderPays.Find(o => PayHelper.IsMobilePay(o.PaymentMethod) && o.Status != (int)PayStatus.Paid
                && (string.IsNullOrEmpty(merchantTradeNo) || o.PayNo == merchantTradeNo || o.TerminalTrace == merchantTradeNo));
            if (orderPay == null)
            {
                // When nothing matches, this only logs; the order and its payments are left as
                // they are.
                _logger.Info($"{CurrentEntireOrder.ReadableIdentity}没有找到交易号{merchantTradeNo}的未完成移动支付，来自核销：{isFromVerification}");
                return;
            }

            _orderPricer.DeletePayment(orderPay);
            SaveOrder();
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 付款结果不明的订单记为异常订单，待核销
        /// </summary>
        public void AddErrorOrder(PosOrder order)
        {
            if (IsEmptyOrder)
                return;

            // Prefers the last payment not yet paid and falls back to the last payment of any
            // status. With no payments at all, the assert applies.
            var orderPay = CurrentEntireOrder.OrderPays.LastOrDefault(o => o.Status != (int)PayStatus.Paid) ?? CurrentEntireOrder.OrderPays.LastOrDefault();
            Infrastructure.Validation.Assert.NotNull(orderPay, "当前订单没有付款信息，无法记录异常订单");
            // The status is set on the order passed in before the save and before the error record
            // is built from it.
            order.VerificationStatus = OrderVerificationStatus.Pending;
            SaveOrder();

            var errorOrder = OrderBuilder.BuildErrorOrder(order, orderPay);
            // The error record is tied to the current shift.
            errorOrder.ShiftId = ShiftViewModel.PosShiftLog.ID;
            _errorOrderService.AddErrorOrder(errorOrder);
            _logger.Info($"{CurrentEntireOrder.ReadableIdentity}记为异常订单，待核销");

            // After the error record is written, checkout resets to the empty order with
            // isLifetimeEnd true.
            ResetOrder(true);
        }

        #endregion

        #region 快速收款

        /// <summary>
        /// 快速收款：生成只有一行快速收款商品的订单
        /// </summary>
        public void GenerateQuickOrder(decimal amount)
        {
            // Any order in progress is dropped rather than hung, so a quick order always starts
            // fresh.
            if (!IsEmptyOrder)
            {
                DropOrder();
            }

            EnsureOrderStarted();
            // The flag is set as soon as the new order exists, before its one item is added.
            CurrentEntireOrder.OrderInfo.IsQuickOrder = true;
            var quickProduct = new PosProductModelDto
            {
                name = "快速收款",
                showName = "快速收款",
                puName = "笔",
                weightWay = (int)WeightWay.Quantity,
                salePrice = amount
            };
            // Weight 0 with a stable status and the quantity weighing method; the single row's
            // price is the given amount.
            _orderPricer.AddOrderItem(quickProduct, OrderItemAddSource.QuickOrderAutoAdd, 0, WeightStatus.Stable, null, false);
            SaveOrder();
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 快速收款以现金类方式收全款并完成订单
        /// </summary>
        public void QuickOrderCashPay(decimal amount, string payCode)
        {
            // payCode is matched against each method's Pmsign; an unknown code stops at the
            // assert.
            var payMode = Pos.Instance.GetPayMethods().Find(o => o.Pmsign == payCode);
            Infrastructure.Validation.Assert.NotNull(payMode, $"收款方式[{payCode}]不存在");
            // A full payment: both amounts equal the given amount.
            AddPayment(OrderBuilder.BuildCashPayDetailFully(payMode, amount, amount));
            // Settles and resets the order; OnOrderSuccessComplete then clears the member, the
            // queue number and the shared discounts.
            FinishOrderSuccess(true);
            OnOrderSuccessComplete();
        }

        #endregion

        #region 订单完成

        /// <summary>
        /// 结算当前订单，打印小票并按设置打开钱箱，返回结算后的订单
        /// </summary>
        /// <param name="endCurrentProcess">结算后是否结束当前订单（清空为空单）</param>
        public EntireOrder FinishOrderSuccess(bool endCurrentProcess)
        {
            // Settle runs first, so the order that is logged, displayed and printed is the settled
            // one.
            _orderPricer.Settle();
            // Captured before any reset, because ResetOrder makes CurrentEntireOrder the empty
            // order. Printing and the return value use this reference.
            var finishedOrder = CurrentEntireOrder;
            _logger.Info($"{finishedOrder.ReadableIdentity}结算完成");
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<OrderSuccessEvent>().Publish();
            // Shows the change amount on the customer display, e.g. 3.5 as "3.50".
            CustomerShowUtils.Instance.DisplayDataAsync(CustomerDisplayType.Change, finishedOrder.ChangeAmount.ToString("0.00"));
            if (endCurrentProcess)
            {
                ResetOrder(true);
            }

            // Printing comes after the reset and uses the captured order.
            new OrderPrint().Print(finishedOrder);
            return finishedOrder;
        }

        /// <summary>
        /// 无单退货：当前订单改为退货单，应收金额以现金退给顾客并结算（退货单以负数保存），返回结算后的退货单
        /// </summary>
        public EntireOrder FinishNoOrderRefund()
        {
            // The type is set before the payment and the settlement, so both see a return order.
            CurrentEntireOrder.OrderInfo.OrderType = SaleOrderType.Return;
            var amount = CurrentEntireOrder.ReceivableAmount;
            AddPayment(OrderBuilder.BuildCashPayDetailFully(CacheDataProvider.GetPayMode("02", true), amount, amount)); //现金
            var refundOrder = FinishOrderSuccess(true);
            OnOrderSuccessComplete();
            return refundOrder;
        }

        /// <summary>
        /// 订单成功完成后：清空当前订单与会员，折扣共享清空
        /// </summary>
        public void OnOrderSuccessComplete()
        {
            // After FinishOrderSuccess(true) the order is already empty, so this reset runs only
            // when the caller kept a paid order open.
            if (!IsEmptyOrder && CurrentEntireOrder.OrderInfo.Paymentstatus == TradeStatus.Paid)
            {
                ResetOrder(true);
            }

            // Cleared whether or not a reset happened, so the next order starts with no member and
            // no queue number.
            _pendingMember = null;
            QueueNumber = "";
            DiscountSharing.Instance.GetDiscountList.Clear();
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 放弃当前订单
        /// </summary>
        public void DropOrder()
        {
            if (!IsEmptyOrder)
            {
                _logger.Info($"放弃订单：{CurrentEntireOrder.ReadableIdentity}");
                // Only a real order is cancelled in the pricer; the reset below runs either way.
                _orderPricer.Cancel();
            }

            // The pending member is kept, so the member stays logged in. DeleteAllOrderItems is
            // the variant that also clears it.
            ResetOrder(true);
        }

        /// <summary>
        /// 清空当前订单
        /// </summary>
        public void DeleteAllOrderItems()
        {
            DropOrder();
            _pendingMember = null;
            // A second notification, so CurMemberInfo reads null after the member is cleared.
            RaiseOrderDataChanged();
        }

        private void ResetOrder(bool isLifetimeEnd)
        {
            // isLifetimeEnd is false only when hanging, where the order continues as a hung order;
            // every other reset passes true.
            _orderPricer.ResetOrderEmpty(isLifetimeEnd);
            RaiseOrderDataChanged();
        }

        #endregion

        #region 挂单与取单

        /// <summary>
        /// Loaded once from the hang-order service. After that the in-memory list is the source,
        /// and each change writes the whole list back.
        /// </summary>
        private List<EntireOrder> HangEntireOrders => _hangEntireOrders ?? (_hangEntireOrders = _hangOrderService.GetCurrentUserHangOrders());

        /// <summary>
        /// 挂单列表
        /// </summary>
        public List<PosOrder> HangOrders => HangEntireOrders.Select(o => o.OrderInfo).ToList();

        /// <summary>
        /// 挂单数量
        /// </summary>
        public int HangOrderCount => HangEntireOrders.Count;

        /// <summary>
        /// 挂起当前订单
        /// </summary>
        public void HangOrder()
        {
            // Requires an open order with items and no successful payment.
            Infrastructure.Validation.Assert.True(!IsEmptyOrder && CurrentEntireOrder.OrderItems.Count > 0, "当前没有可挂起的订单");
            Infrastructure.Validation.Assert.True(!CurrentEntireOrder.SuccessfulOrderPays.Any(), "订单已有付款，不能挂单");
            // The current order object itself is added to the list; it is not copied here.
            HangEntireOrders.Add(CurrentEntireOrder);
            _hangOrderService.SaveHangOrders(HangEntireOrders);
            _logger.Info($"挂单：{CurrentEntireOrder.ReadableIdentity}");
            // The member leaves with the hung order, so the next order starts without one.
            _pendingMember = null;
            ResetOrder(false);
        }

        /// <summary>
        /// 按订单ID取挂单
        /// </summary>
        public EntireOrder EnsureHnagEntireOrder(long orderId)
        {
            // Matched on OrderID; the assert covers a missing hang order.
            var entireOrder = HangEntireOrders.Find(o => o.OrderID == orderId);
            Infrastructure.Validation.Assert.NotNull(entireOrder, $"挂单[{orderId}]不存在");
            return entireOrder;
        }

        /// <summary>
        /// 取单：挂单成为当前订单，当前有商品时先挂起当前订单
        /// </summary>
        public void CheckOutPosOrderItem(PosOrder order)
        {
            // Looked up before anything changes, so a missing hang order leaves the current order
            // untouched.
            var entireOrder = EnsureHnagEntireOrder(order.Id);
            // A current order with items is hung first so it is kept; an empty or itemless order
            // is simply replaced.
            if (!IsEmptyOrder && CurrentEntireOrder.OrderItems.Count > 0)
            {
                HangOrder();
            }

            // The taken order is removed from the list, and the list is saved, before it becomes
            // current.
            HangEntireOrders.Remove(entireOrder);
            _hangOrderService.SaveHangOrders(HangEntireOrders);
            _logger.Info($"取单：{entireOrder.ReadableIdentity}");
            // StartWith also takes the order's member as the pending member.
            StartWith(entireOrder);
            // Preferentials and totals are recalculated before the taken order is saved and shown.
            _orderPricer.RecalculateAllPreferentialsAndSummarize();
            SaveOrder();
            RaiseOrderDataChanged();
        }

        /// <summary>
        /// 删除一张挂单
        /// </summary>
        public void DeletePosOrderItem(PosOrder order)
        {
            // Removes every hang order with that Id; when none matches, the unchanged list is
            // still saved.
            HangEntireOrders.RemoveAll(o => o.OrderID == order.Id);
            _hangOrderService.SaveHangOrders(HangEntireOrders);
            _logger.Info($"删除挂单：{order.Orderno}");
        }

        /// <summary>
        /// 删除全部挂单
        /// </summary>
        public void DeleteAllPosOrders()
        {
            // Clears the list in memory and writes the empty list back.
            HangEntireOrders.Clear();
            _hangOrderService.SaveHangOrders(HangEntireOrders);
            _logger.Info("删除全部挂单");
        }

        #endregion

        #region 副屏

        /// <summary>
        /// 刷新副屏和客显显示的应收金额
        /// </summary>
        public void RefreshViceScreenInfo(string receivableAmount)
        {
            // The same string goes to both the second screen and the customer display.
            ViceScreenViewModel.Instance.RefreshReceivable(receivableAmount);
            CustomerShowUtils.Instance.DisplayDataAsync(CustomerDisplayType.Total, receivableAmount);
        }

        #endregion

        /// <summary>
        /// 保存当前订单到本地；保存订单要有支付流水，还没有付款时不保存
        /// </summary>
        private void SaveOrder()
        {
            if (CurrentEntireOrder.OrderPays.Any())
            {
                _orderPricer.Save();
            }
        }

        private void RaiseOrderDataChanged()
        {
            // Bindings update first, then OnOrderDataChanged subscribers run, then the receivable
            // is published.
            RaisePropertyChanged(nameof(CurrentEntireOrder));
            RaisePropertyChanged(nameof(CurMemberInfo));
            OnOrderDataChanged?.Invoke(CurrentEntireOrder);
            PublishPayAmount();
        }

        /// <summary>
        /// 应收金额变了（商品、改价、会员价、取单、清空）才通知收款页（PayHomeViewModel）的应收，0表示订单已清空；
        /// 收款页的抹零等整单优惠和付款不改应收，不再通知，收款页算好的应收不会被覆盖
        /// </summary>
        private void PublishPayAmount()
        {
            var receivableAmount = CurrentEntireOrder.ReceivableAmount;
            // The last published value starts at 0, so an empty order at startup publishes
            // nothing. Adding items that bring the receivable to 60 publishes 60. A payment that
            // leaves it at 60 publishes nothing. Clearing the order to 0 publishes 0.
            if (receivableAmount == _publishedReceivableAmount)
                return;

            _publishedReceivableAmount = receivableAmount;
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<UpdatePayAmountEvent>().Publish(receivableAmount);
        }
    }
}
