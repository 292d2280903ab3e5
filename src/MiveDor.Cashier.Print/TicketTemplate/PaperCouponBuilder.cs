/*
 * Turns the coupons in a consumption-reward result into receipt rows, using the ticket's row
 * builders. Build gathers the coupons from every activity reward into one list. It emits a fixed
 * block of rows per coupon and closes with a separator only when at least one coupon was printed.
 * GetStoreNames gives the store line, either the all-stores label or the names found for the
 * coupon's store ids.
 */
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Model.Promotion.Activities;

namespace MiveDor.Cashier.Print.TicketTemplate
{
    /// <summary>
    /// 消费奖励的纸质券：每张券打印名称、面额、使用条件、有效期、适用门店和券码条码
    /// </summary>
    public class PaperCouponBuilder
    {
        private readonly TicketBase _ticket;

        public PaperCouponBuilder(TicketBase ticket)
        {
            _ticket = ticket;
        }

        /// <summary>
        /// 构建奖励券的打印行
        /// </summary>
        /// <param name="presendCouponResult">奖励结果</param>
        /// <param name="allStores">全部门店(用于显示适用门店名称)</param>
        public List<RowTemplate> Build(PresendCouponResult presendCouponResult, List<PosStoreInfo> allStores)
        {
            var rows = new List<RowTemplate>();
            // A null result, a null reward list or rewards with null coupons all yield an empty
            // list, and then no rows. For example, rewards holding 2 and 1 coupons give 3 blocks.
            var coupons = presendCouponResult?.activityRewards?
                .Where(o => o.coupons != null)
                .SelectMany(o => o.coupons)
                .ToList() ?? new List<MemberCouponItem>();

            foreach (var coupon in coupons)
            {
                // Each block opens with a separator, so consecutive coupons are divided from each
                // other.
                rows.Add(_ticket.BuildLine());
                rows.Add(_ticket.BuildTitleTemplate("优惠券"));
                rows.Add(_ticket.BuildSingleCenter(coupon.cname));
                rows.Add(_ticket.BuildSingleLeft($"面额：{coupon.faceAmount}元"));
                // The condition row and the barcode row appear only when their text is present, so
                // block length varies.
                if (!string.IsNullOrEmpty(coupon.useCondition))
                {
                    rows.Add(_ticket.BuildSingleLeft($"使用条件：{coupon.useCondition}"));
                }
                rows.Add(_ticket.BuildSingleLeft($"有效期：{coupon.startDate} 至 {coupon.endDate}"));
                rows.Add(_ticket.BuildSingleLeft($"适用门店：{GetStoreNames(coupon, allStores)}"));
                if (!string.IsNullOrEmpty(coupon.couponCode))
                {
                    rows.Add(_ticket.BuildBarcode(coupon.couponCode));
                }
            }

            // The closing separator is added only if some coupon was printed. For example, 3
            // coupons give 3 opening separators plus this one, and no coupons add nothing to the
            // ticket.
            if (rows.Count > 0)
            {
                rows.Add(_ticket.BuildLine());
            }
            return rows;
        }

        /// <summary>
        /// A coupon for all stores says so; otherwise its store ids are looked up in allStores, and
        /// an id not found there is left out.
        /// </summary>
        private static string GetStoreNames(MemberCouponItem coupon, List<PosStoreInfo> allStores)
        {
            // The all-store flag, a null store list or an empty store list each print the
            // all-stores label.
            if (coupon.allStore || coupon.couponStoreList == null || coupon.couponStoreList.Count == 0)
            {
                return "全部门店";
            }
            // Matches stores by comparing ID.ToString() with storeId, and takes the first store
            // found. If allStores is null or nothing matches, the text after the label is empty.
            var names = coupon.couponStoreList
                .Select(o => allStores?.FirstOrDefault(s => s.ID.ToString() == o.storeId)?.Sname)
                .Where(o => !string.IsNullOrEmpty(o))
                .ToList();
            return string.Join("、", names);
        }
    }
}
