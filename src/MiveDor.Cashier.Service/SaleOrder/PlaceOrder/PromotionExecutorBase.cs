/*
 * Applies one promotion scheme to point-of-sale order lines and splits them into lines the
 * promotion repriced and lines it left alone. ExecutePreferentialCore takes the scheme from the
 * context, and ExecuteScopeTemplate routes it by the scheme's scope. Each route sets aside lines
 * whose SpecID the scheme excludes and passes the rest to ApplyPromotionItemsOneByOne. That loop
 * walks the promotion items in collator order, asks a subclass-supplied decider for a special
 * price or percentage discount, and reprices copies of matching lines under a per-order quantity
 * limit. Lines used by one item leave the working list, so later items cannot reprice them.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Model.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// Subclasses supply PromotionMode and must override the Decide*PricingWay method for every
    /// scope their schemes use, because the base versions throw NotImplementedException.
    /// </summary>
    public abstract class PromotionExecutorBase : PreferentialExecutorBase
    {
        /// <summary>
        /// Used only for the debug message written when quantities from non-automatic preferential
        /// lines are counted against a promotion item's per-order limit.
        /// </summary>
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 返回本类型作用的促销方式
        /// </summary>
        /// <returns></returns>
        public abstract PromotionMode PromotionMode { get; }

        /// <summary>
        /// 返回本类型作用的优惠方式
        /// </summary>
        /// <returns></returns>
        public sealed override PreferentialType PreferentialType => PreferentialHelper.MapToPreferentialType(this.PromotionMode);

        /// <summary>
        /// 执行优惠的核心逻辑
        /// </summary>
        /// <param name="orderItems"></param>
        /// <returns></returns>
        protected sealed override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // The scheme has to arrive on the context; ValidationUtil.RequireNotNull guards the
            // case where the caller did not set it.
            PromotionScheme promotionScheme = context.PromotionScheme;
            ValidationUtil.RequireNotNull(promotionScheme, "参数错误，缺少促销方案");

            // The trace text is only built when trace logging is on, so the string interpolation
            // costs nothing otherwise.
            if (PricingLogger.IsTraceEnabled)
            {
                PricingLogger.Trace($"正在执行促销方案[{promotionScheme.PromotionId} {promotionScheme.PromotionName}]");
            }

            // The sealed core hands off to the overridable ExecutePromotionCore, so a subclass can
            // replace the whole promotion step while the scheme check and tracing still run first.
            return this.ExecutePromotionCore(promotionScheme, orderItems, context);
        }



        /// <summary>
        /// 执行指定促销方案的促销逻辑
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="orderItems"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected virtual PreferentialExecutedResult ExecutePromotionCore(PromotionScheme scheme, IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // By default, dispatch by scope, with this executor's own Decide*PricingWay methods as
            // the pricing deciders.
            return this.ExecuteScopeTemplate(scheme, orderItems, context);
        }

        #region 定价方式决策

        /// <summary>
        /// 决定货品范围的促销方案使用何种定价方式
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <param name="scheme"></param>
        /// <returns></returns>
        protected virtual PricingWayDecision DecideProductScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            // A subclass whose schemes use the SpecialProduct scope must override this. The
            // returned decision's CanApplyPreferential, PricingWayCategory and
            // PriceOrPercentageDiscount drive the pricing loop in ApplyPromotionItemsOneByOne.
            throw new NotImplementedException();
        }

        /// <summary>
        /// 决定分类范围的促销方案使用何种定价方式
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <param name="scheme"></param>
        /// <returns></returns>
        protected virtual PricingWayDecision DecideCategoryScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            // A subclass whose schemes use the Category scope must override this, in the same way
            // as the product-scope decider.
            throw new NotImplementedException();
        }

        /// <summary>
        /// 决定品牌范围的促销方案使用何种定价方式
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <param name="scheme"></param>
        /// <returns></returns>
        protected virtual PricingWayDecision DecideBrandScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            // A subclass whose schemes use the Brand scope must override this, in the same way as
            // the product-scope decider.
            throw new NotImplementedException();
        }

        /// <summary>
        /// 决定全局范围的促销方案使用何种定价方式
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <param name="scheme"></param>
        /// <returns></returns>
        protected virtual PricingWayDecision DecideGlobalScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            // A subclass whose schemes use the All scope must override this, in the same way as
            // the product-scope decider.
            throw new NotImplementedException();
        }
        #endregion

        /// <summary>
        /// 促销方案作用于订单明细后，如还需做其他处理，请在此完成
        /// </summary>
        /// <param name="promotionItem"></param>
        protected virtual void TheFinalPromotionTransformationActivity(PosOrderItem orderItem, PromotionItem promotionItem)
        {
            //什么也不干
        }


        #region 公共方法
        /// <summary>
        /// 依据限购数量进行折扣计算
        /// </summary>
        /// <param name="orderItem">订单明细</param>
        /// <param name="limitQtyPerOrder">每单限购数量</param>
        /// <param name="previousAppliedQuantity">已经折扣的数量</param>
        /// <param name="appliedQuantity">本次让利的数量</param>
        /// <param name="remaining">剩余无法让利的数量</param>
        protected static bool DecideAppliableQuantityWithLimit(PosOrderItem orderItem, decimal limitQtyPerOrder, decimal previousAppliedQuantity, out decimal appliedQuantity, out decimal remaining)
        {
            // A limit of zero or less means no limit. Example: limit 5, 3 already discounted and a
            // line of 4 give appliable 2, applied 2, remaining 2 and true. With 5 already
            // discounted, the method returns false, applied 0 and remaining 4.
            if (limitQtyPerOrder > 0)
            {
                var appliableQuantity = limitQtyPerOrder - previousAppliedQuantity;
                if (appliableQuantity > 0)
                {
                    //设置了每单促销数量限制
                    appliedQuantity = Math.Min(orderItem.TotalQuantity, appliableQuantity);
                    // Remaining is the part of the line beyond the limit. The caller turns it into
                    // a separate full-price line.
                    remaining = orderItem.TotalQuantity - appliedQuantity;
                }
                else
                {
                    //达到限购数
                    appliedQuantity = 0;
                    remaining = orderItem.TotalQuantity;
                    // False tells the caller to skip the line entirely; the out values still
                    // describe the whole line as unchanged.
                    return false;
                }
            }
            else
            {
                //没有设置每单促销数量限制
                appliedQuantity = orderItem.TotalQuantity; //可让利的数量就是购买数量
                // Without a limit, the method always returns true and the whole line is
                // discounted.
                remaining = 0; //没有剩余量
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 按照货品范围的促销方案计算优惠，通用逻辑已实现，保留此方法是为了允许子类重写
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="orderItems"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected PreferentialExecutedResult ApplyProductScopePromotionDefault(PromotionScheme scheme, IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // Takes the same route as the SpecialProduct branch of ExecuteScopeTemplate. It is
            // exposed so that an overriding subclass can fall back to it.
            return this.ApplyProductScopePromotion(scheme, orderItems, context, this.DecideProductScopePricingWay);
        }


        /// <summary>
        /// 指定范围的促销方案执行模板
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="orderItems"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected PreferentialExecutedResult ExecuteScopeTemplate(PromotionScheme scheme, IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // Each scope is given its own decider, so a subclass can price the same promotion item
            // differently depending on the scheme's scope.
            switch (scheme.Scope)
            {
                case ProductScope.All: //全局范围的促销方案
                    return this.ApplyGlobalScopePromotion(scheme, orderItems, context, this.DecideGlobalScopePricingWay);

                case ProductScope.Category: //品类范围的促销方案
                    return this.ApplyCategoryScopePromotion(scheme, orderItems, context, this.DecideCategoryScopePricingWay);

                case ProductScope.SpecialProduct: //货品范围的促销方案
                    return this.ApplyProductScopePromotion(scheme, orderItems, context, this.DecideProductScopePricingWay);

                case ProductScope.Brand: //品牌范围的促销方案
                    return this.ApplyBrandScopePromotion(scheme, orderItems, context, this.DecideBrandScopePricingWay);

                default:
                    // Any scope value other than these four is rejected with
                    // NotImplementedException rather than applied.
                    throw new NotImplementedException($"暂不支持[{scheme.Scope}]范围的促销");
            }
        }

        /// <summary>
        /// 处理指定商品的促销方案
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="originalOrderItems"></param>
        /// <param name="context"></param>
        /// <param name="pricingWayDecider"></param>
        /// <returns></returns>
        private PreferentialExecutedResult ApplyProductScopePromotion(PromotionScheme scheme, IList<PosOrderItem> orderItems, PreferentialExecutingContext context, Func<PromotionItem, PromotionScheme, PricingWayDecision> pricingWayDecider)
        {
            //被促销方案作用的订单明细
            var appliedItems = new List<PosOrderItem>();

            //未被促销方案作用的订单明细
            var remainingItems = new List<PosOrderItem>();

            //查找作用于该促销方案的所有订单明细
            List<PosOrderItem> originalOrderItems = FindIncludedOrderItems(scheme, orderItems, out var excludedItems);

            // Lines the scheme excludes go straight to the remaining list and never reach the
            // pricing loop.
            remainingItems.AddRange(excludedItems);

            // The collator is created from the scheme's scope. It decides both the order of the
            // promotion items and which order lines each item can reach.
            IScopeCollator scopeCollator = ScopeCollatorFactory.Create(scheme.Scope);
            this.ApplyPromotionItemsOneByOne(scheme, scopeCollator, pricingWayDecider, context, originalOrderItems, appliedItems, remainingItems);

            // appliedItems holds the repriced copies. remainingItems holds the excluded lines plus
            // whatever the loop left unpriced, including split-off remainders.
            return new PreferentialExecutedResult()
            {
                AppliedOrderItems = appliedItems,
                RemainingOrderItems = remainingItems
            };
        }

        /// <summary>
        /// Category scope runs the same steps as the product path; only the decider passed in
        /// differs.
        /// </summary>
        private PreferentialExecutedResult ApplyCategoryScopePromotion(PromotionScheme scheme, IList<PosOrderItem> orderItems, PreferentialExecutingContext context, Func<PromotionItem, PromotionScheme, PricingWayDecision> pricingWayDecider)
        {
            //被促销方案作用的订单明细
            var appliedItems = new List<PosOrderItem>();

            //未被促销方案作用的订单明细
            var remainingItems = new List<PosOrderItem>();

            //查找作用于该促销方案的所有订单明细
            List<PosOrderItem> originalOrderItems = FindIncludedOrderItems(scheme, orderItems, out var excludedItems);

            remainingItems.AddRange(excludedItems);

            IScopeCollator scopeCollator = ScopeCollatorFactory.Create(scheme.Scope);
            this.ApplyPromotionItemsOneByOne(scheme, scopeCollator, pricingWayDecider, context, originalOrderItems, appliedItems, remainingItems);

            return new PreferentialExecutedResult()
            {
                AppliedOrderItems = appliedItems,
                RemainingOrderItems = remainingItems
            };
        }

        /// <summary>
        /// 处理指定品牌的促销方案
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="originalOrderItems"></param>
        /// <param name="context"></param>
        /// <param name="pricingWayDecider"></param>
        /// <returns></returns>
        private PreferentialExecutedResult ApplyBrandScopePromotion(PromotionScheme scheme, IList<PosOrderItem> orderItems, PreferentialExecutingContext context, Func<PromotionItem, PromotionScheme, PricingWayDecision> pricingWayDecider)
        {
            //被促销方案作用的订单明细
            var appliedItems = new List<PosOrderItem>();

            //未被促销方案作用的订单明细
            var remainingItems = new List<PosOrderItem>();

            //查找作用于该促销方案的所有订单明细
            List<PosOrderItem> originalOrderItems = FindIncludedOrderItems(scheme, orderItems, out var excludedItems);

            remainingItems.AddRange(excludedItems);

            IScopeCollator scopeCollator = ScopeCollatorFactory.Create(scheme.Scope);
            // Brand-scope lines go through the same one-by-one loop, priced by the brand decider.
            this.ApplyPromotionItemsOneByOne(scheme, scopeCollator, pricingWayDecider, context, originalOrderItems, appliedItems, remainingItems);

            return new PreferentialExecutedResult()
            {
                AppliedOrderItems = appliedItems,
                RemainingOrderItems = remainingItems
            };
        }

        /// <summary>
        /// 处理整个订单也符合条件的情况
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="orderItems"></param>
        /// <param name="context"></param>
        /// <param name="pricingWayDecider"></param>
        /// <returns></returns>
        private PreferentialExecutedResult ApplyGlobalScopePromotion(PromotionScheme scheme, IList<PosOrderItem> orderItems, PreferentialExecutingContext context, Func<PromotionItem, PromotionScheme, PricingWayDecision> pricingWayDecider)
        {
            //被促销方案作用的订单明细
            var appliedItems = new List<PosOrderItem>();

            //未被促销方案作用的订单明细
            var remainingItems = new List<PosOrderItem>();

            //查找作用于该促销方案的所有订单明细
            List<PosOrderItem> originalOrderItems = FindIncludedOrderItems(scheme, orderItems, out var excludedItems);

            // Even the whole-order scope honours the scheme's excluded items before pricing.
            remainingItems.AddRange(excludedItems);

            IScopeCollator scopeCollator = ScopeCollatorFactory.Create(scheme.Scope);
            this.ApplyPromotionItemsOneByOne(scheme, scopeCollator, pricingWayDecider, context, originalOrderItems, appliedItems, remainingItems);

            return new PreferentialExecutedResult()
            {
                AppliedOrderItems = appliedItems,
                RemainingOrderItems = remainingItems
            };
        }
        #region 给货品应用厂家特价
        /// <summary>
        /// 给货品应用厂家特价
        /// </summary>
        /// <param name="orderItemToApply"></param>
        /// <param name="promotionItem"></param>
        /// <param name="perOrderLimit"></param>
        /// <param name="previousAppliedQuantity"></param>
        /// <param name="applied"></param>
        /// <param name="remaining"></param>
        private PosOrderItem TryApplySpecialPriceOrDiscountWithQuantityLimit(PosOrderItem orderItemToApply, PromotionItem promotionItem,
             decimal perOrderLimit, decimal previousAppliedQuantity, PreferentialPricingWayCategory pricingWayCategory,
            decimal priceOrPercentageDiscount, out bool applied, out decimal remaining)
        {
            // discount stays 0 on the special-price path, so the preferential record receives a
            // zero rate there.
            decimal discountedPrice, discount = 0;

            //修改为按公斤购买的时候每次只能增减0.5,所以公斤的限购和厂家特价与计件的是不一样的
            if (ShareData.ProductShowInfo.IsCheckShowWeightUnit && orderItemToApply.Weightway == 1)
            {
                // When the weight-unit display flag is on and Weightway is 1, the limit is
                // doubled; for example, a limit of 3 becomes 6 after RoundQuantity.
                perOrderLimit = PriceHelper.RoundQuantity(perOrderLimit * 2);
            }

            if (pricingWayCategory == PreferentialPricingWayCategory.SpecialPrice)
            {
                discountedPrice = priceOrPercentageDiscount;

                if (ShareData.ProductShowInfo.IsCheckShowWeightUnit && orderItemToApply.Weightway == 1)
                {
                    // For such lines the special price is halved; for example, 20 becomes 10 after
                    // RoundPrice.
                    discountedPrice = PriceHelper.RoundPrice(discountedPrice / 2);
                }

                // A special price that is not below the line's Saleprice gives no benefit, so the
                // line is left untouched with its full quantity as remaining.
                if (discountedPrice >= orderItemToApply.Saleprice)
                {
                    applied = false;
                    remaining = orderItemToApply.TotalQuantity;
                    return null;
                }
            }
            else
            {
                discount = priceOrPercentageDiscount;
                // The discount value is a percentage. The new unit price is computed from the
                // line's current Price by PriceHelper.
                discountedPrice = PriceHelper.ComputeDiscountedPrice(orderItemToApply.Price, discount);

                // A discounted price that is not below the current Price is rejected in the same
                // way as an unhelpful special price.
                if (discountedPrice >= orderItemToApply.Price)
                {
                    applied = false;
                    remaining = orderItemToApply.TotalQuantity;
                    return null;
                }
            }
            //设置每单促销份数
            var didApplied = DecideAppliableQuantityWithLimit(orderItemToApply, perOrderLimit, previousAppliedQuantity, out decimal appliedQuantity, out remaining);

            // The limit for this promotion item and spec is already used up; remaining already
            // holds the full quantity.
            if (!didApplied)
            {
                //已达限购数，无法让利
                applied = false;
                return null;
            }

            //数量设置
            if (orderItemToApply.TotalQuantity != appliedQuantity)
            {
                // The copy is cut down to the limited quantity before repricing, so the new price
                // applies only to that quantity.
                OrderItemHelper.ChangeOrderItemQuantity(orderItemToApply, appliedQuantity);
            }

            //单价设置
            var oldPrice = orderItemToApply.Price;
            // The old price and amount are captured before repricing so the preferential record
            // can show the difference. The discount handed on is divided by 100, so 80 becomes
            // 0.8.
            var oldAmount = orderItemToApply.Amount;
            //公斤的时候不让他四舍五入
            OrderItemHelper.ChangeOrderItemPrice(orderItemToApply, discountedPrice, false);
            //附加优惠方式
            this.AppendPromotionPreferential(orderItemToApply, oldPrice, oldAmount, promotionItem, discount / 100);

            // The returned line is the same duplicate that was passed in, now repriced and marked
            // as promoted.
            applied = true;
            return orderItemToApply;
        }

        /// <summary>
        /// 基于特价的定价策略几乎是通用的，所以提供一个预制的实现
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <returns></returns>
        protected PricingWayDecision DecideWithSpecialPrice(PromotionItem promotionItem)
        {
            // PriceOrPercentageDiscount carries the item's SpecialPrice as an absolute unit price,
            // not a percentage. Subclasses can return this from a Decide*PricingWay override.
            return new PricingWayDecision()
            {
                PricingWayCategory = PreferentialPricingWayCategory.SpecialPrice,
                PriceOrPercentageDiscount = promotionItem.SpecialPrice
            };
        }
        #endregion

        /// <summary>
        /// 按照指定的范围分派优惠逻辑，每次让利一个促销方案
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="scopeProcessor"></param>
        /// <param name="pricingWayDecider"></param>
        /// <param name="context"></param>
        /// <param name="appliableOrderItems"></param>
        /// <param name="appliedItems"></param>
        /// <param name="remainingItems"></param>
        private void ApplyPromotionItemsOneByOne(PromotionScheme scheme, IScopeCollator scopeCollator, Func<PromotionItem, PromotionScheme, PricingWayDecision> pricingWayDecider, PreferentialExecutingContext context, List<PosOrderItem> appliableOrderItems, List<PosOrderItem> appliedItems, List<PosOrderItem> remainingItems)
        {
            // FindIncludedPromotionItems is virtual; by default it returns the scheme's
            // IncludedItems unchanged.
            List<PromotionItem> promotionItems = FindIncludedPromotionItems(scheme);
            List<PromotionItem> sortedItems = scopeCollator.SortPromotionItems(promotionItems);
            // orderItems is the same list object as appliableOrderItems, which the callers build
            // fresh through FindIncludedOrderItems. The loop inserts lines into it and removes
            // lines from it, and whatever is left at the end becomes remaining.
            List<PosOrderItem> orderItems = appliableOrderItems;
            // Keys combine promotion item Id and SpecID. The map lives for one scheme run, so a
            // limit is shared by every line of the same spec within this run.
            Dictionary<string, decimal> quantityLimitMap = new Dictionary<string, decimal>();//用来记录促销方案中每个item在该促销中限量销售了多少

            foreach (PromotionItem promotionItem in sortedItems)
            {
                // Once every line has been used, the remaining promotion items are skipped.
                if (orderItems.IsNullOrEmpty()) break; //没有订单明细可供优惠

                List<PosOrderItem> scopedOrderItems = scopeCollator.GetScopedOrderItems(orderItems, promotionItem);
                // The default filter keeps only lines whose SpecID equals the promotion item's
                // SpecId.
                scopedOrderItems = this.FilterScopedOrderItems(scopedOrderItems, promotionItem, scheme);

                if (scopedOrderItems.IsNullOrEmpty()) continue; //没有符合条件的

                //计算共用越有越享的规则，订单明细最多享受一次促销
                //根据不同的促销范围做处理
                PricingWayDecision pricingWayDecision = pricingWayDecider.Invoke(promotionItem, scheme);
                // The decider can veto an item, in which case its scoped lines stay available for
                // later items.
                if (pricingWayDecision.CanApplyPreferential == false) continue; //该商品不能用该优惠

                // A discount must lie strictly between 0 and 100; values of 0, 100 or outside that
                // range are skipped rather than applied.
                if (pricingWayDecision.PricingWayCategory == PreferentialPricingWayCategory.Discount
                    && (pricingWayDecision.PriceOrPercentageDiscount <= 0 || pricingWayDecision.PriceOrPercentageDiscount >= 100))
                {
                    //折扣传值限制0~100
                    continue;
                }

                // Raw lines collected here are removed from the working list after every scoped
                // line is handled, so later promotion items do not see them.
                var affectedOrderItems = new List<PosOrderItem>(); //后续需要从订单明细中删除的
                // A LimitQty of zero or less means unlimited, which matches
                // DecideAppliableQuantityWithLimit.
                bool hasLimitQtyPerOrder = promotionItem.LimitQty > 0; //是否设置了每单限量

                if (hasLimitQtyPerOrder)
                {
                    scopedOrderItems = scopedOrderItems.OrderBy(o => o.SortOrder).ToList();
                    //反查买赠促销,这个主菜品需要扣除掉买赠要限量的份数
                    if (context.NonAutoPreferentialOrderItems.IsNotNullAndEmpty())
                    {
                        // Non-automatic preferential lines that share this promotion item are
                        // counted against its limit first, so the lines priced here get only what
                        // is left. For example, a limit of 3 with a shared line of 1 leaves 2.
                        context.NonAutoPreferentialOrderItems.FindAll(item => item.PreferentialShareds.IsNotNullAndEmpty() && item.PreferentialShareds.Exists(shared => shared.PromotionItemId == promotionItem.Id))
                                                             .ForEach(item =>
                                                              {
                                                                  // The key uses the shared line's own SpecID, so it
                                                                  // only reduces the allowance for lines of that spec.
                                                                  string key = BuildUniquePromotionQuantityLimitKey(promotionItem, item);
                                                                  AddOrIncreaseLimitQuantity(quantityLimitMap, key, item.TotalQuantity);

                                                                  if (_logger.IsDebugEnabled)
                                                                  {
                                                                      _logger.Debug($"促销方案[{promotionItem.PromotionName}]的明细[SpecId={promotionItem.SpecId}, id={promotionItem.Id}]限量销售，且非自动优惠的订单明细里包含了享受该促销的项，整单限量包含了该数量：{item.TotalQuantity}");
                                                                  }
                                                              });
                    }
                }

                foreach (PosOrderItem rawOrderItem in scopedOrderItems)
                {
                    // The raw line is copied before any change, so the raw line stays intact for
                    // splitting off the remainder and for removal by Id.
                    PosOrderItem orderItemToApply = OrderItemHelper.DuplicateOrderItem(rawOrderItem);

                    //获取每单限购数
                    decimal limitQtyPerOrder = promotionItem.LimitQty;

                    // This stays 0 when there is no limit, since the limit check ignores it then.
                    decimal previousAppliedQuantity = 0; //促销方案/item已经减价的数量

                    string quantityLimitKey = null;
                    if (hasLimitQtyPerOrder)
                    {
                        quantityLimitKey = BuildUniquePromotionQuantityLimitKey(promotionItem, rawOrderItem);
                        // Reads how much of this item's limit earlier lines of the same spec, or
                        // seeded non-automatic lines, have already used.
                        previousAppliedQuantity = quantityLimitMap.ContainsKey(quantityLimitKey) ? quantityLimitMap[quantityLimitKey] : 0;
                    }

                    //按照定价方式，应用优惠
                    PosOrderItem appliedOrderItem =
                        this.TryApplySpecialPriceOrDiscountWithQuantityLimit(
                                 orderItemToApply,
                                 promotionItem,
                                 limitQtyPerOrder, previousAppliedQuantity, pricingWayDecision.PricingWayCategory, pricingWayDecision.PriceOrPercentageDiscount ,
                                 out bool applied, out decimal remaining);

                    // An unapplied line is not queued for removal, so it stays in the working list
                    // for later promotion items and otherwise ends up in remaining.
                    if (!applied) continue; //没有让利，处理下一个

                    if (hasLimitQtyPerOrder)
                    {
                        //加上其中让利的数量
                        decimal sumQuantity = appliedOrderItem.TotalQuantity;
                        // The applied copy's quantity is added after pricing, so the next line of
                        // the same spec sees a smaller allowance.
                        AddOrIncreaseLimitQuantity(quantityLimitMap, quantityLimitKey, sumQuantity);
                    }

                    //被促销影响的订单明细
                    appliedItems.Add(appliedOrderItem);

                    //记录没有被促销影响的订单明细
                    if (remaining > 0)
                    {
                        //原订单行中剩余部分应当作为原价商品的订单行处理
                        PosOrderItem remainingOrderItem = OrderItemHelper.CloneNewOrderItemByQuantity(rawOrderItem, remaining);
                        // The leftover quantity becomes a new line in the working list and is not
                        // itself queued for removal.
                        orderItems.Insert(scopedOrderItems.IndexOf(rawOrderItem), remainingOrderItem); //插入到原始订单行的位置
                    }

                    // The raw line is replaced by its repriced copy and any split-off remainder,
                    // so the raw line itself is queued for removal.
                    affectedOrderItems.Add(rawOrderItem); //记录后续要删除的被促销影响的订单明细
                }

                //从原始列表中移除本促销方案项作用的订单明细，让下一个促销项不能再作用这些明细
                OrderItemHelper.RemoveRangeById(orderItems, affectedOrderItems);
            }

            // Lines no promotion item repriced, plus leftover remainders, are passed back as
            // remaining.
            if (orderItems.Any())
            {
                remainingItems.AddRange(orderItems);
            }
        }

        private static void AddOrIncreaseLimitQuantity(Dictionary<string, decimal> quantityLimitMap, string quantityLimitKey, decimal totalQuantity)
        {
            // Adds to an existing total or starts a new one, so seeded quantities and applied
            // quantities accumulate under one key.
            if (quantityLimitMap.ContainsKey(quantityLimitKey))
            {
                quantityLimitMap[quantityLimitKey] += totalQuantity;
            }
            else
            {
                quantityLimitMap[quantityLimitKey] = totalQuantity;
            }
        }

        private static string BuildUniquePromotionQuantityLimitKey(PromotionItem promotionItem, PosOrderItem rawOrderItem)
        {
            // For example, promotion item Id 7 and SpecID 12 give the key "7_12".
            return $"{promotionItem.Id}_{rawOrderItem.SpecID}";
        }

        #region 查找参与促销的货品或订单明细

        protected virtual List<PromotionItem> FindIncludedPromotionItems(PromotionScheme scheme)
        {
            // By default every included item takes part; subclasses may narrow or reorder this
            // list.
            return scheme.IncludedItems;
        }

        /// <summary>
        /// 过滤在该范围内应当处理的订单明细
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        protected virtual List<PosOrderItem> FilterScopedOrderItems(List<PosOrderItem> scopedOrderItems, PromotionItem promotionItem, PromotionScheme scheme)
        {
            var processingOrderItems = new List<PosOrderItem>();

            foreach (PosOrderItem orderItemToCheck in scopedOrderItems)
            {
                // Matching is by spec id alone, so several lines of the same spec all qualify.
                if (orderItemToCheck.SpecID == promotionItem.SpecId) processingOrderItems.Add(orderItemToCheck);
            }

            return processingOrderItems;
        }

        /// <summary>
        /// 按照促销方案的指定，查找作用于该方案的订单明细
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="source"></param>
        /// <param name="excludedOrderItems"></param>
        /// <returns></returns>
        protected static List<PosOrderItem> FindIncludedOrderItems(PromotionScheme scheme, IList<PosOrderItem> source, out List<PosOrderItem> excludedOrderItems)
        {
            // With no exclusions, the method returns a copy of the whole input and an empty
            // excluded list, never null.
            if (scheme.ExcludedItems.IsNullOrEmpty())
            {
                excludedOrderItems = new List<PosOrderItem>(); //非空
                return source.ToList();
            }

            // Exclusions are keyed by SpecId, and order lines are matched against them by SpecID.
            Dictionary<long, PromotionItem> excludedMap = scheme.ExcludedItems.ToDictionaryUnique(o => o.SpecId, o => o);
            excludedOrderItems = source.FindAll(o => excludedMap.ContainsKey(o.SpecID)).ToList();
            // The result is a new list, so callers may insert and remove lines without touching
            // the source.
            return source.Except(excludedOrderItems).ToList();
        }
        protected static List<PosOrderItem> FindIncludedOrderItems(PromotionScheme scheme, IList<PosOrderItem> source)
        {
            // This overload is for callers that only need the included lines and discard the
            // excluded ones.
            return FindIncludedOrderItems(scheme, source, out _);
        }
        #endregion

        #region 优惠明细快照
        /// <summary>
        /// 附加促销优惠的优惠日志 - 对活动和特价适用
        /// </summary>
        /// <param name="orderItem"></param>
        /// <param name="prePrice"></param>
        /// <param name="preAmount"></param>
        /// <param name="promotionItem"></param>
        /// <param name="discount"></param>
        protected void AppendPromotionPreferential(PosOrderItem orderItem, decimal prePrice, decimal preAmount, PromotionItem promotionItem = null, decimal discount = 0)
        {
            // AppendPreferential runs first, then the promotion flags are set, then the hook runs,
            // so the hook sees a line already marked as promoted.
            this.AppendPreferential(orderItem, prePrice, preAmount, promotionItem, discount);
            this.SetPromotionApplied(orderItem, promotionItem);
            this.TheFinalPromotionTransformationActivity(orderItem, promotionItem); //做最后的收尾操作，收尾方法一定要放在偏离设置之后
        }

        /// <summary>
        /// 附加隐含的优惠方式 - 对于买赠，满赠等适用
        /// </summary>
        /// <param name="orderItem">订单明细</param>
        /// <param name="promotionItem">因作用而产生优惠的促销方案项</param>
        protected void AppendImplicitPromotionPreferential(PosOrderItem orderItem, PromotionItem promotionItem)
        {
            // No price is changed here; the line is only flagged, as for gift lines whose benefit
            // is implicit.
            orderItem.IsImplicitPreferential = true; //标记为隐含式优惠
            this.SetPreferential(orderItem); //标记为优惠
            this.SetPromotionApplied(orderItem, promotionItem); //标记为促销影响过的订单明细
        }

        protected void SetPromotionApplied(PosOrderItem orderItem, PromotionItem promotionItem)
        {
            orderItem.IsPromotion = true; //活动标识
            // Only the first promotion to touch a line records its mode; later promotions keep
            // that value.
            if (orderItem.PromotionMode == PromotionMode.None) //此值最重要
            {
                orderItem.PromotionMode = this.PromotionMode;
            }
            // The flags are combined with AND, so once any promotion forbids coupons or points,
            // they stay forbidden on the line.
            orderItem.CanUseCoupon = orderItem.CanUseCoupon && promotionItem.AllowUseCoupon; //优惠券
            orderItem.CanRewardPoint = orderItem.CanRewardPoint && promotionItem.AllowRewardPoint; //积分
        }
        #endregion
    }
}
