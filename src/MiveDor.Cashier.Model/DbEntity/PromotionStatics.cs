using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 促销统计
    /// </summary>
    public class PromotionStatics
    {
        /// <summary>
        /// This entity has no download metadata attribute, so it is not part of the data download.
        /// </summary>
        public long id { get; set; }

        /// <summary>
        ///   订单编号
        /// </summary>
        public long orderId { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 订单商品编号
        /// </summary>
        public long orderItemId { get; set; }

        /// <summary>
        /// 促销金额
        /// </summary>
        public decimal promotionAmount { get; set; }

        /// <summary>
        /// 促销方案名称
        /// </summary>
        public string promotionName { get; set; }

        /// <summary>
        /// 促销类型
        /// </summary>
        public int promotionType { get; set; }

        /// <summary>
        /// 商品信息
        /// </summary>
        public long specId { get; set; }
        /// <summary>
        /// These fields identify the product of the order line in addition to specId.
        /// </summary>
        public long productId { get; set; }
        public string barCode { get; set; }

    }
}
