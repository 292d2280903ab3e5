using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 按优惠类型汇总的优惠统计
    /// </summary>
    public class PromotionStaticsModel
    {
        /// <summary>
        /// 优惠类型
        /// </summary>
        public PreferentialType PromotionType { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal PromotionAmount { get; set; }

        /// <summary>
        /// 订单数
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 金额占比
        /// </summary>
        public string Percent { get; set; }

        /// <summary>
        /// 优惠总金额（只在第一行）
        /// </summary>
        public decimal TotalPromotionAmount { get; set; }

        /// <summary>
        /// 订单总数（只在第一行）
        /// </summary>
        public int TotalCount { get; set; }
    }
}
