/*
 * Builds the promotion data a cashier uses: plans valid today for the current store, read together
 * with their detail rows in one SQL query. GetValidPromotionItemsByModes returns one flat item per
 * plan-and-detail row. It then filters by weekday, widens scopes, expands subtotal-reduction time
 * windows, and attaches member levels and category paths. Other methods build on that list:
 * GetValidPromotionSchemesInternal groups it into schemes, and GetCurrentSpecials and
 * EvaluateSpecials narrow it to special-price offers. GetSpecialPriceItemsModifiedSince is a
 * separate keyset-paged query over special-price detail rows.
 */
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Core;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using Mapster;
using Product.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using static Dapper.SqlMapper;

namespace MiveDor.Cashier.Service.Promotion
{
    public class PromotionService
    {
        /// <summary>
        /// Shared by every call to GetPlanMembersByPromotionIds to read the member-level rows of
        /// plans.
        /// </summary>
        private readonly EntityBaseDAL<PromotionPlanMember> _planMemberDal = new EntityBaseDAL<PromotionPlanMember>();

        /// <summary>
        /// 获取当前有效的特价商品组合列表
        /// </summary>
        /// <returns></returns>
        public List<PromotionItem> GetCurrentSpecials()
        {
            // Limits the shared item query to special-price plans, so each returned item is one
            // special-price detail row.
            PromotionMode[] promodes = new PromotionMode[]
            {
                PromotionMode.Special
            };
            List<PromotionItem> promotionItems = GetValidPromotionItemsByModes(promodes);

            // Item rows come back ungrouped, so one plan with several specs yields several
            // entries.
            return FindCurrentAvailables(promotionItems);
        }

        /// <summary>
        /// 取器中相对时间的促销集合
        /// </summary>
        /// <param name="promotionItems"></param>
        /// <returns></returns>
        private static List<PromotionItem> FindCurrentAvailables(List<PromotionItem> promotionItems)
        {
            // Keeps items whose plan start date is on or before today's date, compared with the
            // time of day dropped.
            promotionItems = promotionItems.FindAll(o => o.PromotionStartDate <= DateTime.Now.Date);

            return promotionItems;
        }

        /// <summary>
        /// 获取所有有效的优惠方案集合 （对促销明细集合进行聚合）
        /// </summary>
        /// <returns></returns>
        public List<PromotionScheme> GetAllValidPromotionSchemes()
        {
            return GetValidPromotionSchemesInternal(null);
        }

        /// <summary>
        /// 获取指定促销模式的方案集合
        /// </summary>
        /// <param name="promotionModes"></param>
        /// <returns></returns>
        public List<PromotionScheme> GetValidPromotionSchemesByModes(PromotionMode[] promotionModes)
        {
            return GetValidPromotionSchemesInternal(promotionModes);
        }

        /// <summary>
        /// A null or empty mode array means no mode filter, which is how
        /// GetAllValidPromotionSchemes gets every mode.
        /// </summary>
        private List<PromotionScheme> GetValidPromotionSchemesInternal(PromotionMode[] promotionModes)
        {
            var schemes = new List<PromotionScheme>();
            var validPromotionItems = GetValidPromotionItemsByModes(promotionModes);

            // GroupBy keeps the order in which each plan first appears, so schemes follow the
            // query's confirmDate-descending order.
            foreach (var promotionItemGroup in validPromotionItems.GroupBy(o => o.PromotionId))
            {
                // Plan-level fields are copied by Mapster from the group's first row; they repeat
                // on every row of a plan, so any row would give the same values.
                var scheme = promotionItemGroup.First().Adapt<PromotionScheme>();


                var promotionItems = promotionItemGroup.ToList();
                scheme.AllItems = promotionItems;
                // For plans whose scope is Product, IsExcluded has already been set to false, so
                // all their rows land in IncludedItems.
                scheme.IncludedItems = promotionItems.FindAll(o => !o.IsExcluded);
                scheme.ExcludedItems = promotionItems.FindAll(o => o.IsExcluded);
                schemes.Add(scheme);
            }

            return schemes;
        }

