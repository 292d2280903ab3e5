/*
 * Extends a promotion order with its goods list; each entry describes one product spec with its
 * names, barcode, sub number, unit, and both sale and member prices.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.ServerApi.Model.Promotion
{
    /// <summary>
    /// 促销单详情：促销单及其促销商品明细
    /// </summary>
    public class PromotionOrderDetail : PromotionOrder
    {
        /// <summary>
        /// 促销商品明细
        /// </summary>
        public List<PromotionOrderDetailItem> promotionDetailList { get; set; }
    }

    /// <summary>
    /// 促销单中的一个商品
    /// </summary>
    public class PromotionOrderDetailItem
    {
        /// <summary>
        /// productId and specId together identify the exact spec that a row refers to.
        /// </summary>
        public long productId { get; set; }
        public long specId { get; set; }
        public string productName { get; set; }
        public string specName { get; set; }
        public string barCode { get; set; }
        public string subNo { get; set; }
        public long unitId { get; set; }
        public string unitName { get; set; }
        public decimal salePrice { get; set; }
        public decimal vipPrice { get; set; }
    }
}
