/*
 * Selects and orders the promotion schemes that can apply to a POS basket, and also answers
 * related lookups for price comparison, price-device notices and conflicting order items.
 * FindAndSortAvailablePromotions clones each scheme with fresh item lists and trims items to the
 * basket's specs, category paths and brands. It drops schemes left with no scope item or failing
 * the date, time-slot, weekday, member or activity checks, then sorts by ScopePriority and
 * ConfirmDate. It then walks the ranged schemes in that order: the first scheme to claim a
 * Mode/Scope/id key keeps it, later schemes lose their matching items, and schemes left empty are
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Diagnostics;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Monitoring;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Promotion;
using static MiveDor.Cashier.Infrastructure.Extensions.ObjectExtensions;
using PromotionScheme = MiveDor.Cashier.Model.Promotion.PromotionScheme;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// Stateless static helper; its only shared state is the ScopePriority list, which
    /// MapScopePriority reads to order schemes.
    /// </summary>
    public class PromotionApplyHelper
    {
        /// <summary>
        /// 促销范围优先级顺序
        /// </summary>
        public static readonly List<ProductScope> ScopePriority = new List<ProductScope>()
        {
            ProductScope.SpecScope //--当同个购物篮下同时设置"指定款式"和"整单"或者"指定商品属性"范围的促销，优先处理"指定款式"的促销。
            , ProductScope.Category //--按商品类别（包括商品属性范围、品牌范围），商品类别优先。
            , ProductScope.Brand  // -- 其次是品牌优先，促销范围是品牌的优先按品牌促销；
            , ProductScope.OrderScope //--再次是整单促销；促销范围是整单的排在最后执行，如果返回的结果表明影响了其他更具体的促销目标，那么取消整单促销。
        };
        /// <summary>
        /// 从会员信息、购物篮信息、适用时间来处理促销优先级
        /// </summary>
        /// <param name="readonlySource"></param>
        /// <param name="targetMemberLevelId">目标会员身份令牌Id，即身份、级别Id</param>
        /// <param name="orderItems">购物篮下的交易记录</param>
        /// <returns>满足当前优先顺序的优先级排序后可用促销清单</returns>
        public static List<PromotionScheme> FindAndSortAvailablePromotions(List<PromotionScheme> readonlySource, long targetMemberLevelId = 0, List<PosOrderItem> orderItems = null)
        {
            // A null or empty source yields a new empty list, not the source itself.
            if (readonlySource.IsNullOrEmpty())
                return new List<PromotionScheme>();


            // If an exception is caught, the method returns this variable as it stands: the
            // caller's source list if the failure came before it is reassigned, otherwise the list
            // built so far.
            List<PromotionScheme> finalPromotionOrders = readonlySource;
            try
            {
                // The stopwatch exists only when tracing is enabled; every later use goes through
                // ?. so no timing is done otherwise.
                PeriodStopwatch sw = null;
                if (PricingLogger.IsTraceEnabled)
                {
                    sw = new PeriodStopwatch("促销优先级排序");
                    sw.Start();
                }

                //--对于类别范围取得正确的处理顺序
                HashSet<long> orderedSpecIds = new HashSet<long>();
                HashSet<string> orderedCategorySet = new HashSet<string>();
                HashSet<long> orderedBrandIds = new HashSet<long>();
                // Collects the distinct spec ids, category paths and brand ids in the basket; with
                // a null basket the sets stay empty and are passed on as they are.
                orderItems?.ForEach(o =>
                {
                    orderedSpecIds.Add(o.SpecID);
                    orderedCategorySet.Add(o.CategoryPath);
                    orderedBrandIds.Add(o.BrandID);
                });
                // Category matching is a prefix test rather than an exact lookup, so the paths are
                // scanned with List.Exists instead of a hash lookup.
                List<string> orderedCategoryPaths = orderedCategorySet.ToList();
                List<PromotionScheme> sortedCopiesToWorkOn = new List<PromotionScheme>();
                List<PromotionScheme> copiesWorkedOn = new List<PromotionScheme>();
                foreach (PromotionScheme scheme in readonlySource)
                {
                    string promotionSchemeTag = GetPromotionTag(scheme);
                    // Later steps remove items from the copy's lists, so the caller's schemes are
                    // not trimmed; the PromotionItem objects themselves are shared between source
                    // and copy.
                    PromotionScheme schemeCopy = scheme.AdaptClone();
                    switch (scheme.Scope)
                    {
                        case ProductScope.OrderScope:
                            //--整单范围逐个计算即可
                            schemeCopy.AllItems = scheme.AllItems.Select(o => o).ToList();
                            schemeCopy.IncludedItems = scheme.IncludedItems.Select(o => o).ToList();
                            schemeCopy.ExcludedItems = scheme.ExcludedItems.Select(o => o).ToList();
                            break;
                        case ProductScope.Category:
                            //--类别范围--需要按顺序给促销明细排序
                            schemeCopy.AllItems = FindOrderedPromotionItemsByCategory(scheme.AllItems, orderedCategoryPaths);
                            schemeCopy.IncludedItems = FindOrderedPromotionItemsByCategory(scheme.IncludedItems, orderedCategoryPaths);
                            schemeCopy.ExcludedItems = FindOrderedPromotionItemsByCategory(scheme.ExcludedItems, orderedCategoryPaths);
                            // A category scheme is discarded when no included item is still a
                            // category-level row; the same per-scope test is repeated in the final
                            // rebuild after suppression.
                            if (!schemeCopy.IncludedItems.Exists(IsCatetoryScopeItem))
                            {
                                //促销中剔除处理后，没有该范围内的商品了
                                if (PricingLogger.IsTraceEnabled)
                                {
                                    PricingLogger.Trace("由于" + promotionSchemeTag + "范围为类别级，但已无类别明细，属无效方案，已移除");
                                }
                                continue;
                            }
                            break;
                        case ProductScope.SpecScope:
                            //--商品范围--需要按顺序给款式明细排序
                            schemeCopy.AllItems = FindOrderedPromotionItemsBySpec(scheme.AllItems, orderedSpecIds);
                            schemeCopy.IncludedItems = FindOrderedPromotionItemsBySpec(scheme.IncludedItems, orderedSpecIds);
                            schemeCopy.ExcludedItems = FindOrderedPromotionItemsBySpec(scheme.ExcludedItems, orderedSpecIds);
                            if (!schemeCopy.IncludedItems.Exists(IsProductScopeItem))
                            {
                                //促销中剔除处理后，没有该范围内的商品了
                                if (PricingLogger.IsTraceEnabled)
                                {
                                    PricingLogger.Trace("由于" + promotionSchemeTag + "范围为商品级，但已无商品明细，属无效方案，已移除");
                                }
                                continue;
                            }
                            break;
                        case ProductScope.Brand:
                            //--品牌范围--需要按顺序给品牌明细排序
                            schemeCopy.AllItems = FindOrderedPromotionItemsByBrand(scheme.AllItems, orderedBrandIds);
                            schemeCopy.IncludedItems = FindOrderedPromotionItemsByBrand(scheme.IncludedItems, orderedBrandIds);
                            schemeCopy.ExcludedItems = FindOrderedPromotionItemsByBrand(scheme.ExcludedItems, orderedBrandIds);
                            if (!schemeCopy.IncludedItems.Exists(IsBrandScopeItem))
                            {
                                //促销中剔除处理后，没有该范围内的商品了
                                if (PricingLogger.IsTraceEnabled)
                                {
                                    PricingLogger.Trace("由于" + promotionSchemeTag + "范围为品牌级，但已无品牌明细，属无效方案，已移除");
                                }
                                continue;
                            }
                            break;
                    }
                    // A scheme whose scope matches none of the cases falls through the switch and
                    // is kept with the item lists AdaptClone produced.
                    copiesWorkedOn.Add(schemeCopy);
                }

                sw?.AddPeriodAndSetNextStart("克隆促销供算法使用");

                // Checks run in order and only the first failing one is logged; a scheme is kept
                // only when every check that applies to its mode passes.
                foreach (PromotionScheme scheme in copiesWorkedOn)
                {
                    string promotionSchemeTag = GetPromotionTag(scheme);
                    // Red-envelope and coupon modes skip the date and weekday checks and are
                    // instead validated by ActivityApplyHelper further down.
                    if (!CheckActivityOfPromotionScheme(scheme.Mode) //--红包作为营销促销，不需要传入和校验该条件
                        && !ApplyConditionHelper.IsTimeAvailableNow(TimeLimitType.Date, scheme.PromotionStartDate, scheme.PromotionEndDate))
                    {
                        //--判断日期是否在这个促销期间内
                        if (PricingLogger.IsTraceEnabled)
                        {
                            PricingLogger.Trace("方案过滤--" + promotionSchemeTag + "由于不在可用日期内，已被移除");
                        }
                    }
                    else if (scheme.Mode == PromotionMode.CommodityScopeMarkDown
                             && !ApplyConditionHelper.IsTimePeriodAvailableNow(scheme.PromotionStartTime,
                                 scheme.PromotionEndTime))
                    {
                        //--判断是否在这期间的某个时段内
                        if (PricingLogger.IsTraceEnabled)
                        {
                            PricingLogger.Trace("方案过滤--" + promotionSchemeTag + "由于不在可用时段内，已被移除");
                        }
                    }
                    else if (!CheckActivityOfPromotionScheme(scheme.Mode) //--红包作为营销促销，不需要传入和校验该条件
                             && !ApplyConditionHelper.IsWeekDayAvailable(scheme.PromotionWeekday))
                    {
                        //--判断是否在合适的星期几
                        if (PricingLogger.IsTraceEnabled)
                        {
                            PricingLogger.Trace("方案过滤--" + promotionSchemeTag + "由于不在可用星期日子内，已被移除");
                        }
                    }
                    else if (!ApplyConditionHelper.IsMemberwiseAvailable(targetMemberLevelId, scheme.OnlyMemberFlag,
                                 scheme.MemberLevelALL, scheme.MemberLevelIds))
                    {
                        //--判断当前会员级别是否合适该促销下的交易明细
                        if (PricingLogger.IsTraceEnabled)
                        {
                            PricingLogger.Trace("方案过滤--" + promotionSchemeTag + "由于会员群体不适用，已被移除");
                        }
                    }
                    else if (CheckActivityOfPromotionScheme(scheme.Mode)
                             && !ActivityApply.ActivityApplyHelper.CheckCanUseActivityOfPromotionScheme(scheme))
                    {
                        //--判断营销类的促销方案是否允许使用
                        if (PricingLogger.IsTraceEnabled)
                        {
                            PricingLogger.Trace("方案过滤--" + promotionSchemeTag + "由于营销类促销不允许使用，已被移除");
                        }
                    }
                    else
                    {
                        sortedCopiesToWorkOn.Add(scheme);
                    }
                }

                //存取各范围促销
                sortedCopiesToWorkOn = SortPromotions(sortedCopiesToWorkOn);
                sw?.AddPeriodAndSetNextStart("有效性过滤");

                //--经过压单检测的促销方案，将被用在优先级排序中
                finalPromotionOrders = new List<PromotionScheme>();

                //--所有压单检测中发现已被处理的促销单品全局标识
                HashSet<string> globalProcessedItemKeys = new HashSet<string>();
                //--已被合并消除的促销单品集合，最后需要根据被合并消除的促销单品集合来删除相关联的方案
                List<PromotionItem> allItemsToRemove = new List<PromotionItem>();
                // Order-scope schemes take no part in suppression. Ranged schemes are visited in
                // sorted order, so a spec scheme claims its keys before category and brand
                // schemes, and within one scope the later ConfirmDate claims first.
                var rangedSchemes = sortedCopiesToWorkOn.FindAll(o => o.Scope != ProductScope.OrderScope);
                foreach (PromotionScheme scheme in rangedSchemes)
                {
                    //--先监测品类、款式促销方案，然后监察商品类别促销方案
                    string schemeTag = GetPromotionTag(scheme);
                    List<PromotionItem> currentSchemeProductItems = new List<PromotionItem>();
                    if (scheme.Scope == ProductScope.SpecScope)
                    {
                        currentSchemeProductItems = scheme.IncludedItems.FindAll(IsProductScopeItem);
                    }
                    else if (scheme.Scope == ProductScope.Category)
                    {
                        currentSchemeProductItems = scheme.IncludedItems.FindAll(IsCatetoryScopeItem);
                    }
                    else if (scheme.Scope == ProductScope.Brand)
                    {
                        currentSchemeProductItems = scheme.IncludedItems.FindAll(IsBrandScopeItem);
                    }
                    //--把出现该与被免单检测的出现重复范围的方案的单品明细进行分组
                    var groupOfCurrentProductItems = currentSchemeProductItems.GroupBy(o => BuildProductItemKey(scheme, o));
                    // Items are grouped by key, so several items of one scheme that share a key
                    // are kept or dropped together, and a scheme never collides with its own keys.
                    foreach (var group in groupOfCurrentProductItems)
                    {
                        // Example: two DirectDiscount spec schemes both include SpecId 42 and both
                        // yield key DirectDiscount_SpecScope_42. The first one visited adds the
                        // key and keeps its item; the second finds the key here and queues its
                        // item for removal. A TimeDiscount scheme on SpecId 42 has a different key
                        // and is unaffected.
                        if (globalProcessedItemKeys.Contains(group.Key))
                        {
                            foreach (var sameProductItemToRemove in @group)
                            {
                                allItemsToRemove.Add(sameProductItemToRemove);
                                if (PricingLogger.IsTraceEnabled)
                                {
                                    PricingLogger.Trace($"根据压单规则，剔除{schemeTag}的明细[{sameProductItemToRemove.Id}_SpecId:{sameProductItemToRemove.SpecId}_CategoryId:{sameProductItemToRemove.CategoryId}_BrandId:{sameProductItemToRemove.BrandId}]");
                                }
                            }
                            continue;
                        }
                        globalProcessedItemKeys.Add(group.Key);
                        foreach (var sameProductItem in @group)
                        {
                            if (PricingLogger.IsTraceEnabled)
                            {
                                PricingLogger.Trace($"根据压单规则，保留{schemeTag}的明细[{sameProductItem.Id}_SpecId:{sameProductItem.SpecId}_CategoryId:{sameProductItem.CategoryId}_BrandId:{sameProductItem.BrandId}]");
                            }
                        }
                    }
                }

                // Queued removals are applied in one pass per PromotionId, to the first scheme in
                // the sorted list that carries that id.
                foreach (var group in allItemsToRemove.GroupBy(o => o.PromotionId))
                {
                    PromotionScheme sameScheme = sortedCopiesToWorkOn.Find(o => o.PromotionId == group.Key);
                    if (sameScheme != null)
                    {
                        RemoveSameIncludedItems(sameScheme,@group.ToList());
                    } 
                }
                //--以上循环已经把单品信息按顺序已经挤压完毕，当前规则下需要清理相关联的营销信息
                for (int i = 0; i < sortedCopiesToWorkOn.Count; i++)
                {
                    var act = sortedCopiesToWorkOn[i];
                    var schemeTag = GetPromotionTag(act);
                    if (PricingLogger.IsTraceEnabled)
                    {
                        PricingLogger.Trace(String.Format("压单--正在分析第{0}/{1}个促销[{2} id={3}]", i + 1, sortedCopiesToWorkOn.Count,act.PromotionName,act.PromotionId));
                    }
                    // Order-scope schemes are always kept, and ranged schemes only if an included
                    // scope item survived removal; a scheme with any other scope is not carried
                    // into the result here.
                    switch (act.Scope)
                    {
                        case ProductScope.OrderScope:
                        finalPromotionOrders.Add(act);
                        break;
                        case ProductScope.Category:
                        AddSchemeIfValid(finalPromotionOrders, act, IsCatetoryScopeItem);
                        break;
                        case ProductScope.SpecScope:
                        AddSchemeIfValid(finalPromotionOrders, act, IsProductScopeItem);
                        break;
                        case ProductScope.Brand:
                        AddSchemeIfValid(finalPromotionOrders,  act, IsBrandScopeItem);
                        break;
                        default:
                        break;
                    }
                }
                sw?.AddPeriodAndSetNextStart("根据压单剔除无效促销");

                // Re-sorting keeps the scope and ConfirmDate order; OrderBy is stable, so schemes
                // with equal keys keep their current relative order.
                finalPromotionOrders = SortPromotions(finalPromotionOrders);

                sw?.StopAndLog();
            }
            catch (Exception ex)
            {
                // Errors go to ExceptionHandler.Handle; if it returns, the method returns
                // finalPromotionOrders in whatever state it reached.
                ExceptionHandler.Handle(ex, "促销压单处理出错");
            }

            return finalPromotionOrders;
        }

        /// <summary>
        /// 是否为营销类促销方案
        /// </summary>
        /// <param name="promotionMode"></param>
        /// <returns></returns>
        public static bool CheckActivityOfPromotionScheme(PromotionMode promotionMode)
        {
            // True only for the red-envelope and coupon modes, which skip date and weekday
            // filtering and instead need ActivityApplyHelper approval.
            return promotionMode == PromotionMode.PreferentialActivityRedEnvelope
                   || promotionMode == PromotionMode.PreferentialActivityCoupon;
        }

        /// <summary>
        /// 生成促销方案的日志标识
        /// </summary>
        /// <param name="scheme"></param>
        /// <returns></returns>
        public static string GetPromotionTag(PromotionScheme scheme)
        {
            // Combines the mode and scope descriptions with the number, name and id; this file
            // uses it as a label in trace messages.
            return String.Format("促销方案[{0}-{1}-{2}-{3} id={4}]", scheme.Mode.GetDescription(), scheme.Scope.GetDescription(),
                scheme.PromotionNo, scheme.PromotionName, scheme.PromotionId);
        }

        /// <summary>
        /// 获取有序的样式明细
        /// </summary>
        /// <param name="promotionItems">促销单品</param>
        /// <param name="orderItemSpecIds">购物篮下的样式Id清单</param>
        /// <returns></returns>
        static List<PromotionItem> FindOrderedPromotionItemsBySpec(List<PromotionItem> promotionItems,
            HashSet<long> orderItemSpecIds)
        {
            // Returns a new list; only spec-level items are tested against the basket's spec ids,
            // and all other items pass through unchanged.
            List<PromotionItem> orderedItems = promotionItems.Select(o => o).ToList();
            if (orderItemSpecIds.IsNotNullAndEmpty())
            {
                orderedItems.RemoveAll(o => IsProductScopeItem(o) && !orderItemSpecIds.Contains(o.SpecId)); //--如果不是购物篮上的样式目录
            }
            return orderedItems;
        }

        /// <summary>
        /// 获取有序的品牌明细
        /// </summary>
        /// <param name="promotionItems"></param>
        /// <param name="orderedBrandIds"></param>
        /// <returns></returns>
        static List<PromotionItem> FindOrderedPromotionItemsByBrand(List<PromotionItem> promotionItems,
            HashSet<long> orderedBrandIds)
        {
            // Returns a new list; only brand-level items are tested against the basket's brand
            // ids, and all other items pass through unchanged.
            List<PromotionItem> orderedItems = promotionItems.Select(o => o).ToList();
            if (orderedBrandIds.IsNotNullAndEmpty())
            {
                orderedItems.RemoveAll(o => IsBrandScopeItem(o) && !orderedBrandIds.Contains(o.BrandId)); //--如果不是购物篮上的品牌
            }
            return orderedItems;
        }

        /// <summary>
        /// 获取有序的商品类别明细
        /// </summary>
        /// <param name="promotionItems"></param>
        /// <param name="orderedCategoryPaths"></param>
        /// <returns></returns>
        static List<PromotionItem> FindOrderedPromotionItemsByCategory(List<PromotionItem> promotionItems,
            List<string> orderedCategoryPaths)
        {
            List<PromotionItem> orderedItems = promotionItems.Select(o => o).ToList();
            if (orderedCategoryPaths.IsNotNullAndEmpty())
            {
                //--把购物篮下没有的类别剔除掉
                orderedItems.RemoveAll(o => IsCatetoryScopeItem(o) && o.CategoryPath.IsNotNullAndEmpty() &&
                                            !orderedCategoryPaths.Exists(p => p.StartsWith(o.CategoryPath)));
            }
            return orderedItems;
        }

        /// <summary>
        /// 生成促销单品全局标识
        /// 以范围、范围Id为基础生成标识
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        static string BuildProductItemKey(PromotionScheme scheme, PromotionItem item)
        {
            // Mode is part of the key, so schemes compete only with schemes of the same mode and
            // scope; for example, brand 7 under DirectDiscount gives DirectDiscount_Brand_7.
            string key = $"{scheme.Mode}_{scheme.Scope}";
            switch (scheme.Scope)
            {
                case ProductScope.Category:
                    key += String.Format("_{0}", item.CategoryId);
                    break;
                case ProductScope.SpecScope:
                    key += String.Format("_{0}", item.SpecId);
                    break;
                case ProductScope.Brand:
                    key += String.Format("_{0}", item.BrandId);
                    break;
            }
            return key;
        }

        /// <summary>
        /// 品牌范围的单品
        /// </summary>
        /// <param name="promotinoItem"></param>
        /// <returns></returns>
        static bool IsBrandScopeItem(PromotionItem promotinoItem)
        {
            // Brand-level row: not excluded, with a positive brand id and no product id.
            return !promotinoItem.IsExcluded && promotinoItem.BrandId > 0 && promotinoItem.ProductId == 0;
        }

        /// <summary>
        /// 商品类别范围的单品
        /// </summary>
        /// <param name="promotinoItem"></param>
        /// <returns></returns>
        static bool IsCatetoryScopeItem(PromotionItem promotinoItem)
        {
            // Category-level row: not excluded, with a positive category id and no product id.
            return !promotinoItem.IsExcluded && promotinoItem.CategoryId > 0 && promotinoItem.ProductId == 0;
        }

        /// <summary>
        /// 款式范围的单品
        /// </summary>
        /// <param name="promotinoItem"></param>
        /// <returns></returns>
        static bool IsProductScopeItem(PromotionItem promotinoItem)
        {
            // Spec-level row: not excluded, with a positive spec id and no parent; rows that have
            // a ParentId are children and are removed along with their parent in
            // RemoveSameIncludedItems.
            return !promotinoItem.IsExcluded && promotinoItem.SpecId > 0 && promotinoItem.ParentId == 0;
        }

        /// <summary>
        /// 把其他相同促销范围需要移除的单品部分统一从父促销方案中移除
        /// </summary>
        /// <param name="sameScheme">父促销方案</param>
        /// <param name="samePromotionItemsToOverride">需要被移除的其他相同促销范围部分</param>
        private static void RemoveSameIncludedItems(PromotionScheme sameScheme, List<PromotionItem> samePromotionItemsToOverride)
        {
            if (samePromotionItemsToOverride.IsNotNullAndEmpty())
            {
                foreach (var itemToRemove in samePromotionItemsToOverride)
                {
                    // Children whose ParentId equals the removed item's Id are removed before the
                    // item itself, from both IncludedItems and AllItems; ExcludedItems are left as
                    // they are.
                    sameScheme.IncludedItems.RemoveAll(o => o.ParentId == itemToRemove.Id);
                    sameScheme.AllItems.RemoveAll(o => o.ParentId == itemToRemove.Id);

                    sameScheme.IncludedItems.RemoveAll(o => o.Id == itemToRemove.Id);
                    sameScheme.AllItems.RemoveAll(o => o.Id == itemToRemove.Id);
                }
            }
        }

        /// <summary>
        /// 嘗試添加促销方案，如果压单规则下此方案无包含的明细内容，则忽略
        /// </summary>
        /// <param name="finalSchemes"></param>
        /// <param name="scheme"></param>
        /// <param name="scopeItemPredicate"></param>
        private static void AddSchemeIfValid(List<PromotionScheme> finalSchemes, PromotionScheme scheme,
            Predicate<PromotionItem> scopeItemPredicate)
        {
            // The scheme is kept only if at least one included item still matches the scope
            // predicate; otherwise its remaining state is logged as JSON and it is left out.
            if (scheme.IncludedItems.IsNotNullAndEmpty() && scheme.IncludedItems.Exists(scopeItemPredicate))
            {
                finalSchemes.Add(scheme);
            }
            else
            {
                if (PricingLogger.IsTraceEnabled)
                {
                    PricingLogger.Trace("压单规则，由于当前促销已无任意包含的明细，忽略。当前促销剩余信息：" + scheme.ToJson());
                }
            }
        }

        /// <summary>
        /// 找出需要重算售价的促销方案
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<PromotionScheme> FindPromotionsForPriceComparison(List<PromotionScheme> source)
        {
            List<PromotionScheme> promotions = new List<PromotionScheme>();
            // Returns a new list with only the four price-type modes; a null or empty source gives
            // an empty list.
            if (!source.IsNullOrEmpty())
            {
                //--现在电咖上这个接口是空接口，先由自己维护清单
                //--本版本的价格类促销：折扣、特价、时段折扣、满减
                return source.FindAll(o =>
                    o.Mode == PromotionMode.DirectDiscount
                    || o.Mode == PromotionMode.DirectSpecial
                    || o.Mode == PromotionMode.TimeDiscount
                    || o.Mode == PromotionMode.AmountMetMoneyOff
                );
            }
            return promotions;
        }

        /// <summary>
        /// 吊牌价、售价变更导致的促销优先顺序变化需要从这些促销方案中筛出
        /// 发布时需去掉最后两种促销模式，因为沟通后发起方确认发送的通知不完整，把其过滤不再传送
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<PromotionScheme> FindPromotionsForPriceDevice(List<PromotionScheme> source)
        {
            if (source == null)
                return new List<PromotionScheme>();

            // Null gives an empty list; otherwise only CommodityScopeMarkDown schemes are
            // returned.
            return source.FindAll(o => IsPriceDeviceConcernedPromotion(o.Mode));
        }

        public static bool IsPriceDeviceConcernedPromotion(PromotionMode mode)
        {
            return mode == PromotionMode.CommodityScopeMarkDown;
        }



        /// <summary>
        /// 判断终端收到的促销方案清单中是否有近期时间变动过了
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static bool ExistsRecentlyTimeChangedPromotionForPriceDevice(List<PromotionScheme> source)
        {
            List<PromotionScheme> watchedPromotions = FindPromotionsForPriceDevice(source);
            if (watchedPromotions.IsNullOrEmpty())
                return false;
            // True if any watched scheme starts or ends within the window that
            // IsTimeChangedRecently accepts.
            return watchedPromotions.Exists(
                o => IsTimeChangedRecently(o.PromotionStartDate) || IsTimeChangedRecently(o.PromotionEndDate));
        }


        private static bool IsTimeChangedRecently(DateTime dateTime)
        {
            // Future dates return false. Otherwise the window is today and the two days before it:
            // with today as day D, dates on D, D-1 and D-2 count, but D-3 does not. Time of day is
            // ignored through .Date.
            if (dateTime.Date <= DateTime.Today)
            {
                return dateTime.Date >= DateTime.Today.AddDays(-2);
            }
            return false;
        }

        /// <summary>
        /// 将促销根据压单规则进行排序
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<PromotionScheme> SortPromotions(List<PromotionScheme> source)
        {
            List<PromotionScheme> result = new List<PromotionScheme>();
            if (source.IsNullOrEmpty())
                return result;
            // Sorts by scope index (SpecScope 0, Category 1, Brand 2, OrderScope 3), then newest
            // ConfirmDate first, and returns a new list. A scope missing from ScopePriority maps
            // to -1 and sorts ahead of all others.
            return source
                       .OrderBy(o => MapScopePriority(o.Scope))
                       .ThenByDescending(o => o.ConfirmDate).ToList();
        }

        public static List<PromotionItem> SortPromotionItemCommom(IOrderedEnumerable<PromotionItem> orderable)
        {
            // Extends the caller's primary ordering with tie-breaks: newer ConfirmDate, then
            // larger BuyAmount, then larger BuyQuantity, then ascending Id.
            return orderable.ThenByDescending(o => o.ConfirmDate)
                .ThenByDescending(o => o.BuyAmount)
                .ThenByDescending(o => o.BuyQuantity)
                .ThenBy(o => o.Id)
                .ToList();
        }

        public static int MapScopePriority(ProductScope productScope)
        {
            // IndexOf returns the scope's position in ScopePriority, or -1 for a scope that is not
            // listed.
            return ScopePriority.IndexOf(productScope);
        }

        #region [==根据当前促销方案处理购物篮下交易明细的互斥问题==]

        /// <summary>
        /// 根据当前促销方案处理交易记录中的处理互斥问题
        /// 比如当前促销允许其他促销方案与其重复促销，那么其他方案扣除当前方案中与其他方案重复的情况
        /// 否则，从订单明细中，扣除已经过这个促销处理的单品
        ///</summary>
        /// <param name="scheme">当前的促销方案</param>
        /// <param name="applicableOrderItems">购物篮下的当前可用交易记录---本方法中按该方案的处理结果会扣除相关的交易记录</param>
        public static void RemovePromotionConflictingOrderItems(PromotionScheme scheme, ref List<PosOrderItem> applicableOrderItems)
        {
            //--当前促销不允许与其他优惠叠加时，从临时订单明细中剔除已享受优惠的单品
            if (!scheme.AllowPreferential)
            {
                //--会员折扣时，仅享受过一次会员优惠的单品仍可参与
                var isMemberMarkDown = scheme.Mode == PromotionMode.MemberScopeMarkDown; //--会员身份折扣或等级折扣
                // Example: an item with IsPreferential true, PreferentialCount 1 and a member
                // preference stays available to a member markdown; the same item with
                // PreferentialCount 2 is removed.
                if (isMemberMarkDown)
                {
                    // RemoveAll edits the caller's list in place; the ref parameter itself is
                    // never reassigned.
                    applicableOrderItems.RemoveAll(o =>
                    {
                        bool isPreferentialMemberMarkDown = o.PreferentialCount == 1 && OrderItemHelper.IsMemberPreferential(o);
                        return o.IsPreferential && !isPreferentialMemberMarkDown;
                    });
                }
                else
                {
                    // Any other non-stackable mode removes every item already marked preferential;
                    // when AllowPreferential is true the list is not touched at all.
                    applicableOrderItems.RemoveAll(o => o.IsPreferential);
                }
            }
        }

        #endregion
    }
}