        /// <summary>
        /// 获取当前有效的所有优惠方案中的促销明细集合
        /// </summary>
        /// <param name="promotionModes"></param>
        /// <returns></returns>
        private List<PromotionItem> GetValidPromotionItemsByModes(PromotionMode[] promotionModes)
        {
            // Only the date part goes into the SQL text, so a plan is valid for the whole of its
            // start and end days.
            var today = DateTime.Now;
            var dateStr = today.Date.ToDateTimeString();

            //优惠模式SQL筛选条件
            var modeCondition = promotionModes.IsNullOrEmpty() ? "" : $" AND p.poMode in ({promotionModes.Select(o => (int)o).ToCommaSeparatedString()}) ";

            // The store id is numeric, so its text can go inside the quoted SQL literal as is.
            var storeId = ShareData.StoreId.ToString();

            // 已经改善成多门店只显示 【全部门店】以及 【当前门店】的优惠！！！！！！！！！
            var dal = new EntityBaseDAL<PromotionItem>();
            // The LEFT JOIN yields one row per non-deleted detail, with plan columns repeated on
            // each row; a plan with no details still yields one row with empty detail fields. The
            // coupon and gainPoint flags are inverted, so coupon = 1 gives AllowUseCoupon = 0. A
            // plan qualifies if it covers all stores, all offline stores, or has a non-deleted
            // shop row for this store with storeScope 0.
            var sql = $@"
SELECT p.id AS PromotionId,
       p.poName as PromotionName,
       p.orderNo as PromotionNo,
       p.startDate AS PromotionStartDate,
       p.endDate AS PromotionEndDate,
       p.promotionDay AS PromotionWeekday,
       p.onlyMemberFlag,
       p.memberLevelALL,
       p.poMode AS Mode,
       p.poType AS Scope,
       p.poDiscount AS Discount,
       P.confirmDate,
       p.specialOffer AS AllowPreferential,
       p.multiple,
       CASE WHEN p.coupon = 1 THEN 0 ELSE 1 END AS AllowUseCoupon,
       CASE WHEN p.gainPoint = 1 THEN 0 ELSE 1 END AS AllowRewardPoint,
       p.startTime as PromotionStartTime,
       p.endTime as PromotionEndTime,
       dtl.id,
       dtl.parentId,
       dtl.specId,
       dtl.productId,
       dtl.categoryId,
       dtl.brandId,
       dtl.effectiveFlag AS isExcluded,
       dtl.buyAmount,
       dtl.ppDiscount AS ItemDiscount,
       dtl.reduceAmount,
       dtl.specialPrice,
       dtl.limitQty,
       dtl.startDate AS ItemStartTime,
       dtl.endDate AS ItemEndTime,
       dtl.buyQuantity
FROM pos_p_plan p
         LEFT JOIN pos_p_plan_detail dtl ON dtl.masterId = p.id AND dtl.deleteFlag = 0
WHERE p.poStatus = 1 {modeCondition}
    AND p.deleteFlag=0
    AND p.stopFlag = 0  
    AND p.startDate <= '{dateStr}'
    AND p.endDate >='{dateStr}'
    AND (p.storeALL = 1 or p.allOfflineStore = 1 or EXISTS(SELECT 1 FROM pos_p_plan_shop_info shop WHERE shop.masterId=p.id AND storeScope=0 AND shop.storeId='{storeId}' AND shop.deleteFlag=0))
    order by p.confirmDate desc";

            // Rows arrive newest-confirmed first, and the later grouping relies on that order.
            var promotionItems = dal.GetList(sql);

            // 以当前系统时间日期是周几，筛选出能够在今日使用的促销（正式升级版）
            promotionItems = promotionItems.FindAll(item => ApplyConditionHelper.IsWeekDayAvailable(item.PromotionWeekday));

           

            //更新一下混合搭配和第X件折扣商品的范围
            foreach (var promotionItem in promotionItems)
            {
                // These two modes apply to the whole order, so their scope becomes All before the
                // Product-scope step below, which leaves their IsExcluded flags unchanged.
                if (promotionItem.Mode is PromotionMode.MixAndMatch or PromotionMode.NthItemDiscount)
                {
                    //这两种方案是针对整单的，所以设置为全部
                    promotionItem.Scope = ProductScope.All;
                }
            }


            //其中的满减满赠需要再单独处理，它的会员只会对底下的第一行细项生效
            var reductGroups = promotionItems.FindAll(o => o.Mode == PromotionMode.SubtotalReduct).GroupBy(o => o.PromotionId);
            if (reductGroups.Any())
            {
                foreach (var reductGroup in reductGroups)
                {
                    // Within one subtotal-reduction plan, rows with both a start and end time
                    // define time windows; rows missing either time take those windows over.
                    var itemsWithTimes = reductGroup.Where(x =>
                        !string.IsNullOrEmpty(x.ItemStartTime) && !string.IsNullOrEmpty(x.ItemEndTime)).ToList();
                    var itemsWithoutTimes = reductGroup.Where(x =>
                        string.IsNullOrEmpty(x.ItemStartTime) || string.IsNullOrEmpty(x.ItemEndTime)).ToList();

                    if (itemsWithTimes.IsNullOrEmpty())
                    {
                        // The grouping is by plan, so this plan is skipped and no expansion
                        // happens for it when either side is empty.
                        continue;
                    }

                    // With no untimed rows there is nothing to expand, so the plan's rows are kept
                    // as read.
                    if (itemsWithoutTimes.IsNullOrEmpty())
                    {
                        continue;
                    }

                    // Clones are collected here and appended after the loop. The outer loop runs
                    // over a separate list made by FindAll, so promotionItems can grow without
                    // disturbing it.
                    var extraConditions = new List<PromotionItem>();
                    foreach (var withoutItem in itemsWithoutTimes)
                    {
                        // Worked case: 2 untimed rows and 3 timed rows. Each untimed row takes
                        // window 1's times and discount in place. Windows 2 and 3 each add a clone
                        // per untimed row, so 4 items are appended, giving 6 untimed entries in
                        // all.
                        for (int i = 0; i < itemsWithTimes.Count(); i++)
                        {
                            if (i == 0)
                            {
                                withoutItem.ItemStartTime = itemsWithTimes[i].ItemStartTime;
                                withoutItem.ItemEndTime = itemsWithTimes[i].ItemEndTime;
                                withoutItem.ItemDiscount = itemsWithTimes[i].ItemDiscount;
                                continue;
                            }

                            // The clone is taken after the in-place update, so it carries window
                            // 1's values until the next three lines overwrite them.
                            var itemWithoutTimesClone = withoutItem.AdaptClone();
                            itemWithoutTimesClone.ItemStartTime = itemsWithTimes[i].ItemStartTime;
                            itemWithoutTimesClone.ItemEndTime = itemsWithTimes[i].ItemEndTime;
                            itemWithoutTimesClone.ItemDiscount = itemsWithTimes[i].ItemDiscount;
                            extraConditions.Add(itemWithoutTimesClone);
                        }
                    }

                    promotionItems.AddRange(extraConditions);
                }
            }

            //1\除了套餐促销的”金额折扣“、”折扣“情况下，对 ”参加商品“广泛性进行整理为针对小票上面所有商品 2023-08-06确认
            //2\折扣、减价、特价、组合 时如果商品区域范围选的是“服务项目”，使用时需要小票同时存在服务和商品才有效，出现代码同步修改 2023-08-06确认
            // 套餐、买赠由于软件层面没有做限制（与实体平台保持一致），因此上面两件事暂时与现场人员确认不做限制 2023-08-06
            var schemeGroups = promotionItems.FindAll(o => o.Scope == ProductScope.Product).GroupBy(o => o.PromotionId);
            if (schemeGroups.Any())
            {
                foreach (var schemeGroup in schemeGroups)
                {
                    foreach (var item in schemeGroup)
                    {
                        item.IsExcluded = false;
                    }
                }
            }

            // ---------------------- 根据会员等级筛选出符合要求的促销方案（过滤出不适合当前会员的促销方案） ------------

            var promotionIds = promotionItems.GroupBy(o => o.PromotionId).Select(o => o.Key);
            // Member rows are grouped by plan id so each item can be given its plan's full list of
            // member level ids.
            var promotionsPlanMembers = GetPlanMembersByPromotionIds(promotionIds)
                .GroupBy(o => o.masterId)
                .ToDictionaryUnique(o => o.Key, o => o);

            foreach (var item in promotionItems)
            {
                // Items whose plan has no member rows keep MemberLevelIds untouched.
                if (promotionsPlanMembers.ContainsKey(item.PromotionId))
                {
                    item.MemberLevelIds = promotionsPlanMembers[item.PromotionId].Select(o => o.memberLevelId).ToList();
                }
            }

            // ---------------- 把商品分类名称获取到再放到方案里 -------
            var productCategoryIds = promotionItems.FindAll(o => o.CategoryId > 0)
                .Select(o => o.CategoryId);

            // Category ids are resolved in one batch through the container's category service and
            // keyed by id as a long, to match CategoryId.
            var categories = GlobalContainer.Resolve<IProductCategoryService>().GetCategoriesByIds(productCategoryIds).ToDictionaryUnique(o => o.Id.ToLong(0), o => o);
            foreach (var item in promotionItems)
            {
                // Items with a zero or negative CategoryId keep their existing CategoryPath.
                // Positive ids not found, or found with a null path, get an empty string.
                if (item.CategoryId > 0)
                {
                    if (categories.ContainsKey(item.CategoryId))
                    {
                        item.CategoryPath = categories[item.CategoryId].CategoryPath ?? "";
                    }
                    else
                    {
                        item.CategoryPath = "";
                    }
                }
            }

            return promotionItems;
        }

