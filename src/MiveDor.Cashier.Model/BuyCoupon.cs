/*
 * Request shapes for buying coupon packages: a BuyCouponPackageReq carries order, member, pos and
 * worker identifiers plus a list of CouponPackageOrderRequestsItem, each naming one package id and
 * a quantity.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 小程序购买一次卡传参
    /// </summary>
    public class BuyCouponPackageReq
    {
        public List<CouponPackageOrderRequestsItem> couponPackageOrderRequests { get; set; }
        public long memberId { get; set; }
        public string orderNo { get; set; }
        public long pmId { get; set; }
        public string pmName { get; set; }
        public string pmSign { get; set; }
        public string posNo { get; set; }
        public long workerId { get; set; }
        public bool checkFlag { get; set; }
    }

    /// <summary>
    /// 礼包传参数组
    /// </summary>
    public class CouponPackageOrderRequestsItem
    {
        public long couponPackageId { get; set; }
        /// <summary>
        /// A decimal, so the type itself does not reject a fractional quantity.
        /// </summary>
        public decimal quantity { get; set; }
    }
}
