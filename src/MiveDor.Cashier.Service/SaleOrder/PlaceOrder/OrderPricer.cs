/*
 * Prices one point-of-sale order held in memory. Items are added one at a time, with scale
 * barcodes parsed into quantity, packing price and amount. Promotions and member prices are then
 * re-run, followed by manual, single-item and whole-order preferentials, and finally payments are
 * recorded before the order is saved, settled or cancelled through the order manipulator.
 * Reference data (promotions, activities, member levels, payment methods and configs) comes in
 * through setters and is read on every recalculation. Most item changes end in
 * RecalculateAllPreferentialsAndSummarize, which rebuilds EntireOrder.OrderItems from a copy.
 * Whole-order preferentials snapshot the order once and restore from that snapshot on each repeat,
 * so they can be cancelled. Event monitor singletons are told of each change.
 */
using NLog;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Device.Weight;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.Sync;
using MiveDor.Cashier.Infrastructure.Monitoring;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member.Pay;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Model.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Service.Peripheral.BarcodeScales;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 订单计价器。
    /// </summary>
    public class OrderPricer
    {
        /// <summary>
        /// Shared by all instances; trace-level output is built only after checking IsTraceEnabled,
        /// because some messages serialize whole lists.
        /// </summary>
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Does the member, PLUS and activity price comparisons used by the member preferential
        /// methods below.
        /// </summary>
        private readonly MemberLowerPriceDecider _memberLowerPriceDecider = new MemberLowerPriceDecider();
        /// <summary>
        /// Persistence target for Save, Settle and Cancel; it is skipped in practice mode.
        /// </summary>
        private readonly IOrderManipulator _orderManipulator = new OrderManipulator();
        /// <summary>
        /// Holds the promotions and activities given to SetPromotions and SetActivities; every
        /// recalculation reads them from here.
        /// </summary>
        private readonly PreferentialSchemeSet _promotionSchemeSet = new PreferentialSchemeSet();
        /// <summary>
        /// Used only to obtain the final sale price of a product scanned with an amount barcode.
        /// </summary>
        private readonly BarcodeScaleService _balanceScaleService = new BarcodeScaleService();


        /// <summary>
        /// These defaults, and the setters below, replace null with an empty list or a new config
        /// object, so later code can read them without null checks.
        /// </summary>
        private List<PosMemberLevel> _allMemberLevels = new List<PosMemberLevel>();
        private List<PosPayMode> _allPaymentMethods = new List<PosPayMode>();
        private PlaceOrderConfig _orderConfig = new PlaceOrderConfig();
        private SaleConfig _saleConfig = new SaleConfig();
        /// <summary>
        /// When false, StripPreferentialsAndMergeItems treats every automatable row as unmergeable,
        /// so repeated scans of the same product stay as separate rows.
        /// </summary>
        private bool _allowSaleAccumulation = true;

        /// <summary>
        /// 当前订单主体。
        /// </summary>
        public EntireOrder EntireOrder { get; private set; } = EntireOrder.Empty;

        /// <summary>
        /// Copy of the order taken before the first whole-order preferential. Null means no whole
        /// preferential is active. ResetOrderEmpty and CancelWholePreferential clear it.
        /// </summary>
        private EntireOrder _entireOrderBeforeWholePreferential;

        /// <summary>
        /// 当前订单编号，当作订单整单标识，也当作本地订单数据主键
        /// <para>
        /// 
        /// 车道下唯一，新建订单时生成，一般用于订单生命周期内做订单离线缓存数据的唯一标志。
        /// </para>
        /// </summary>
        public string CurrentLifetimeOrderNo { get; set; }

        /// <summary>
        /// 设置订单
        /// </summary>
        /// <param name="entireOrder"></param>
        public void SetOrder(EntireOrder entireOrder)
        {
            // Null is rejected. The whole-preferential snapshot is left as it is, so a new order
            // set here can still be restored over by a later whole preferential.
            EntireOrder = entireOrder ?? throw new ArgumentNullException(nameof(entireOrder));
        }

        /// <summary>
        /// 设置为空单
        /// </summary>
        /// <param name="isLifetimeEnd"></param>
        public void ResetOrderEmpty(bool isLifetimeEnd)
        {
            // Empty is the sentinel that RequireInit checks for, so adding items fails until
            // SetOrder is called again.
            EntireOrder = EntireOrder.Empty;
            // Dropped so a whole preferential on the next order does not restore this order's
            // snapshot.
            _entireOrderBeforeWholePreferential = null;
            if (isLifetimeEnd)
            {
                _logger.Info("当前订单生命周期结束，清除订单号：" + CurrentLifetimeOrderNo);
                // The order number survives a reset unless the lifetime has ended, so an emptied
                // order keeps its offline cache key.
                ClearLifetimeOrderNo();
            }
        }

        /// <summary>
        /// 清空已存储的订单编号
        /// </summary>
        public void ClearLifetimeOrderNo()
        {
            // An empty string stands for "no current order number".
            CurrentLifetimeOrderNo = "";
        }

        /// <summary>
        /// 当前已下载的所有促销方案。
        /// </summary>
        public void SetPromotions(List<PromotionScheme> promotions)
        {
            // A null input becomes an empty list, so the promotion loop in recalculation simply
            // applies nothing.
            _promotionSchemeSet.Promotions = promotions ?? new List<PromotionScheme>();
        }


        /// <summary>
        /// 当前已下载的所有活动。
        /// </summary>
        public void SetActivities(List<Activity> activities)
        {
            // Activities feed the new-customer and charge-lift splits done for members during
            // recalculation.
            _promotionSchemeSet.Activities = activities ?? new List<Activity>();
        }

        /// <summary>
        /// 设置当前下载的所有会员级别配置。
        /// </summary>
        public void SetMemberLevels(List<PosMemberLevel> memberLevels)
        {
            // Recalculation looks levels up by ID; if the member's level is not found here, the
            // level-price comparison step is skipped.
            _allMemberLevels = memberLevels ?? new List<PosMemberLevel>();
        }

        /// <summary>
        /// 设置当前门店可用的所有支付方式。
        /// </summary>
        public void SetPaymentMethods(List<PosPayMode> allPaymentMethods)
        {
            // Passed to every PayingContext built by GetPayingContext.
            _allPaymentMethods = allPaymentMethods ?? new List<PosPayMode>();
        }

        /// <summary>
        /// 设置订单配置项。
        /// </summary>
        /// <param name="orderConfig"></param>
        public void SetOrderConfig(PlaceOrderConfig orderConfig)
        {
            // Supplies the fraction-trim mode and type, and whether item discounts are allowed
            // after a promotion.
            _orderConfig = orderConfig ?? new PlaceOrderConfig();
        }

        /// <summary>
        /// 设置门店全局配置
        /// </summary>
        /// <param name="saleConfig"></param>
        public void SetSaleConfig(SaleConfig saleConfig)
        {
            // Only IsPracticeModel is read from this copy; the weight unit conversion in
            // AddOrderItem reads GlobalObject.SaleConfig instead.
            _saleConfig = saleConfig ?? new SaleConfig();
        }

        /// <summary>
        /// 允许商品数量累加。
        /// </summary>
        public void SetAllowSaleAccumulation(bool saleAccumulation = true)
        {
            // Read during merging, not when adding, so a change takes effect at the next
            // recalculation.
            _allowSaleAccumulation = saleAccumulation;
        }

        /// <summary>
        /// <para>向当前订单条目集合添加一条。若已存在则按规则进行追加，不存在则新增一行。</para>
        /// </summary>
        /// <param name="posProduct">单品商品</param>
        /// <param name="addSource">来源</param>
        /// <param name="weight">称重重量</param>
        /// <param name="status">称重状态</param>
        /// <param name="applyPreferential">是否应用优惠</param>
        /// <param name="saleAccumulation">销售配置</param>
        /// <param name="isPlusGiveQty">是否PLUS赠送</param>
        /// <param name="packagedCode">预包装码</param>
        /// <param name="isSecondConfirm">是否二次确认定价商品</param>
        public void AddOrderItem(
            PosProductModelDto posProduct,
            OrderItemAddSource addSource,
            decimal weight = 0,
            WeightStatus status = WeightStatus.Stable,
            PackagedCode packagedCode = null,
            bool applyPreferential = true,
            bool saleAccumulation = true,
            bool isPlusGiveQty = false, 
            bool isSecondConfirm = false)

        {
            // Throws through Assert before anything is logged or touched.
            Assert.NotNull(posProduct, "商品不能为空");

            // The product's numeric weightWay is cast to the enum; only LooseWeighingProduct and
            // Combine change how quantity is taken below.
            WeightWay weightWay = (WeightWay)posProduct.weightWay;
            // Product type 2 with slave type "11" is forced to loose weighing, so its quantity
            // comes from the weight argument.
            if (posProduct.ptype == 2 && posProduct.slaveProductType == "11")
            {
                weightWay = WeightWay.LooseWeighingProduct;//强制设置为称重商品
                _logger.Info("当前商品为组合称重，强制设置为称重商品");
            }
            // Packaged code details are added to the log line only when a code is present.
            string packagedCodeMsg = packagedCode != null ? "，包装码信息：" + packagedCode.ToJson() : "";
            _logger.Info($"准备添加{ProductHelper.GetProductLogTag(posProduct)}，计价方式：{weightWay.GetDescription()}，添加来源：{addSource.GetDescription()}，重量：{weight}，称秤状态：{status.GetDescription()}，是否需要计算优惠：{applyPreferential.ToYesNo()}{packagedCodeMsg}");

            // Checked after the attempt is logged, so a call made before SetOrder still leaves a
            // trace.
            RequireInit();
            // The packing fields stay at None, "" and 0 unless a packaged code fills them in;
            // BuildNewOrderItem copies them onto the row as they are.
            decimal quantity;
            var packingCodeType = BarCodeType.None;
            var packingCode = "";
            decimal packingPrice = 0;
            decimal packingQuantity = 0;
            decimal packingAmount = 0;
            decimal parWeightUnitPrice;
            decimal finalPrice;
            // Only loose-weighing products go through the stability check and the unit conversion
            // further down.
            var isWeightCategory = weightWay == WeightWay.LooseWeighingProduct; //称重品
            var ispricedbyJin = false;
            var srcPosProduct = posProduct;
            // A unit name of "斤" marks jin pricing on the product object itself. srcPosProduct is
            // the same instance until the quantity/mixed-code branch clones it.
            if (srcPosProduct.puName == "斤")
            {
                ispricedbyJin = true;
                srcPosProduct.IsJinPrice = true;
            }
            else
            {
                ispricedbyJin = false;
                srcPosProduct.IsJinPrice = false;
            }

            PosOrderItem normalOrderItem;
            // Packaged barcodes carry their own amount, weight or price, so the scale weight
            // argument is not used on this path.
            if (packagedCode != null) //预包装码
            {
                packingCodeType = packagedCode.CodeType;
                packingCode = packagedCode.PackingCode;
                switch (packagedCode.CodeType)
                {
                    // Amount code: quantity is worked back from the amount. Example: amount 12.00
                    // and final price 6 per jin gives a unit price of 12, a computed weight of
                    // RoundQuantity(12/12) = 1, and a quantity of 2 in jin. A final price of 0
                    // gives a quantity of 1.
                    case BarCodeType.Loose: //金额码
                        packingAmount = PriceHelper.RoundAmount(packagedCode.Amount);
                        // Rounding happens before the check, so an amount that rounds to zero is
                        // also rejected.
                        Assert.True(packingAmount > 0, "包装码中的" + "金额为0，不允许销售。请检查包装码是否正确");

                        var srcSalePrice =  posProduct.salePrice;

                        // The final sale price from the barcode scale service also becomes the
                        // row's PackingPrice; the product's own salePrice is logged for comparison
                        // only.
                        finalPrice = _balanceScaleService.GetFinalSalePrice(posProduct);//称重码之前赋值价格
                        packingPrice = finalPrice;
                       
                        parWeightUnitPrice = ispricedbyJin ? finalPrice * 2 : finalPrice;
                        decimal computedWeight = parWeightUnitPrice > 0 ? PriceHelper.RoundQuantity(packingAmount / parWeightUnitPrice) : 1;
                        decimal preQty=  ispricedbyJin ? computedWeight * 2 : computedWeight;

                        quantity = preQty;

                        packingQuantity = preQty;
                        if (_logger.IsTraceEnabled)
                        {
                            _logger.Trace($"当前是13位金额码预包装商品，获取到的最终售价为：{finalPrice}，原价：{srcSalePrice}，反算得到重量：{quantity}，是否使用市斤单位：{ispricedbyJin.ToYesNo()}");
                        }
                        break;

                    // Weight code: quantity is taken from the code as is, and the packing price
                    // and amount stay 0.
                    case BarCodeType.Weight: //重量码
                        quantity = packagedCode.Quantity;
                        Assert.True(quantity > 0, "包装码中的" + "重量为0，不允许销售。请检查包装码是否正确");
                        break;

                    // Quantity and mixed codes carry price, quantity and amount. Quantity and
                    // price are converted by PriceHelper for jin or kilo units, and both quantity
                    // and amount must be positive.
                    case BarCodeType.Quantity: //数量码
                    case BarCodeType.PriceAndWeight: //混合码
                        parWeightUnitPrice = packagedCode.Price;

                        var parQuantity = packagedCode.Quantity;
                        packingAmount = packagedCode.Amount;
                        Assert.True(parQuantity > 0, "包装码中的" + "重量为0，不允许销售。请检查包装码是否正确");
                        Assert.True(packingAmount > 0, "包装码中的" + "金额为0，不允许销售。请检查包装码是否正确");
                        packingQuantity = PriceHelper.ComputeKiloOrHalfWeight(weightWay, parQuantity,ispricedbyJin);//包装码数量取吗
                        quantity = packingQuantity;

                        packingPrice = PriceHelper.ComputeKiloOrHalfPrice(weightWay, parWeightUnitPrice, ispricedbyJin);//
                        // The row is built from a clone whose salePrice is copied back from the
                        // product, so the code's price never overrides the product's sale price.
                        srcPosProduct = posProduct.AdaptClone();
                        srcPosProduct.salePrice = posProduct.salePrice;//覆盖掉可能被更改的price
                        break;
                    default:
                        // Any other code type stops the add before a row is created.
                        throw new ServiceException("预包装码类型错误");
                }
            }
            else
            {
                // A second-confirm add skips the stability check. A zero weight passes this check
                // but fails the positive-quantity check below.
                if (!isSecondConfirm && isWeightCategory)//如果不是二次确认
                {
                    if (weight > 0 && status != WeightStatus.Stable)
                        //称重品有重量时，判断重量稳定性。改为传进来的
                    {
                        throw new ServiceException("重量未稳定，请等稳定后再操作");
                    }
                }


                // Weighing, PLUS-give and combine items take the weight argument as their
                // quantity; anything else counts as 1 per scan.
                quantity = (isWeightCategory || isPlusGiveQty || (weightWay == WeightWay.Combine)) ? weight : 1;
            }

            // Applies to every path, e.g. a loose-weighing item added with weight 0, or a weight
            // code whose quantity was already checked.
            if (quantity <= 0)
            {
                throw new ServiceException("商品数量/数量必须大于0！");
            }

            if (isWeightCategory)
            {
                // Only weighing items are converted, using the global weigh unit type and the
                // product's unit name to scale the weight to kilograms.
                quantity *= WeightUnitConvert.GetRatio(GlobalObject.SaleConfig.WeighUnitType, srcPosProduct.puName);//重量转到公斤
            }

            // The row is built before the gram adjustment below, so grams affect only the scale
            // accumulation, not the row's quantity.
            normalOrderItem = BuildNewOrderItem(srcPosProduct, addSource, quantity, packingCodeType, packingCode,
                    packingPrice, packingQuantity, packingAmount);

            // Each call appends a new row; merging with existing rows of the same product happens
            // only in a later recalculation.
            EntireOrder.OrderItems.Add(normalOrderItem);
            // For a gram unit the accumulated scale weight is reduced by 1000, e.g. 500 becomes
            // 0.5. Accumulation counts as weighed only for unpackaged weighing items.
            if (srcPosProduct.puName == "g")
            {
                quantity = quantity / 1000;
            }

            //累计秤计重
            Singleton<ScaleManager>.Instance.AccumulatedWeightIncrease(quantity,
                packagedCode == null && isWeightCategory, ispricedbyJin || (ShareData.ProductShowInfo?.kilogramConversion ?? false));
            // Fired before pricing, so listeners see the row as it was built.
            Singleton<OrderEventMonitor>.Instance.OnItemOrdered(normalOrderItem);

            // Full recalculation may merge this row into an earlier one and change its price; with
            // applyPreferential false, only the totals are summed again.
            if (applyPreferential)
            {
                RecalculateAllPreferentialsAndSummarize(false);
            }
            else
            {
                SummarizeOrderData();
            }

            // Because recalculation can merge and reorder rows, the selection is found again by
            // spec ID rather than by the row just added.
            SelectLastSameBySpecId(posProduct.specId);
        }

        /// <summary>
        /// Picks the last row with this spec ID. If none exists, it picks the last row, which is -1
        /// on an empty order.
        /// </summary>
        private void SelectLastSameBySpecId(long specId)
        {
            PosOrderItem lastOrDefault = EntireOrder.OrderItems.LastOrDefault(o => o.SpecID == specId);
            EntireOrder.SelectedItemIndex = lastOrDefault != null
                ? EntireOrder.OrderItems.IndexOf(lastOrDefault)
                : EntireOrder.OrderItems.Count - 1;
        }

        /// <summary>
        /// <para>
        /// 自动修正当前选中的行索引的有效性，若超出，将修正到最后一条。</para>
        /// <para>Tip：此方法将不会重算优惠和触发相关事件。</para>
        /// </summary>
        /// <returns></returns>
        public bool EnsureSelectedItemIndexValid()
        {
            // Example: 3 rows and index 5 become 2. An index of -1, meaning nothing selected, is
            // accepted. The method returns false only when it had to correct the index.
            if (EntireOrder.SelectedItemIndex > EntireOrder.OrderItems.Count - 1)
            {
                EntireOrder.SelectedItemIndex = EntireOrder.OrderItems.Count - 1;
                return false;
            }

            if (EntireOrder.SelectedItemIndex < -1)
            {
                EntireOrder.SelectedItemIndex = -1;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 构建一个新的订单条目。
        /// </summary>
        private PosOrderItem BuildNewOrderItem(PosProductModelDto posProduct, OrderItemAddSource addSource,
            decimal quantity, BarCodeType packingCodeType, string packingCode,
            decimal packingPrice, decimal packingQuantity, decimal packingAmount)
        {
            // OrderBuilder fills the row from the order header, the product and the add source;
            // the packing and unit fields are then set over it.
            var newOrderItem = OrderBuilder.BuildOrderItem(EntireOrder.OrderInfo, posProduct, addSource);
            newOrderItem.PackingCodeType = packingCodeType;
            newOrderItem.PackingCode = packingCode;
            newOrderItem.PackingPrice = packingPrice;
            newOrderItem.PackingQuantity = packingQuantity;
            newOrderItem.PackingAmount = packingAmount;
            newOrderItem.IsJinPrice = posProduct.IsJinPrice;
            newOrderItem.UnitName = posProduct.puName;
            // Quantity goes last through the helper, after the packing and unit fields have been
            // set.
            OrderItemHelper.ChangeOrderItemQuantity(newOrderItem, quantity);
            return newOrderItem;
        }

        /// <summary>
        /// 自动拦截所有已有优惠，执行优惠的重新计算。
        /// </summary>
        /// <param name="forceClearAllMemberPrefereantial">是否容许在重新计算前，强制清理掉所有会员价和PLUS会员价优惠。</param>
        public void RecalculateAllPreferentialsAndSummarize(bool forceClearAllMemberPrefereantial = false)
        {
            // The stopwatch exists only at trace level; every later use is null-conditional.
            PeriodStopwatch periodStopwatch = null;
            if (_logger.IsTraceEnabled)
            {
                periodStopwatch = new PeriodStopwatch("优惠重算");
                periodStopwatch.Start();
            }

            // Cleared on each pass; the member comparison may set it again.
            EntireOrder.IsExceedLimit = false;

            // 先从当前订单集合，复制出一个集合，方便操作。根据商品是否称重、是否变价，只有称重但不变价品才自动化
            var srcOrderItems = OrderItemHelper.DuplicateOrderItems(EntireOrder.OrderItems);
            // All work below runs on this copy, and EntireOrder.OrderItems is replaced only at the
            // end, so an exception part-way leaves the current rows in place.
            periodStopwatch?.AddPeriodAndSetNextStart("DuplicateOrderItems");

            // 从待处理的当前订单条目集合中，筛选出无法参与自动化优惠的，例如无码销售金额类促销、手动改价、手动改折
            var ignoredOrderItems = FindNoneAutoPreferentialOrderItems(srcOrderItems, forceClearAllMemberPrefereantial);

            // 获取当前订单中剩余可参与自动化优惠的
            var automatableItems = srcOrderItems.Except(ignoredOrderItems).ToList();

            // 清理掉其已有的所有优惠类型，并将同商品的进行聚合
            var stripedAutomatableItems = StripPreferentialsAndMergeItems(automatableItems);
            // Ignored rows (manual preferentials and non-barcode sales) keep their prices. The
            // remaining rows have had their preferentials cleared and the same products merged in
            // the previous call.
            periodStopwatch?.AddPeriodAndSetNextStart("StripPreferentialsAndMergeItems");

            // Collects the repriced rows, which are joined with the ignored rows at the end.
            var automatedOrderItems = new List<PosOrderItem>();

            // Holds the rows that got a member preferential in the first comparison, for use in
            // the later member-level comparison.
            var residueOrderItems = new List<PosOrderItem>();
            // Only sale orders get member prices and promotions; other order types keep the
            // stripped, merged rows as they are.
            if (EntireOrder.OrderInfo.OrderType == SaleOrderType.Order)
            {
                // Rows that go on to the promotion engine. For members, the activity splits add
                // the rows they separate out to this list.
                var notSplitActivityItems = new List<PosOrderItem>();
                if (EntireOrder.IsMember)
                {
                    // New-customer activity rows are split off first, and only for freshman
                    // members; the charge-lift split then runs for every member.
                    if (EntireOrder.MemberInfo.orderFreshman)
                    {
                        //先判断是否新客信息
                        stripedAutomatableItems =
                            _memberLowerPriceDecider.SpliteNotApplyNewCommersActivityOrderItem(
                                _promotionSchemeSet.Activities,
                                stripedAutomatableItems, EntireOrder.MemberInfo,
                                MarketingActivityType.NewCommer, ref notSplitActivityItems);
                    }

                    stripedAutomatableItems =
                        _memberLowerPriceDecider.SpliteNotApplyNewCommersActivityOrderItem(
                            _promotionSchemeSet.Activities,
                            stripedAutomatableItems,
                            EntireOrder.MemberInfo,
                            MarketingActivityType.ChargeLift, ref notSplitActivityItems);


                    // Both the rows that got a member price and the rows that did not go to
                    // promotions, so a promotion can still compete with the member price.
                    ApplyMemberPreferentialIfPriceLower(stripedAutomatableItems, out var memberAppliedList,
                        out var memberRemainOrderItem);

                    notSplitActivityItems.AddRange(memberAppliedList);
                    notSplitActivityItems.AddRange(memberRemainOrderItem);//自动化优惠的剩余商品，与不参与活动的会员优惠商品

                    residueOrderItems.AddRange(memberAppliedList);//应用会员优惠的

                    periodStopwatch?.AddPeriodAndSetNextStart("会员比价");
                }
                else
                {
                    // Non-members skip the member comparison; every automatable row goes to
                    // promotions.
                    notSplitActivityItems.AddRange(stripedAutomatableItems);
                }

                //自动化优惠不参与活动变价促销与会员PLUS会员优惠的
                var availablePromotions =
                    PromotionApplyHelper.FindAndSortAvailablePromotions(_promotionSchemeSet.Promotions,
                        EntireOrder.MemberInfo?.memberLevelId ?? 0, EntireOrder.OrderItems);
                // Promotions are filtered against the member level (0 without a member) and the
                // live EntireOrder.OrderItems, not the stripped copy.
                periodStopwatch?.AddPeriodAndSetNextStart("FindAndSortAvailablePromotions");

                // Lists each promotion in priority order with its mode, scope and dates.
                if (_logger.IsTraceEnabled)
                {
                    var orderPromotionMessage = from o in availablePromotions
                                                select
                                                    $"{availablePromotions.IndexOf(o) + 1}. {o.PromotionName}，类型={o.Mode.GetDescription()}，范围={o.Scope.GetDescription()}，审核时间={o.ConfirmDate}，活动时间={o.PromotionStartDate}至{o.PromotionEndDate}";
                    var messageString = String.Join("\r\n", orderPromotionMessage);
                    _logger.Trace($"现有促销方案共{availablePromotions.Count}个，按优先级排序后的结果为：\r\n{messageString}");
                }

                //优惠应用剩余的商品（除开会员优惠的）
                var appliedOrderItems = ApplyPromotions(availablePromotions, notSplitActivityItems, ignoredOrderItems);
                // Stays false unless the level-price comparison actually applies something.
                var hasMemberLevelPrice = false;

                // Requires a member whose level exists in the loaded levels; otherwise the
                // promotion result is used as it is.
                if (EntireOrder.IsMember && _allMemberLevels.Find(o => o.ID == EntireOrder.MemberInfo.memberLevelId) !=
                    null)
                {
                    // The rows with no preferential yet are what the level-price comparison
                    // decides on; the earlier member-applied rows serve as its context list.
                    OrderItemHelper.SplitIntoPreferentialsAndNot(appliedOrderItems, out var appliedMemberPreferential,
                        out var pendingMemberPreferential);

                    //会员等级价与已应用促销的比价
                    ApplyMemberPriceDecidedPriceLower(pendingMemberPreferential,
                        residueOrderItems,
                        out var appliedMemberLevelList, out var noneMemberLevelList);
                    if (appliedMemberLevelList.Any())
                    {
                        hasMemberLevelPrice = true;
                        automatedOrderItems.AddRange(appliedMemberPreferential);//已用优惠
                        automatedOrderItems.AddRange(appliedMemberLevelList);//会员等级价的优惠
                        automatedOrderItems.AddRange(noneMemberLevelList);//未应用会员优惠
                    }
                }
                // When no level price was applied, the promotion result stands as the final list.
                if (!hasMemberLevelPrice)
                {
                    automatedOrderItems = appliedOrderItems;
                }

                periodStopwatch?.AddPeriodAndSetNextStart($"计算{availablePromotions.Count}个促销");
            }
            else
            {
                // Non-sale orders still get stripped and merged but receive no automatic
                // preferentials.
                automatedOrderItems = stripedAutomatableItems;
            }

            // Ignored rows come first, then repriced ones. Sorting by SortOrder and renumbering
            // from 1 keeps the scan order, e.g. 2, 5, 9 become 1, 2, 3.
            var allOrderItems = new List<PosOrderItem>(ignoredOrderItems);
            allOrderItems.AddRange(automatedOrderItems);
            // 对订单条目列表，按SortOrder排序

            allOrderItems = allOrderItems.OrderBy(o => o.SortOrder).ToList();

            // 更新所有SortOrder
            allOrderItems.ForEach(o => { o.SortOrder = allOrderItems.IndexOf(o) + 1; });

            //判断是否显示原价
            allOrderItems.ForEach(o => { o.IsShowSalePrice = o.Price != o.Saleprice && o.Saleprice != 0; });
            // Before this assignment each row shows its original sale price only when Price
            // differs and Saleprice is non-zero, e.g. Price 8 with Saleprice 10.
            EntireOrder.OrderItems = allOrderItems;

            // Must run after the new rows are in place, since it walks EntireOrder.OrderItems to
            // rebuild the subtotal and the discount records.
            CalculateActualReceivableAmount();
            periodStopwatch?.AddPeriodAndSetNextStart("合并排序结果");
            SummarizeOrderData();

            // Logs each timed phase at trace level.
            periodStopwatch?.StopAndLog();
        }

        /// <summary>
        /// 计算实际应收 = 小计 - 优惠金额
        /// </summary>
        private void CalculateActualReceivableAmount()
        {
            // With no rows, both the discount list and the subtotal are left as they were.
            if (!EntireOrder.OrderItems.Any())
            {
                return;
            }

            decimal totalAmount = 0;

            // The discount records are rebuilt from scratch each time, which also drops any added
            // earlier through AddOrderDiscountList.
            EntireOrder.OrderDiscount.Clear();
            foreach (var item in EntireOrder.OrderItems)
            {
                // Integral-change and member rows add Amount, and all others add Totalamount. For
                // example, a member row of Totalamount 20 and Amount 16 adds 16.
                if (item.FirstPreferentialType == PreferentialType.IntegralChange)
                {
                    totalAmount += item.Amount;
                }
                else if (item.FirstPreferentialType == PreferentialType.Member)
                {
                    totalAmount += item.Amount;
                }
                else
                {
                    totalAmount += item.Totalamount;
                }

                // Each row with a preferential gets a record whose DiscountAmount is Totalamount
                // minus Amount, e.g. 20 − 16 = 4, tagged with the row's spec ID.
                if (item.FirstPreferentialType != PreferentialType.None)
                {
                    PosOrderDiscount model = new PosOrderDiscount()
                    {
                        Id = IdWorker.Instance.nextId(),
                        PreferentialType = item.FirstPreferentialType,
                        DiscountName = item.FirstPreferentialType.GetDescription(),
                        DiscountAmount = item.Totalamount - item.Amount,
                        OrderNo = EntireOrder.OrderInfo.Orderno,
                        TerminalTrace = EntireOrder.OrderInfo.TerminalTrace,
                        TerminalTime = EntireOrder.OrderInfo.TerminalTime,
                        SpecID = item.SpecID
                    };
                    AddOrderDiscountList(model);
                }
            }

            // The subtotal is set here, before SummarizeOrderData recomputes the other amounts.
            EntireOrder.OrderInfo.OrderSubtotal = totalAmount;

            _logger.Info("当前订单总小计：" + totalAmount.ToString());
        }

        /// <summary>
        /// <para>从当前订单集合，找出其内之前已计算过优惠的条目。若传入的订单条目本身就无优惠，则不会返回。</para>
        /// </summary>
        /// <param name="orderItems"></param>
        /// <returns></returns>
        private List<PosOrderItem> FindNoneAutoPreferentialOrderItems(List<PosOrderItem> orderItems, bool forceClearAllMemberPrefereantial)
        {
            //1.人工手工操作相关优惠并且优惠能生效的(买赠"类型肯定有买或者赠的"）
            List<PosOrderItem> orderItemList = OrderItemHelper.FindManualPreferentialOrderItems(orderItems);
            //2.无码销售（金额类促销）
            var noneBarcodeItems = orderItems.FindAll(o => OrderItemHelper.IsNoneBarcode(o));

            // Merges non-barcode rows into the manual list by ID, so a row in both lists appears
            // once.
            OrderItemHelper.AddNotExistsById(orderItemList, noneBarcodeItems);

            // When member preferentials are force-cleared, member-priced rows are taken out of the
            // ignored list so they are stripped and repriced like any other row.
            if (forceClearAllMemberPrefereantial)
            {
                var memberPreferentialItems = orderItems.FindAll(o => OrderItemHelper.IsMemberPreferential(o));//过滤会员优惠
                OrderItemHelper.RemoveRangeById(orderItemList, memberPreferentialItems);
            }

            return orderItemList;
        }

        /// <summary>
        /// 应用促销
        /// </summary>
        /// <param name="availablePromotions">可用于自动化的促销</param>
        /// <param name="pendingSource">待应用促销的应自动化的商品（不包括手动优惠以及非条码商品）</param>
        /// <param name="nonAutoPreferentialItems">不参与促销的商品</param>
        /// <returns>促销参与后的商品</returns>
        private List<PosOrderItem> ApplyPromotions(List<PromotionScheme> availablePromotions, List<PosOrderItem> pendingSource, List<PosOrderItem> nonAutoPreferentialItems)
        {
            // Promotions run in the given priority order, and each one works on the rows left by
            // the previous one.
            List<PosOrderItem> hasApplyOrderItems = pendingSource;
            foreach (var promotion in availablePromotions)
            {
                var orderItems = new List<PosOrderItem>();
                var cantuseOrderItems = new List<PosOrderItem>();
                // A promotion that does not allow stacking sees only rows without a conflicting
                // preferential; the rows held back are kept aside in cantuseOrderItems.
                if (promotion.AllowPreferential)
                {
                    orderItems.AddRange(hasApplyOrderItems);
                }
                else
                {
                    // 移除掉无权参与本次促销的情况。
                    orderItems.AddRange(hasApplyOrderItems);
                    PromotionApplyHelper.RemovePromotionConflictingOrderItems(promotion, ref orderItems);
                    cantuseOrderItems.AddRange(hasApplyOrderItems.Except(orderItems));
                }

                // 获取优惠执行器
                var executor = PreferentialExecutorFactory.CreatePreferentialExecutor(promotion.PreferentialType);
                // 生成优惠执行上下文。
                var executingContext = PreferentialExecutingContext.FromPromotion(promotion);
                // The executor receives the ignored rows through the context, even though they are
                // not in its input list.
                executingContext.NonAutoPreferentialOrderItems = nonAutoPreferentialItems;
                // 执行优惠
                var result = executor.Execute(orderItems, executingContext);

                // The list is rebuilt only when something was applied, in the order held-back
                // rows, applied rows, remaining rows. Otherwise the previous list carries over
                // unchanged.
                if (result.AppliedOrderItems.Any())
                {
                    hasApplyOrderItems = new List<PosOrderItem>();
                    hasApplyOrderItems.AddRange(cantuseOrderItems);
                    hasApplyOrderItems.AddRange(result.AppliedOrderItems);
                    hasApplyOrderItems.AddRange(result.RemainingOrderItems);

                    if (_logger.IsTraceEnabled)
                    {
                        result.AppliedOrderItems.ForEach(item =>
                        {
                            _logger.Trace(
                                OrderItemHelper.GetLogTag(item) +
                                "享受了" + PromotionApplyHelper.GetPromotionTag(promotion));
                        });
                    }
                }
            }

            // The result is null only if pendingSource was null and no promotion applied anything.
            return hasApplyOrderItems ?? new List<PosOrderItem>();
        }

        /// <summary>
        /// 会员优惠比较
        /// </summary>
        /// <param name="stripedOrderItems"></param>
        /// <param name="memberAppliedItems"></param>
        /// <param name="memberRemaingingItems"></param>
        private void ApplyMemberPreferentialIfPriceLower(List<PosOrderItem> stripedOrderItems, out List<PosOrderItem> memberAppliedItems, out List<PosOrderItem> memberRemaingingItems)
        {
            // Decides for each row whether a member, PLUS or 30-day PLUS price beats the
            // promotions. Rows that get one go to memberAppliedItems; undecided rows and leftover
            // parts go to memberRemaingingItems.
            memberAppliedItems = new List<PosOrderItem>();
            memberRemaingingItems = new List<PosOrderItem>();
            var nextResidueOrderItems = new List<PosOrderItem>();

            // The decider may raise this copy through ref; it is copied back into the order only
            // for PLUS members.
            var exceedLimitAmount = EntireOrder.IsExceedLimit;
            var memberPriceDecidedItems =
                _memberLowerPriceDecider.DecideMemberPreferential(stripedOrderItems,
                    EntireOrder.MemberInfo, _allMemberLevels, _promotionSchemeSet, ref exceedLimitAmount);  //只有会员优惠的集合

            //判断plus，如果plus的月限额已满，也会把isExceedLimit设为true。复用isExceedLimit字段表示plus会员优惠或者有参与营销的商品是否超过限额。
            if (EntireOrder.MemberInfo.isPlusMember==true)
            {
                // For PLUS members the order is over the limit when a monthly limit exists and the
                // remaining discount is at most 0 (e.g. limit 100, remaining 0), or when the
                // decider flagged it.
                if ((EntireOrder.MemberInfo.plusMonthlyDiscountLimit > 0
                        && EntireOrder.MemberInfo.plusMemberDiscountAmount <= 0) || exceedLimitAmount)
                {
                    EntireOrder.IsExceedLimit = true;
                }
            }
            // Each decided row is run through the executor for its decision: Member uses Member,
            // PlusMember uses PlusPrice, and anything else uses IsMember30Month.
            foreach (var decidedItem in memberPriceDecidedItems)
            {
                var executor = PreferentialExecutorFactory.CreatePreferentialExecutor(decidedItem.DecidedType == MemberPriceDecidedType.Member ? PreferentialType.Member : decidedItem.DecidedType == MemberPriceDecidedType.PlusMember ? PreferentialType.PlusPrice : PreferentialType.IsMember30Month);
                // OrderItems points at the growing memberAppliedItems list itself, so each
                // execution sees the rows applied before it.
                var context = new PreferentialExecutingContext()
                {
                    Member = EntireOrder.MemberInfo,
                    AllMemberLevels = _allMemberLevels,
                    OrderItems = memberAppliedItems,
                    OrderPricer = this
                };

                var result = executor.Execute(new List<PosOrderItem>() { decidedItem.OrderItem }, context);
                // An empty result throws here instead of silently losing the row.
                ValidationUtil.RequireNotEmpty(result, "会员价优惠计算出错，预期应返回1条数据，但却为空");

                // Only the first applied row is taken, since each execution is given a single row.
                if (result.AppliedOrderItems.IsNotNullAndEmpty())
                {
                    memberAppliedItems.Add(result.AppliedOrderItems.FirstOrDefault());
                }

                // A 30-day PLUS row with a leftover part has that part compared with promotions.
                // If the member price wins, it tries the PLUS price (when the member has one) and
                // then the member price. If promotions win, the leftover goes to promotions.
                if (decidedItem.DecidedType == MemberPriceDecidedType.PlusMember30Day && result.RemainingOrderItems.Count > 0)
                {
                    // 剩余的商品，可以选择1.自动比价，一次与30天免费，一次与是否PLUS会员价对比 2.直接执行PLUS会员价
                    var otherCompareResidues = new List<PosOrderItem>();
                    if (!CompareMemberPriceWithPromotions(result.RemainingOrderItems, PreferentialType.PlusPrice, ref otherCompareResidues))
                    {
                        //只有是plus会员价，才去对比会员价，否则PlusPrice优惠
                        if (EntireOrder.MemberInfo.isPlusMemberPrice == true)
                        {
                            // The PLUS price is applied to the leftover part; whatever it cannot
                            // cover is compared again, this time at the plain member price.
                            var plusMemberPriceResult = PreferentialExecutorFactory.CreatePreferentialExecutor(PreferentialType.PlusPrice).Execute(result.RemainingOrderItems, context);

                            if (plusMemberPriceResult != null)
                            {
                                if (plusMemberPriceResult.AppliedOrderItems.IsNotNullAndEmpty())
                                {
                                    memberAppliedItems.Add(plusMemberPriceResult.AppliedOrderItems.FirstOrDefault());
                                }

                                if (plusMemberPriceResult.RemainingOrderItems.IsNotNullAndEmpty())
                                {
                                    var normalResidues = new List<PosOrderItem>();
                                    // A false result means the member price still wins over
                                    // promotions for what PLUS could not cover.
                                    if (!CompareMemberPriceWithPromotions(plusMemberPriceResult.RemainingOrderItems, PreferentialType.Member, ref normalResidues))
                                    {
                                        var normalMemberPriceResult = PreferentialExecutorFactory.CreatePreferentialExecutor(PreferentialType.Member).Execute(plusMemberPriceResult.RemainingOrderItems, context);

                                        if (normalMemberPriceResult != null)
                                        {
                                            if (normalMemberPriceResult.AppliedOrderItems.IsNotNullAndEmpty())
                                            {
                                                // Falling back to the plain member price after PLUS
                                                // marks the order as over the limit.
                                                EntireOrder.IsExceedLimit = true;
                                                memberAppliedItems.Add(normalMemberPriceResult.AppliedOrderItems.FirstOrDefault());
                                            }
                                            if (normalMemberPriceResult.RemainingOrderItems.IsNotNullAndEmpty())
                                            {
                                                nextResidueOrderItems.Add(normalMemberPriceResult.RemainingOrderItems.FirstOrDefault());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Promotions win here. The residue goes to promotions; if
                                        // there is none, the PLUS leftover row is kept as
                                        // member-applied.
                                        EntireOrder.IsExceedLimit = true;
                                        if (normalResidues.IsNotNullAndEmpty())
                                        {
                                            nextResidueOrderItems.Add(normalResidues.FirstOrDefault());
                                        }
                                        else
                                        {
                                            memberAppliedItems.Add(plusMemberPriceResult.RemainingOrderItems
                                                .FirstOrDefault());
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Members without a PLUS member price go straight to the plain member
                            // price for the leftover.
                            var normalMemberPriceResult = PreferentialExecutorFactory.CreatePreferentialExecutor(PreferentialType.Member).Execute(result.RemainingOrderItems, context);

                            if (normalMemberPriceResult != null)
                            {
                                if (normalMemberPriceResult.AppliedOrderItems.IsNotNullAndEmpty())
                                {
                                    memberAppliedItems.Add(normalMemberPriceResult.AppliedOrderItems.FirstOrDefault());
                                }

                                if (normalMemberPriceResult.RemainingOrderItems.IsNotNullAndEmpty())
                                {
                                    nextResidueOrderItems.Add(normalMemberPriceResult.RemainingOrderItems.FirstOrDefault());
                                }
                            }
                        }
                    }
                    else
                    {
                        // 另外两项计算的比较剩余更有价值
                        if (otherCompareResidues.IsNotNullAndEmpty())
                        {
                            // The comparison residue goes on to promotions; if there is none, the
                            // leftover row is kept as member-applied.
                            nextResidueOrderItems.Add(otherCompareResidues.FirstOrDefault());
                        }
                        else
                        {
                            memberAppliedItems.Add(result.RemainingOrderItems.FirstOrDefault());
                        }
                    }
                }
                else if (decidedItem.DecidedType == MemberPriceDecidedType.PlusMember &&
                         result.RemainingOrderItems.Count > 0)
                {
                    // A PLUS row's leftover part is compared with promotions at the plain member
                    // price.
                    var memInWholePreResiuds = new List<PosOrderItem>();
                    if (!CompareMemberPriceWithPromotions(result.RemainingOrderItems, PreferentialType.Member, ref memInWholePreResiuds))
                    {
                        var normalMemberPriceResult = PreferentialExecutorFactory.CreatePreferentialExecutor(PreferentialType.Member).Execute(result.RemainingOrderItems, context);

                        if (normalMemberPriceResult != null)
                        {
                            if (normalMemberPriceResult.AppliedOrderItems.IsNotNullAndEmpty())
                            {
                                EntireOrder.IsExceedLimit = true;
                                memberAppliedItems.Add(normalMemberPriceResult.AppliedOrderItems.FirstOrDefault());
                            }

                            if (normalMemberPriceResult.RemainingOrderItems.IsNotNullAndEmpty())
                            {
                                nextResidueOrderItems.Add(normalMemberPriceResult.RemainingOrderItems.FirstOrDefault());
                            }
                        }
                    }
                    else
                    {
                        // Promotions beat the member price for the leftover, and the order is
                        // still marked over the limit.
                        EntireOrder.IsExceedLimit = true;

                        if (memInWholePreResiuds.IsNotNullAndEmpty())
                        {
                            nextResidueOrderItems.Add(memInWholePreResiuds.FirstOrDefault());
                        }
                        else
                        {
                            memberAppliedItems.Add(result.RemainingOrderItems.FirstOrDefault());
                        }
                    }
                }
            }



            // Rows the decider did not pick at all are matched by ID and passed on unchanged,
            // followed by any leftover parts from the branches above.
            var otherOrderItems =
                stripedOrderItems.FindAll(o => !memberPriceDecidedItems.Exists(d => d.OrderItem.Id == o.Id));
            //会员优惠比价过滤剩余优惠组接入到其余商品行中
            memberRemaingingItems.AddRange(otherOrderItems);
            if (nextResidueOrderItems.IsNotNullAndEmpty())
            {
                memberRemaingingItems.AddRange(nextResidueOrderItems);
            }
        }

        /// <summary>
        /// 和其他营销方案对比会员优惠，只能返回会员优惠和剩余的优惠。其他方案不动
        /// </summary>
        /// <param name="remainingOrderItems">当前订单只有会员或者plus会员优惠的商品（原本的剩余商品）</param>
        /// <param name="preferentialType">返回值只有会员或者会员PLUS价</param>
        /// <param name="residueOrderItems">会员优惠集合执行完比较后，无法分离出来的优惠项或是非会员优惠项</param>
        /// <returns></returns> 
        private bool CompareMemberPriceWithPromotions(List<PosOrderItem> remainingOrderItems, PreferentialType preferentialType, ref List<PosOrderItem> residueOrderItems)
        {
            // Only the first row is compared; callers pass single-row lists.
            var inCompareItem = remainingOrderItems.FirstOrDefault();
            //只返回会员优惠或plus会员价优惠，手动计算比较
            HashSet<long> removeList = new HashSet<long>();
            // levelInfo is null when the member's level was not loaded; it is passed on as is.
            var levelInfo = _allMemberLevels.Find(o => o.ID == EntireOrder.MemberInfo.memberLevelId);

            _memberLowerPriceDecider.ComputeMemberPrice(levelInfo, inCompareItem, out var priceMember);
            var computeRes = _memberLowerPriceDecider.ComputePLUSMemberPrice(inCompareItem, levelInfo, EntireOrder.MemberInfo,
                    out var priceMemberPlus);

            var memberOrderInfoDic = new Dictionary<long, Tuple<MemberPriceDecidedType, decimal>>();
            //会员和plus会员都执行
            if (preferentialType == PreferentialType.PlusPrice && computeRes && EntireOrder.MemberInfo.isPlusMemberPrice==true)
            {
                // The PLUS price is used only when asked for, when it computed successfully and
                // when the member has a PLUS member price; otherwise the plain member price is
                // used.
                memberOrderInfoDic.Add(inCompareItem.SpecID,
                    Tuple.Create(MemberPriceDecidedType.PlusMember, priceMemberPlus));
            }
            else
            {
                memberOrderInfoDic.Add(inCompareItem.SpecID, Tuple.Create(MemberPriceDecidedType.Member, priceMember));
            }


            // 做全面比较，找到限制更少的
            _memberLowerPriceDecider.ComparePriceWithPromotionsNew(_promotionSchemeSet.Promotions, remainingOrderItems, EntireOrder.MemberInfo, memberOrderInfoDic, ref removeList, ref residueOrderItems);

            // Returns false (the member price stands) when the spec is still in the dictionary and
            // the decider did not add it to removeList; returns true when promotions win. The
            // check is keyed by SpecID, not by row ID.
            if (memberOrderInfoDic.TryGetValue(inCompareItem.SpecID, out var orderItemModel) && !removeList.Contains(inCompareItem.SpecID))
            {
                //满足商品能够应用对应类别的条件就下一步
                return false;
            }

            return true;
        }

        /// <summary>
        /// 会员价和会员等级价对比
        /// </summary>
        /// <param name="stripedOrderItems"></param>
        /// <param name="pendingMemberPreferentialItems"></param>
        /// <param name="memberAppliedItems"></param>
        /// <param name="memberRemaingingItems"></param>
        private void ApplyMemberPriceDecidedPriceLower(List<PosOrderItem> stripedOrderItems, List<PosOrderItem> pendingMemberPreferentialItems, out List<PosOrderItem> memberAppliedItems, out List<PosOrderItem> memberRemaingingItems)
        {
            // Compares level and PLUS prices against the rows that promotions left without a
            // preferential. It works like ApplyMemberPreferentialIfPriceLower but without the
            // promotion comparisons.
            memberAppliedItems = new List<PosOrderItem>();
            memberRemaingingItems = new List<PosOrderItem>();
            var nextResidueOrderItems = new List<PosOrderItem>();
            var remainsOrderItems = new List<PosOrderItem>();

            if (pendingMemberPreferentialItems.IsNotNullAndEmpty())
            {
                remainsOrderItems.AddRange(pendingMemberPreferentialItems);
            }
            // Passed by value here, so the decider cannot raise the order flag through it.
            var exceedLimitAmount = EntireOrder.IsExceedLimit;

            var memberPriceDecidedItems =
                _memberLowerPriceDecider.DecideMemberAndPlusPreferential(stripedOrderItems,
                    EntireOrder.MemberInfo, _allMemberLevels, _promotionSchemeSet, exceedLimitAmount); //只有会员优惠的集合
            foreach (var decidedItem in memberPriceDecidedItems)
            {
                var executor = PreferentialExecutorFactory.CreatePreferentialExecutor(decidedItem.DecidedType == MemberPriceDecidedType.Member ? PreferentialType.Member : decidedItem.DecidedType == MemberPriceDecidedType.PlusMember ? PreferentialType.PlusPrice : PreferentialType.IsMember30Month);
                // OrderItems starts as the pending rows; memberAppliedItems is appended at the end
                // of each pass, so later executions see earlier results.
                var context = new PreferentialExecutingContext()
                {
                    Member = EntireOrder.MemberInfo,
                    AllMemberLevels = _allMemberLevels,
                    OrderItems = remainsOrderItems,
                    OrderPricer = this
                };
                var result = executor.Execute(new List<PosOrderItem>() { decidedItem.OrderItem }, context);
                ValidationUtil.RequireNotEmpty(result, "会员价优惠计算出错，预期应返回1条数据，但却为空");
                if (result.AppliedOrderItems.Count > 0)
                {
                    memberAppliedItems.Add(result.AppliedOrderItems.FirstOrDefault());
                }
                // Only members with a PLUS member price get the PLUS-then-member fallback for a
                // 30-day leftover; other members' 30-day leftovers are dropped from both output
                // lists.
                if (decidedItem.DecidedType == MemberPriceDecidedType.PlusMember30Day && result.RemainingOrderItems.Count > 0
                    && EntireOrder.MemberInfo.isPlusMemberPrice==true)
                {
                    if (EntireOrder.MemberInfo.isPlusMemberPrice==true)
                    {
                        var plusMemberPriceResult = PreferentialExecutorFactory.CreatePreferentialExecutor(PreferentialType.PlusPrice).Execute(result.RemainingOrderItems, context);

                        if (plusMemberPriceResult != null)
                        {
                            if (plusMemberPriceResult.AppliedOrderItems.IsNotNullAndEmpty())
                            {
                                memberAppliedItems.Add(plusMemberPriceResult.AppliedOrderItems.FirstOrDefault());
                            }

                            if (plusMemberPriceResult.RemainingOrderItems.IsNotNullAndEmpty())
                            {
                                // The executor reports whether the PLUS discount ran past the
                                // member's limit; only then is the order flag raised.
                                if (plusMemberPriceResult.ExceedLimitAmount)//参与会员等级活动，判断有没有超出会员最大折扣额
                                {
                                    EntireOrder.IsExceedLimit = true;
                                }
                                var normalMemberPriceResult = PreferentialExecutorFactory.CreatePreferentialExecutor(PreferentialType.Member).Execute(plusMemberPriceResult.RemainingOrderItems, context);

                                if (normalMemberPriceResult != null && normalMemberPriceResult.AppliedOrderItems.IsNotNullAndEmpty())
                                {
                                    memberAppliedItems.Add(normalMemberPriceResult.AppliedOrderItems.FirstOrDefault());
                                }
                                if (normalMemberPriceResult != null && normalMemberPriceResult.RemainingOrderItems.IsNotNullAndEmpty())
                                {
                                    nextResidueOrderItems.Add(normalMemberPriceResult.RemainingOrderItems.FirstOrDefault());
                                }
                            }
                        }
                    }
                }
                else if (decidedItem.DecidedType == MemberPriceDecidedType.PlusMember &&
                         result.RemainingOrderItems.Count > 0)
                {
                    // A PLUS leftover falls back to the plain member price, and the order is
                    // marked over the limit whenever that executor returns a result.
                    var normalMemberPriceResult = PreferentialExecutorFactory.CreatePreferentialExecutor(PreferentialType.Member).Execute(result.RemainingOrderItems, context);

                    if (normalMemberPriceResult != null)
                    {
                        EntireOrder.IsExceedLimit = true;
                        if (normalMemberPriceResult.AppliedOrderItems.IsNotNullAndEmpty())
                        {
                            memberAppliedItems.Add(normalMemberPriceResult.AppliedOrderItems.FirstOrDefault());
                        }

                        if (normalMemberPriceResult.RemainingOrderItems.IsNotNullAndEmpty())
                        {
                            nextResidueOrderItems.Add(normalMemberPriceResult.RemainingOrderItems.FirstOrDefault());
                        }
                    }
                }
                // Everything applied so far is appended, including rows appended on earlier
                // passes.
                remainsOrderItems.AddRange(memberAppliedItems);
            }

            // Undecided rows plus leftover parts form the remaining list, as in the first
            // comparison.
            var otherOrderItems =
                stripedOrderItems.FindAll(o => !memberPriceDecidedItems.Exists(d => d.OrderItem.Id == o.Id));
            //会员优惠比价过滤剩余优惠组接入到其余商品行中
            memberRemaingingItems.AddRange(otherOrderItems);
            if (nextResidueOrderItems.IsNotNullAndEmpty())
            {
                memberRemaingingItems.AddRange(nextResidueOrderItems);
            }
        }

        /// <summary>
        /// 汇总订单信息。
        /// </summary>
        private void SummarizeOrderData()
        {
            // Replaces OrderInfo with the helper's summary of the current rows, so callers should
            // not hold on to the old OrderInfo.
            EntireOrder.OrderInfo = OrderItemHelper.SummarizeOrderAmounts(EntireOrder.OrderInfo, EntireOrder.OrderItems);

            // Global downward trimming applies only to non-quick sale orders with a positive
            // receivable. The second value from MaLing is kept as PreGlobalFractionAmount.
            if (!EntireOrder.OrderInfo.IsQuickOrder
                && EntireOrder.OrderType == SaleOrderType.Order
                && _orderConfig.FractionTrimMode == AmountFractionTrimMode.GlobalottomTrimming
                && EntireOrder.ReceivableAmount > 0)  //全局向下抹零
            {
                // 计算抹零金额
                var trimResult = MaLing.Execute(EntireOrder.ReceivableAmount, _orderConfig.FractionTrimType);
                EntireOrder.PreGlobalFractionAmount = trimResult.Item2;
            }
        }

        /// <summary>
        /// Summarizes after the action; used where rows are edited directly without recalculation.
        /// </summary>
        private void ExecuteThenSummarizeOrderData(Action action)
        {
            action();
            SummarizeOrderData();
        }

        /// <summary>
        /// 删除指定的订单中的订单条目。
        /// </summary>
        public void DeleteOrderItem(PosOrderItem orderItem, PosWorker accreditor)
        {
            // Throws when the row is null or no longer in the order.
            var posOrderItem = FindOrderItemInAll(orderItem, true, "请选择删除的商品");

            // The row is removed before the scale weight is reduced, so the reduction uses the
            // row's stored quantity.
            EntireOrder.OrderItems.Remove(posOrderItem);
            // Grams are divided by 1000, e.g. 500 g reduces 0.5. Weightway 1 counts as weighed.
            // Jin pricing or the display flags decide the unit handling.
            if (posOrderItem != null)
            {
                //累计秤计重
                Singleton<ScaleManager>.Instance.AccumulatedWeightReduction(posOrderItem.UnitName == "g" ? posOrderItem.TotalQuantity / 1000 : posOrderItem.TotalQuantity, posOrderItem.Weightway == 1,
                    (ShareData.ProductShowInfo?.IsCheckShowWeightUnit ?? false) || (ShareData.ProductShowInfo?.kilogramConversion ?? false) || posOrderItem.IsJinPrice);
            }

            // Sent after removal with the found row; the selection is then clamped to the shorter
            // list.
            Singleton<OrderEventMonitor>.Instance.OnItemDelete(posOrderItem);

            EnsureSelectedItemIndexValid();
            // Removing the last row resets to an empty order but keeps the order number;
            // recalculation runs in both cases.
            if (EntireOrder.OrderItems.Count == 0)
            {
                ResetOrderEmpty(false);
            }

            RecalculateAllPreferentialsAndSummarize(false);
        }

        private PosOrderItem FindOrderItemInAll(PosOrderItem orderItem, bool requireExist, string paramNullMessage)
        {
            // Matches by ID, so a copy of a row still finds the live instance.
            Assert.NotNull(orderItem, paramNullMessage);
            var posOrderItem = EntireOrder.OrderItems.Find(o => o.Id == orderItem.Id);
            if (posOrderItem == null)
            {
                _logger.Warn("待查找的订单条目不存在，待查找条目：" + Newtonsoft.Json.JsonConvert.SerializeObject(orderItem) + "，当前订单信息："
                    + Newtonsoft.Json.JsonConvert.SerializeObject(
                EntireOrder));
            }
            // requireExist decides whether a missing row throws or null is returned; the warning
            // above is logged either way.
            Assert.NotNull(requireExist, posOrderItem, "指定的商品条目不存在");
            return posOrderItem;
        }

        /// <summary>
        /// 更改商品数量
        /// </summary>
        public void ChangeQuantity(PosOrderItem orderItem, decimal newQuantity, PosWorker accreditor)
        {
            // Negative quantities throw; zero passes and means delete.
            CheckQuantity(newQuantity);

            //如果是更改数量，前面会清理掉锁定项外的所有优惠，检查时也会通过所有者检查，后续只要重新计算即可
            if (Global.IsLocked())
            {
                // While Global.IsLocked() reports a lock, the call returns without changing the
                // quantity.
                return;
            }

            var posOrderItem = FindOrderItemInAll(orderItem, true, "请选中商品再操作");
            // Zero goes through DeleteOrderItem, which recalculates on its own.
            if (newQuantity == 0)
            {
                DeleteOrderItem(orderItem, accreditor);
                return;
            }

            // The quantity is changed on the live row so RefreshPreferentialSharedsAmounts and
            // recalculation see it.
            OrderItemHelper.ChangeOrderItemQuantity(posOrderItem, newQuantity);
            //修改数量后对所有优惠中的详情也要修改
            RefreshPreferentialSharedsAmounts(newQuantity, posOrderItem);

            RecalculateAllPreferentialsAndSummarize(false);//方法里已经有summarize

            // The selection follows the spec, since recalculation may merge or reorder rows.
            SelectLastSameBySpecId(orderItem.SpecID);
        }

        /// <summary>
        /// 刷新优惠中的优惠详情数据
        /// </summary>
        /// <param name="newQuantity"></param>
        /// <param name="itemToChange"></param>
        private static void RefreshPreferentialSharedsAmounts(decimal newQuantity, PosOrderItem itemToChange)
        {
            // Each shared preferential gets amounts at the new quantity. For example, if
            // ComputeAmount gives 15 before and 12 after for quantity 3, PreferentialAmount
            // becomes 3 and the promotion text is rebuilt from it.
            if (itemToChange.PreferentialShareds.IsNotNullAndEmpty())
            {
                itemToChange.PreferentialShareds.ForEach(item =>
                {
                    item.PreAmount = PriceHelper.ComputeAmount(item.PrePrice, newQuantity);
                    item.PostAmount = PriceHelper.ComputeAmount(item.PostPrice, newQuantity);
                    //优惠差=优惠前-优惠后
                    item.PreferentialAmount = item.PreAmount - item.PostAmount;
                    item.PromotionInfo = PreferentialHelper.BuildQuantizedPromotionInfo(
                        item.PreferentialType, item.PreferentialAmount, item.DiscountValue, item.GiveReason);
                });
            }
        }

        /// <summary>
        /// 校验数量是否合法。
        /// </summary>
        /// <param name="newQuantity"></param>
        /// <exception cref="ServiceException"></exception>
        private void CheckQuantity(decimal newQuantity)
        {
            // Only negatives fail; zero is handled by the caller.
            if (newQuantity < 0)
            {
                throw new ServiceException("商品数量不能小于0");
            }
        }

        /// <summary>
        /// 手动修改价格
        /// </summary>
        /// <param name="orderItem"></param>
        /// <param name="newPrice"></param>
        /// <param name="accreditor"></param>
        public void ManualChangePrice(PosOrderItem orderItem, decimal newPrice, PosWorker accreditor)
        {
            // 生成参数上下文
            var executingContext = new PreferentialExecutingContext()
            {
                NewManualPrice = newPrice,
                OrderConfig = _orderConfig,
                Accreditor = accreditor
            };
            // Captured before the executor swaps in a new row; the event receives the row that was
            // passed in, with its old price.
            var oldPrice = orderItem.Price;
            // The manual price row is ignored by later recalculation, so it keeps its price.
            ExecuteOneItemPreferential(orderItem, PreferentialType.ManualAdjustPrice, executingContext);

            Singleton<OrderEventMonitor>.Instance.OnItemPriceChanged(orderItem, ManualPriceChangeType.Single, oldPrice);
        }

        /// <summary>
        /// 手动更改当前订单条目的小计。
        /// </summary>
        /// <param name="orderItem"></param>
        public void ManualChangeItemTotal(PosOrderItem orderItem, decimal newSubtotal, PosWorker accreditor)
        {
            // 生成参数上下文
            var executingContext = new PreferentialExecutingContext()
            {
                NewManualSubtotalAmount = newSubtotal,
                OrderConfig = _orderConfig,
                Accreditor = accreditor
            };
            // A subtotal change runs as IntegralChange, which CalculateActualReceivableAmount
            // counts by Amount rather than Totalamount.
            var oldAmount = orderItem.Amount;
            ExecuteOneItemPreferential(orderItem, PreferentialType.IntegralChange, executingContext);

            Singleton<OrderEventMonitor>.Instance.OnItemPriceChanged(orderItem, ManualPriceChangeType.Total, oldAmount);
        }

        /// <summary>
        /// 检查是否允许手动改价或折，如果不允许则抛异常。
        /// </summary>
        /// <param name="orderItem"></param>
        /// <param name="operation"></param>
        public void CheckForManualtemPreferential(PosOrderItem orderItem, string operation)
        {
            // Uses the AllowItemDiscountAfterPromotion setting to decide whether a manual price or
            // discount is allowed on a row that already has a promotion.
            PreferentialHelper.CheckForManualtemPreferential(orderItem, _orderConfig.AllowItemDiscountAfterPromotion, operation);
        }

        /// <summary>
        /// 手动折扣订单条目。
        /// </summary>
        /// <param name="orderItem"></param>
        /// <param name="newDiscount"></param>
        public void ManualChangeItemDiscount(PosOrderItem orderItem, decimal newDiscount, PosWorker accreditor)
        {
            // 生成参数上下文
            var executingContext = new PreferentialExecutingContext()
            {
                NewManualItemDiscount = newDiscount,
                OrderConfig = _orderConfig,
                Accreditor = accreditor
            };
            // The new discount goes through the context; the event receives the discount value,
            // not an old one.
            ExecuteOneItemPreferential(orderItem, PreferentialType.ManualDiscount, executingContext);

            Singleton<OrderEventMonitor>.Instance.OnItemDiscounted(orderItem, newDiscount);
        }

        /// <summary>
        /// 执行指定优惠类型的优惠。
        /// </summary>
        /// <param name="orderItem">订单条目</param>
        /// <param name="preferentialType">优惠类型</param>
        /// <param name="context">优惠执行参数上下文</param>
        private void ExecuteOneItemPreferential(PosOrderItem orderItem, PreferentialType preferentialType, PreferentialExecutingContext context)
        {
            // 获取优惠执行器
            var executor = PreferentialExecutorFactory.CreatePreferentialExecutor(preferentialType);
            // 执行优惠
            var executedResult = executor.Execute(new List<PosOrderItem>() { orderItem }, context);
            // Every single-row preferential must return exactly one applied row; anything else
            // throws before the order is touched.
            Assert.True(executedResult.AppliedOrderItems.Count == 1, "优惠执行结果错误，要求传出的条目数1，但却不是");
            var execedOrderItem = executedResult.AppliedOrderItems.First();

            // 执行完后将新的条目替换掉老的数据条目
            ReplaceOrderItem(orderItem, execedOrderItem);

            // Runs after the replacement; manual rows are ignored during recalculation, so the new
            // preferential survives it.
            RecalculateAllPreferentialsAndSummarize(false);
        }

        /// <summary>
        /// 将指定的原来的订单条目从订单条目集合中移除，并加入一个新的订单条目。
        /// </summary>
        /// <param name="oldOrderItem">旧的订单条目（不一定要存在）</param>
        /// <param name="newOrderItem"></param>
        private void ReplaceOrderItem(PosOrderItem oldOrderItem, PosOrderItem newOrderItem)
        {
            // The row is replaced at the same position, matched by ID. Despite the doc comment, a
            // missing old row throws.
            var removedOrderItem = EntireOrder.OrderItems.Find(o => o.Id == oldOrderItem.Id);
            Assert.NotNull(removedOrderItem, "数据错误，无法在当前订单条目集合找到该条目");
            var indexOf = EntireOrder.OrderItems.IndexOf(removedOrderItem);
            EntireOrder.OrderItems[indexOf] = newOrderItem;
        }

        /// <summary>
        /// 手动整单改价。
        /// </summary>
        /// <param name="newTotal">要修改的整单实际【应收】</param>
        public void ManualChangeWholeAmount(decimal newTotal, PosWorker accreditor)
        {
            // Captured before SaveOrRestoreOrderPoint. On a repeat the order is replaced by a
            // copy, so the event gets the earlier instance.
            var orderInfo = EntireOrder;
            var oldReceivableAmount = orderInfo.ReceivableAmount;

            // The new total is passed as WholePreferentialValue.
            ExecuteWholePreferential(PreferentialType.WholeBargain, newTotal, accreditor);

            Singleton<OrderEventMonitor>.Instance.OnOrderWholeBargain(orderInfo, oldReceivableAmount);
        }

        /// <summary>
        /// 手动整单减免。
        /// </summary>
        public void ManualChangeReduceAmount(decimal newTotal, PosWorker accreditor)
        {
            var orderInfo = EntireOrder;
            var oldReceivableAmount = orderInfo.ReceivableAmount;

            // Shares the whole-preferential path, so it replaces any earlier whole preferential
            // instead of stacking on it.
            ExecuteWholePreferential(PreferentialType.ReduceAmount, newTotal, accreditor);

            Singleton<OrderEventMonitor>.Instance.OnOrderWholeBargain(orderInfo, oldReceivableAmount);
        }

        /// <summary>
        /// 手动整单打折。
        /// </summary>
        public void ManualChangeWholeDiscount(decimal newDiscountPercentage, PosWorker accreditor)
        {
            var orderInfo = EntireOrder;

            // The percentage is cast to int later, so 85.9 becomes 85.
            ExecuteWholePreferential(PreferentialType.WholeDiscount, newDiscountPercentage, accreditor);

            Singleton<OrderEventMonitor>.Instance.OnOrderWholeDiscount(orderInfo, newDiscountPercentage);
        }

        /// <summary>
        /// 抹角。
        /// </summary>
        public void ManualChangeRoundJiao(decimal newDiscountPercentage, PosWorker accreditor)
        {
            var orderInfo = EntireOrder;

            // Passed as WholePreferentialValue despite the parameter name.
            ExecuteWholePreferential(PreferentialType.WholeRoundingCorner, newDiscountPercentage, accreditor);

            Singleton<OrderEventMonitor>.Instance.OnOrderWholeDiscount(orderInfo, newDiscountPercentage);
        }

        /// <summary>
        /// 抹分。
        /// </summary>
        public void ManualChangeRoundFen(decimal newDiscountPercentage, PosWorker accreditor)
        {
            var orderInfo = EntireOrder;

            // Same path as the other whole preferentials, with type MallFrist.
            ExecuteWholePreferential(PreferentialType.MallFrist, newDiscountPercentage, accreditor);

            Singleton<OrderEventMonitor>.Instance.OnOrderWholeDiscount(orderInfo, newDiscountPercentage);
        }

        /// <summary>
        /// 积分抵扣
        /// </summary>
        public void ManualChangeUsePoint(decimal newDiscountPercentage, PosWorker accreditor)
        {
            var orderInfo = EntireOrder;

            // Point deduction also goes through the snapshot, so it replaces any earlier whole
            // preferential.
            ExecuteWholePreferential(PreferentialType.WholeIntegralChange, newDiscountPercentage, accreditor);

            Singleton<OrderEventMonitor>.Instance.OnOrderWholeDiscount(orderInfo, newDiscountPercentage);
        }

        /// <summary>
        /// 手动设置优惠券。
        /// </summary>
        public void ManualCoupon(decimal newDiscountPercentage, PosWorker accreditor)
        {
            var orderInfo = EntireOrder;
            // A coupon is applied as a whole preferential, so using one cancels the effect of a
            // previous one.
            ExecuteWholePreferential(PreferentialType.CouponSettlementOff, newDiscountPercentage, accreditor);

            Singleton<OrderEventMonitor>.Instance.OnOrderWholeDiscount(orderInfo, newDiscountPercentage);
        }

        /// <summary>
        /// <para>执行整单优惠。</para>
        /// <para>此方法会自动计算优惠差额，且支持多次操作。</para>
        /// </summary>
        /// <param name="wholeType"></param>
        /// <param name="discountOrAmount"></param>
        private void ExecuteWholePreferential(PreferentialType wholeType, decimal discountOrAmount, PosWorker accreditor)
        {
            // The first call saves the order; later calls restart from that copy, so whole
            // preferentials do not stack. Example: receivable 100, bargain to 90, then to 80, and
            // the second bargain starts from 100.
            SaveOrRestoreOrderPoint();

            IPreferentialExecutor singleExecutor = PreferentialExecutorFactory.CreatePreferentialExecutor(wholeType);

            var context = new PreferentialExecutingContext() { Accreditor = accreditor };

            if (wholeType == PreferentialType.WholeDiscount)
            {
                // Only the whole discount uses the integer field; every other type uses
                // WholePreferentialValue.
                context.WholeDiscountValue = (int)discountOrAmount;
            }
            else
            {
                context.WholePreferentialValue = discountOrAmount;
            }

            // The executor's applied rows become the entire row list. No recalculation follows,
            // only summarizing.
            PreferentialExecutedResult executedResult = singleExecutor.Execute(EntireOrder.OrderItems, context);
            EntireOrder.OrderItems = executedResult.AppliedOrderItems;
            SummarizeOrderData();
        }
        /// <summary>
        /// 积分抵扣优惠
        /// </summary>
        /// <param name="wholeType"></param>
        /// <param name="discountOrAmount"></param>
        /// <param name="accreditor"></param>
        private void ExecutePointPreferential(PreferentialType wholeType, decimal discountOrAmount, PosWorker accreditor)
        {
            // Same snapshot-and-restore as ExecuteWholePreferential, but the value always goes to
            // WholePreferentialValue.
            SaveOrRestoreOrderPoint();

            IPreferentialExecutor singleExecutor = PreferentialExecutorFactory.CreatePreferentialExecutor(wholeType);

            var context = new PreferentialExecutingContext() { Accreditor = accreditor };

            context.WholePreferentialValue = discountOrAmount;

            PreferentialExecutedResult executedResult = singleExecutor.Execute(EntireOrder.OrderItems, context);
            EntireOrder.OrderItems = executedResult.AppliedOrderItems;
            SummarizeOrderData();
        }


        /// <summary>
        /// 添加订单优惠
        /// </summary>
        public void AddOrderDiscountList(PosOrderDiscount item)
        {
            // Records added here are cleared the next time CalculateActualReceivableAmount runs.
            EntireOrder.OrderDiscount.Add(item);
        }


        /// <summary>
        /// 删除商品优惠
        /// </summary>
        public void DeleteProductDiscount(long specId)
        {
            // Removes every record for the spec ID, whatever its preferential type.
            EntireOrder.OrderDiscount.RemoveAll(o => o.SpecID == specId);
        }

        /// <summary>
        /// Snapshot and restore both use a duplicate, so the saved copy stays unchanged across
        /// repeats.
        /// </summary>
        private void SaveOrRestoreOrderPoint()
        {
            if (_entireOrderBeforeWholePreferential == null)
            {
                _entireOrderBeforeWholePreferential = OrderItemHelper.DuplicateEntireOrder(EntireOrder);
            }
            else
            {
                // Restoring a fresh copy discards the previous whole preferential before the new
                // one is applied.
                EntireOrder = OrderItemHelper.DuplicateEntireOrder(_entireOrderBeforeWholePreferential);
            }
        }

        /// <summary>
        /// 取消整单优惠。
        /// </summary>
        public void CancelWholePreferential()
        {
            // The snapshot instance itself becomes the order, and the field is then cleared, so a
            // later whole preferential snapshots again.
            if (_entireOrderBeforeWholePreferential != null)
            {
                EntireOrder = _entireOrderBeforeWholePreferential;
                var tempOrder = EntireOrder; //由于CancelWholePreferential完直接SummarizeOrderData会导致EntireOrder被置为空单
                SummarizeOrderData(); // 由于整单优惠不会触发优惠重算，此处补上汇总的调用
                _entireOrderBeforeWholePreferential = null;
                Singleton<OrderEventMonitor>.Instance.OnWholePreferentialCancelled(tempOrder);
            }
        }

        /// <summary>
        /// 获取当前还没有设置整单优惠之前的应收总额。
        /// </summary>
        public decimal GetPreWholePreferentialReceivableAmount()
        {
            // While a whole preferential is active this returns the snapshot's receivable;
            // otherwise it returns the current one.
            return _entireOrderBeforeWholePreferential == null
                ? EntireOrder.ReceivableAmount
                : _entireOrderBeforeWholePreferential.ReceivableAmount;
        }

        /// <summary>
        /// 执行抹零。
        /// </summary>
        /// <param name="orderItem"></param>
        /// <param name="integralAmount"></param>
        public void TrimItemAmountToIntegral(PosOrderItem orderItem, decimal integralAmount)
        {
            // Gift rows, special-price rows and non-positive amounts are rejected before anything
            // changes.
            if (orderItem.IsGive)
            {
                throw new ServiceException("赠送商品不允许凑整");
            }

            if (orderItem.IsPreferential)
            {
                throw new ServiceException("特价商品不允许凑整");
            }

            if (integralAmount <= 0)
            {
                throw new ServiceException("凑整金额必须大于0");
            }

            // The amounts are set to the target, the discount to 0, and the quantity worked back
            // from Saleprice. For example, 20 over 6 is rounded by RoundQuantity; a Saleprice of 0
            // gives a quantity of 1.
            ExecuteThenSummarizeOrderData(() =>
            {
                var oldTotal = orderItem.Receivableamount;
                orderItem.Totalamount = integralAmount;
                orderItem.Amount = integralAmount;
                orderItem.Receivableamount = integralAmount;
                // 折扣金额 = 金额 - 应收
                orderItem.Discountamount = 0;
                //重新反算数量。
                decimal quantity = orderItem.Saleprice == 0 ? 1 : integralAmount / orderItem.Saleprice;
                quantity = PriceHelper.RoundQuantity(quantity);
                orderItem.Quantity = quantity;
                orderItem.TotalQuantity = quantity;
                // 因为是通过金额反算出数量，故此设置此标识。
                orderItem.IsPricedByAmount = true;
                // Replacing the row with itself checks that it is still in the order, and throws
                // if not.
                ReplaceOrderItem(orderItem, orderItem);

                // oldTotal was read before the overwrite, so the event receives the previous
                // receivable.
                Singleton<OrderEventMonitor>.Instance.OnRoundIntegral(orderItem, oldTotal);
            });
        }

        /// <summary>
        /// 将指定的订单条目设置为免费赠送。
        /// <para>如果原来的优惠已免费赠送，则重算后原来的将被清除。</para>
        /// </summary>
        /// <param name="orderItem"></param>
        /// <param name="giveReason">赠送理由</param>
        /// <param name="posWorker"></param>
        public void SetFree(PosOrderItem orderItem, string giveReason, PosWorker posWorker)
        {
            // Gifting runs as a single-row preferential, so recalculation follows and a previous
            // gift on the row is replaced.
            ExecuteOneItemPreferential(orderItem, PreferentialType.MakePresentable, new PreferentialExecutingContext() { IsGive = true, GiveReason = giveReason, Accreditor = posWorker });

            Singleton<OrderEventMonitor>.Instance.OnItemPresented(orderItem);
        }

        /// <summary>
        /// 取消赠送商品。
        /// </summary>
        /// <param name="orderItem"></param>
        public void CancelFree(PosOrderItem orderItem)
        {
            // The same executor with IsGive false undoes the gift.
            ExecuteOneItemPreferential(orderItem, PreferentialType.MakePresentable, new PreferentialExecutingContext() { IsGive = false });

            Singleton<OrderEventMonitor>.Instance.OnItemPresentedCancelled(orderItem);
        }

        /// <summary>
        /// 将指定的订单条目设置为PLUS会员赠送。
        /// </summary>
        public void SetPlusMemberFree(PosOrderItem orderItem, PosWorker posWorker, string giveReason)
        {
            // The member goes in the context so the executor can check PLUS eligibility; no event
            // is raised here.
            ExecuteOneItemPreferential(orderItem, PreferentialType.PlusMemberGive, new PreferentialExecutingContext() { IsPlus = true, GiveReason = giveReason, Accreditor = posWorker, Member = EntireOrder.MemberInfo });


        }

        /// <summary>
        /// 取消指定订单条目的PLUS会员赠送。
        /// </summary>
        public void CancelPlusFree(PosOrderItem orderItem)
        {
            // Clears the PLUS gift with IsPlus false; no event is raised.
            ExecuteOneItemPreferential(orderItem, PreferentialType.PlusMemberGive, new PreferentialExecutingContext() { IsPlus = false, Member = EntireOrder.MemberInfo });
        }

        /// <summary>
        /// 应用会员。
        /// </summary>
        /// <param name="member"></param>
        public void ApplyMember(QueryMemberModel member)
        {
            // Points and card balance start with before and after values equal, taken from the
            // member's totals.
            Assert.NotNull(member, "会员参数不能为空");

            EntireOrder.MemberInfo = member;
            var orderInfo = EntireOrder.OrderInfo;
            orderInfo.Ismember = 1;
            orderInfo.MemberID = member.id;
            orderInfo.MemberlevelId = member.memberLevelId;
            orderInfo.Memberno = member.memberNo;
            orderInfo.Membername = member.mname;
            orderInfo.Membermobileno = member.mobile;
            orderInfo.Prepoint = member?.totalPoint ?? 0;
            orderInfo.Aftpoint = member?.totalPoint ?? 0;

            orderInfo.PreCardAmount = member?.totalBalanceAmount ?? 0;
            orderInfo.Aftamount = member?.totalBalanceAmount ?? 0;

            // Member prices need the member info set above; after recalculation the order is
            // summarized again and the selection clamped.
            RecalculateAllPreferentialsAndSummarize(false);
            SummarizeOrderData();
            EnsureSelectedItemIndexValid();
        }

        /// <summary>
        /// 取消会员。
        /// </summary>
        public void CancelMember()
        {
            //先取消已添加的PLUS会员赠送商品
            CancelPlusGiveProduct();
            // CancelPlusGiveProduct runs first because it checks MemberInfo, which is cleared
            // here.
            EntireOrder.MemberInfo = null;
            var orderInfo = EntireOrder.OrderInfo;
            // Member discount records are removed before recalculation, which rebuilds the records
            // anyway.
            EntireOrder.OrderDiscount.RemoveAll(x => x.PreferentialType == PreferentialType.Member);
            orderInfo.Ismember = 0;
            orderInfo.MemberID = 0;
            orderInfo.MemberlevelId = 0;
            orderInfo.Memberno = "";
            orderInfo.Membername = "";
            orderInfo.Membermobileno = "";
            // True makes member-priced rows repriced as ordinary rows instead of staying in the
            // ignored list.
            RecalculateAllPreferentialsAndSummarize(true);
            SummarizeOrderData();
            EnsureSelectedItemIndexValid();
        }

        private void CancelPlusGiveProduct()
        {
            // Loops over a copy because each DeleteOrderItem changes EntireOrder.OrderItems and
            // recalculates; deletion matches by ID, so the copies find the live rows.
            if (EntireOrder.MemberInfo != null && EntireOrder.MemberInfo.isPlusMember)
            {
                var itemList = OrderItemHelper.DuplicateOrderItems(EntireOrder.OrderItems);

                foreach (var item in itemList)
                {
                    if (item.isPlus)//之前新增的Plus会员赠送的商品
                    {
                        DeleteOrderItem(item, null);//如果取消会员就移除商品
                    }
                }
            }
        }

        /// <summary>
        /// 添加付款
        /// </summary>
        /// <param name="payDetail"></param>
        public PaymentPaidResult AddPayment(PayDetail payDetail)
        {
            // Rejects any further payment once the received amount (excluding trimming) reaches a
            // non-zero trimmed receivable, e.g. 50 received on 50 due.
            if (EntireOrder.FractionTrimedReceivableAmount != 0
                && (EntireOrder.ReceivedAmountFractionTrimedExcluded) >= EntireOrder.FractionTrimedReceivableAmount)
            {
                //附近金额刚好=应收
                throw new ServiceException("付款已足够，请勿多付");
            }

            // Only cash may exceed the amount due, since it can give change. Other methods over
            // the amount log the order and payment before throwing.
            if ((payDetail.PaymentMethod != MiveDorPaymentMethod.Cash) && payDetail.Amount > EntireOrder.FractionTrimedReceivableAmount)
            {
                //以防万一,可以看在界面上是否有赠送优惠（=0）。为了判断是整单优惠还是有赠送优惠导致的付款问题
                StringBuilder paymentResult = new StringBuilder();
                paymentResult.Append($"OrderInfo.TotalAmount={EntireOrder.OrderInfo.TotalAmount},");
                if (EntireOrder.OrderDiscount != null)
                {
                    paymentResult.Append("OrderDiscount:" + EntireOrder.OrderDiscount.ToJson() + ",");
                }
                paymentResult.Append("EntireOrder详细数据:" + EntireOrder.ToJson() + ",");
                paymentResult.Append("payDetail详细数据:" + payDetail.ToJson());
                _logger.Info(paymentResult.ToString());
                throw new ServiceException($"付款过多，待收[{EntireOrder.FractionTrimedReceivableAmount}]，但却付了[{payDetail.Amount}]");
            }

            // PrePay returns the full payment list, which replaces the order's list before the
            // totals are recomputed.
            IPayment payment = PaymentFactory.CreatePayment(payDetail.PaymentMethod);
            var payingContext = GetPayingContext();
            payingContext.PayMember = payDetail.PayMember;
            var result = payment.PrePay(payDetail, EntireOrder, payingContext);

            EntireOrder.OrderPays = result.AllOrderPays;
            RecalclatePaymentAmount();
            //如果是余额，扣减会员在线余额
            if (EntireOrder.IsMember)
            {
                // The in-memory balance is reduced only for balance payments made by the order's
                // own member. Proportional deductions reduce the general and gift balances
                // separately.
                if (EntireOrder.MemberInfo.id == payDetail.MemberId)
                {
                    if (payDetail.PaymentMethod == MiveDorPaymentMethod.Balance)
                    {
                        var cardDeductResult = payDetail.CardDeductResult;
                        if (cardDeductResult?.IsDeductedProportional == true)//如果是赠送余额的话
                        {
                            EntireOrder.MemberInfo.balanceAmount -= cardDeductResult.GeneralPaid;
                            EntireOrder.MemberInfo.giftAmount -= cardDeductResult.GiftPaid;
                        }
                        else
                        {
                            EntireOrder.MemberInfo.balanceAmount -= payDetail.Amount;
                        }
                    }
                }
            }

            // The event gets a pay record built with Paid status from the detail.
            var orderPay = OrderBuilder.BuildOrderPay(payDetail, EntireOrder.OrderInfo, PayStatus.Paid);
            Singleton<OrderEventMonitor>.Instance.OnPaid(orderPay);
            return result;
        }


        /// <summary>
        /// 重算订单付款明细，并更新会本级聚合属性（总找零、总已收）。
        /// </summary>
        private void RecalclatePaymentAmount()
        {
            // Received is the sum of successful payments. Change comes from the first cash payment
            // found and is left unchanged when there is none.
            EntireOrder.OrderInfo.Receivedamount = OrderPaymentHelper.GetAllSuccessfulAmount(EntireOrder.OrderPays);
            //只有一个现金才实际赋值
            var cashPay = EntireOrder.OrderPays.Find(o => o.PaymentMethod == MiveDorPaymentMethod.Cash);
            if (cashPay != null)
            {
                EntireOrder.OrderInfo.Changeamount = cashPay.ChangeAmount;
            }

            // Reported through ErrorAndNotify with the order serialized.
            if (EntireOrder.ReceivedAmountFractionTrimedExcluded > EntireOrder.FractionTrimedReceivableAmount)
            {
                //前往检查抹零金额与支付金额的比较问题
                ExceptionHandler.ErrorAndNotify($"数据错误，已收金额[{EntireOrder.ReceivedAmount}]大于了应收金额[{EntireOrder.ReceivableAmount}]，当前EntireOrder:{EntireOrder.ToJson()}");
            }
        }

        /// <summary>
        /// Null is ignored, which the lookup methods below rely on when nothing matches.
        /// </summary>
        public void DeletePayment(PosOrderPay orderPay)
        {
            if (orderPay == null)
            {
                return;
            }

            // Mirrors AddPayment: the member's balance is restored, split between general and gift
            // when the deduction was proportional.
            if (EntireOrder.MemberInfo?.id == orderPay.MemberId && orderPay.PaymentMethod == MiveDorPaymentMethod.Balance)
            {
                var cardDeductResult = orderPay.CardDeductResult;
                if (cardDeductResult?.IsDeductedProportional == true)//如果是赠送余额
                {
                    EntireOrder.MemberInfo.balanceAmount += cardDeductResult.GeneralPaid;
                    EntireOrder.MemberInfo.giftAmount += cardDeductResult.GiftPaid;
                }
                else
                {
                    EntireOrder.MemberInfo.balanceAmount += orderPay.Amount;
                }
            }
            // Totals are recomputed right after removal.
            ExecutePaymentAmountChangedAction(() => EntireOrder.OrderPays.Remove(orderPay));
            Singleton<OrderEventMonitor>.Instance.OnPayDeleted(orderPay);
        }

        public void DeletePaymentByType(MiveDorPaymentMethod paymentMethod)
        {
            // Only the first payment of this method is removed.
            var orderPay = EntireOrder.OrderPays.Find(o => o.PaymentMethod == paymentMethod);
            DeletePayment(orderPay);
        }
        public void DeletePaymentBySign(String paymentSign)
        {
            var orderPay = EntireOrder.OrderPays.Find(o => o.PayNo == paymentSign);
            DeletePayment(orderPay);
        }

        public void DeletePaymentByCouponNo(string CouponNo)
        {
            var orderPay = EntireOrder.OrderPays.Find(o => o.CouponNo == CouponNo);
            DeletePayment(orderPay);
        }

        private void ExecutePaymentAmountChangedAction(Action action)
        {
            action();
            RecalclatePaymentAmount();
        }

        public PayingContext GetPayingContext()
        {
            // A new context on each call; the payment method list is the one held by this pricer.
            var payingContext = new PayingContext()
            {
                AllPaymentMethods = _allPaymentMethods,
                FractionTrimMode = _orderConfig.FractionTrimMode,
                FractionTrimType = _orderConfig.FractionTrimType,
                OwnerMember = EntireOrder.MemberInfo
            };
            return payingContext;
        }

        /// <summary>
        /// 强制检验是否初始化了必须的内容，若未初始化则抛出异常。
        /// </summary>
        private void RequireInit()
        {
            // Fails for the Empty sentinel left by construction or by ResetOrderEmpty.
            if (EntireOrder == EntireOrder.Empty)
            {
                throw new ServiceException("请先初始化EntireOrder后再调用此操作");
            }
        }

        /// <summary>
        /// 清理自动化优惠对象，并进行同商品项合并。
        /// </summary>
        /// <returns></returns>
        private List<PosOrderItem> StripPreferentialsAndMergeItems(IEnumerable<PosOrderItem> automatableItems)
        {
            // 由于此处操作为重算优惠前的条目数据清理，需将原条目数据直接清理。
            foreach (var orderItem in automatableItems)
            {
                // 清理所有条码类型的对象
                OrderItemHelper.ClearItemAllPreferentials(orderItem);
            }

            // 分离出定价或变价的（非称重的单一定价品、非称重的金额变价品）
            var pricezedOrVolatileItems = automatableItems.Where(o => o.Weightway != 0 || o.PriceVolatile || !_allowSaleAccumulation || !o.CanUseCoupon);
            // Rows that are non-weighed, not price-volatile, allowed to accumulate and
            // coupon-usable are summed by spec ID; the preferentials of all rows were already
            // cleared above.
            var summableItelms = automatableItems.Except(pricezedOrVolatileItems);
            // Weighed, volatile and non-accumulating rows start the result as separate rows.
            var stripedOrderItems = new List<PosOrderItem>(pricezedOrVolatileItems);

            // 变价品按商品及单价进行合并
            var volatileGroups = stripedOrderItems.Where(o => o.PriceVolatile)
                .GroupBy(o => new { o.SpecID, o.Price }).ToList();
            // Volatile rows merge only when spec and price match, e.g. two rows of spec 7 at price
            // 3 with quantities 1 and 2 become one row of 3. The originals are removed by spec and
            // Saleprice.
            if (volatileGroups.Any())
            {
                foreach (var volatileGroup in volatileGroups)
                {
                    if (volatileGroup.Count() > 1)
                    {
                        var groupedVolatileItem = volatileGroup.First().AdaptClone();
                        var volatileQuantity = volatileGroup.Sum(o => o.TotalQuantity);
                        OrderItemHelper.ChangeOrderItemQuantity(groupedVolatileItem, volatileQuantity);
                        groupedVolatileItem.SortOrder = volatileGroup.First().SortOrder;
                        stripedOrderItems.RemoveAll(o => o.SpecID == groupedVolatileItem.SpecID && o.Saleprice == groupedVolatileItem.Saleprice);
                        stripedOrderItems.Add(groupedVolatileItem);
                    }
                }
            }

            // 对其内的可按单价汇总的，按照SpecId进行汇总（利用字典方式）
            foreach (var group in from o in summableItelms group o by o.SpecID)
            {
                // Example: three scans of spec 5 with quantity 1 become one cloned row of quantity
                // 3 carrying the first row's SortOrder.
                var groupedItem = group.First().AdaptClone();
                var orderedItemCountOfTheGroup = group.Sum(o => o.TotalQuantity);
                OrderItemHelper.ChangeOrderItemQuantity(groupedItem, orderedItemCountOfTheGroup);
                groupedItem.SortOrder = group.First().SortOrder;
                stripedOrderItems.Add(groupedItem);
            }

            // Sorting by SortOrder keeps merged rows at the place of their first scan.
            return stripedOrderItems.OrderBy(o => o.SortOrder).ToList();
        }

        /// <summary>
        /// 保存订单信息到本地。
        /// </summary>
        public void Save()
        {
            // Practice mode persists nothing.
            if (_saleConfig.IsPracticeModel)
            {
                return;
            }

            _orderManipulator.Save(EntireOrder);
        }

        /// <summary>
        /// 保存并结算订单。
        /// </summary>
        public void Settle()
        {
            if (_saleConfig.IsPracticeModel)
            {
                // Practice mode only stamps the finish time; no settlement, events or upload
                // follow.
                EntireOrder.OrderInfo.Finishdate = DateTime.Now.ToDateTimeString();
                return;
            }

            if (EntireOrder.OrderInfo.OrderType==SaleOrderType.Order)
            {
                // Sale orders get their paid totals recomputed before settling.
                RecalclatePaymentAmount();
            }

            var payingContext = GetPayingContext();
            var settledOrder = _orderManipulator.Settle(EntireOrder, payingContext);

            // The settled order replaces the current one. Sale orders raise a success event and
            // other orders a refund event, and the uploader is woken in both cases.
            EntireOrder = settledOrder;
            if (EntireOrder.OrderInfo.OrderType == SaleOrderType.Order)
            {
                Singleton<OrderEventMonitor>.Instance.OnOrderSuccess(settledOrder);
            }
            else {
                Singleton<OrderEventMonitor>.Instance.OnRefund(settledOrder);
            }

            //订单结算保存后，唤醒上传线程上传到服务端
            Singleton<SaleOrderUploader>.Instance.WakeUp();
        }

        /// <summary>
        /// 取消订单。
        /// </summary>
        public void Cancel()
        {
            // The order is cancelled in storage unless in practice mode; EntireOrder itself is not
            // reset here, and the event always fires.
            if (!_saleConfig.IsPracticeModel)
            {
                _orderManipulator.Cancel(EntireOrder);
            }

            var temp = EntireOrder;
            Singleton<OrderEventMonitor>.Instance.OnOrderCanceled(temp);
        }
    }
}