        private List<PromotionPlanMember> GetPlanMembersByPromotionIds(IEnumerable<long> planIds)
        {
            // An empty id set returns an empty list without querying, since "in ()" would not be
            // valid SQL.
            if (planIds.IsNullOrEmpty())
            {
                return new List<PromotionPlanMember>();
            }

            // The ids are joined with commas into the IN list; the delete condition from SqlHelper
            // is added to the explicit deleteFlag=0 check.
            var whereCondition = " deleteFlag=0 and masterId in (" + planIds.ToCommaSeparatedString() + ") AND " + SqlHelper.BuildNotDelete();

            return _planMemberDal.GetListByWhere(whereCondition);
        }


        /// <summary>
        /// 查询当前特价价格列表
        /// </summary>
        /// <param name="priceDictionary">商品对应售价：Dictionary&lt;long, decimal&gt; Key:specId, Value:售价 </param>
        /// <returns>返回低于售价的特价列表： Dictionary&lt;long, PromotionItem&gt; Key:specId, Value:对应的特价模式促销明细</returns>
        public Dictionary<long, PromotionItem> EvaluateSpecials(Dictionary<long, decimal> priceDictionary)
        {
            var retValue = new Dictionary<long, PromotionItem>();

            // A null or empty price map, or no current specials, gives an empty result rather than
            // null.
            if (priceDictionary.IsNullOrEmpty())
            {
                return retValue;
            }

            var specials = GetCurrentSpecials();

            if (specials.IsNullOrEmpty())
            {
                return retValue;
            }

            // Specials are keyed by SpecId, so each spec is matched against a single special-price
            // row.
            var specialOffersDictionary = specials.ToDictionaryUnique(o => o.SpecId);

            foreach (var kvPair in priceDictionary)
            {
                if (specialOffersDictionary.ContainsKey(kvPair.Key))
                {
                    // Only a strictly lower special price counts. With a sale price of 10, a
                    // special price of 8 is returned, while a special price of 10 is not.
                    if (specialOffersDictionary[kvPair.Key].SpecialPrice < kvPair.Value)
                    {
                        retValue.Add(kvPair.Key, specialOffersDictionary[kvPair.Key]);
                    }
                }
            }

            return retValue;
        }




        /// <summary>
        /// DbSource Method
        /// </summary>
        /// <param name="modifiedTimeIncluded"></param>
        /// <param name="startIdExcluded"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<ModifiedTimeSpec> GetSpecialPriceItemsModifiedSince(DateTime modifiedTimeIncluded, long startIdExcluded, int pageSize)
        {
            //AND pd.id>@id 以id为基数，id确实是一直走向上递增的且不为空；
            return DbHelper.SelectList<ModifiedTimeSpec>($@"
SELECT pd.specId, p.modifyDate as ModifiedTime
FROM pos_p_plan p
    INNER JOIN pos_p_plan_detail pd on pd.masterId=p.id
WHERE p.poMode={(int)PromotionMode.Special}
  AND (p.modifyDate>@modifyDate OR (p.modifyDate=@modifyDate AND pd.id>@id))
ORDER BY p.modifyDate, pd.id;",
                new
                {
                    //以&modify——date为基础；
                    modifyDate = modifiedTimeIncluded.ToDateTimeString(),
                    id = startIdExcluded
                });
        }

    }
}
