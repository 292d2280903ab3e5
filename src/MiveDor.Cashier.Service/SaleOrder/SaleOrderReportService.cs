/*
 * Builds cashier sales reports: a paged order list with money totals, and per-type promotion
 * statistics. SearchOrdersPaging pages orders for a search condition and sums amounts over that
 * condition narrowed by verification status. GetOrderPromotionsWithSummary groups promotion rows
 * of paid orders in a time window for the current store, then adds percentages and places grand
 * totals on the first row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.SaleOrder.Search;

namespace MiveDor.Cashier.Service.SaleOrder
{
    /// <summary>
    /// 销售统计报表
    /// </summary>
    public class SaleOrderReportService
    {
        private readonly PosOrderDAL _orderDal = new PosOrderDAL();
        private readonly EntityBaseDAL<OrderPreferential> _orderPreferentialDal = new EntityBaseDAL<OrderPreferential>();

        public SummarizedList<PosOrder> SearchOrdersPaging(OrderSearchOption option, int pageIndex, int pageSize, out int count)
        {
            string querySql = option.ToSql();
            // count receives the number of all matching orders, and the page is ordered newest
            // finish date first.
            var pagedList = _orderDal.GetPagedList(pageSize, pageIndex, querySql, "finishDate desc", out count, true);

            var summaryItems = new[]
            {
                "ROUND( SUM( amount ), 2 ) AS amount",
                "ROUND( SUM( discountAmount ), 2 ) AS discountAmount",
                "ROUND( SUM( receivableAmount ), 2 ) AS receivableAmount"
            };

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(querySql);
            // The totals cover only verification status 0 or 2, so they can cover fewer orders
            // than the paged list. querySql must be a condition that an "and" clause can extend.
            stringBuilder.AppendLine(" and VerificationStatus in (0,2)");
            var summary = _orderDal.GetByWhere(stringBuilder.ToString(), summaryItems);
            return new SummarizedList<PosOrder>
            {
                DataList = pagedList,
                Summary = summary
            };
        }

        /// <summary>
        /// 获取优惠统计
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public List<PromotionStaticsModel> GetOrderPromotionsWithSummary(string startTime, string endTime, string otherOrderCondition = "")
        {
            var promotionStaticsModel = DbHelper.SelectList<PromotionStaticsModel>($@"
SELECT preferentialType AS PromotionType, SUM(preferentialAmount) AS PromotionAmount, COUNT(DISTINCT orderId) AS Count
FROM pos_order_preferential pop
         INNER JOIN pos_order po ON po.id = pop.orderId
WHERE po.paymentStatus = 1
  AND po.finishDate >= @startTime
  AND po.finishDate <= @endTime
And  po.storeId=@storeId
    {otherOrderCondition}
GROUP BY preferentialType", new { startTime, endTime, storeId = ShareData.StoreId });

            if (promotionStaticsModel.IsNotNullAndEmpty())
            {
                var totalPromotionAmount = promotionStaticsModel.Sum(o => o.PromotionAmount);
                // Count is distinct orders per type, so an order with two promotion types counts
                // twice in totalCount.
                var totalCount = promotionStaticsModel.Sum(o => o.Count);
                foreach (var item in promotionStaticsModel)
                {
                    // With amounts 30 and 10 the total is 40, giving "75%" and "25%". A zero total
                    // yields "0" with no percent sign.
                    item.Percent = totalPromotionAmount == decimal.Zero
                        ? "0"
                        : $"{Math.Round(item.PromotionAmount / totalPromotionAmount * 100, 2)}%";
                }

                // Grand totals sit only on the first row. An empty result is returned unchanged.
                var firstPromotion = promotionStaticsModel.First();
                firstPromotion.TotalPromotionAmount = totalPromotionAmount;
                firstPromotion.TotalCount = totalCount;
            }

            return promotionStaticsModel;
        }
    }
}
