namespace MiveDor.Cashier.Model.Vo
{
    /// <summary>
    /// 优惠券包（后台券包列表中的一项）
    /// </summary>
    public class CouponPackageModel
    {
        /// <summary>
        /// 券包id
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 券包名称
        /// </summary>
        public string couponsPackageName { get; set; }

        /// <summary>
        /// 券包内券的数量
        /// </summary>
        public int quantity { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal salePrice { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool enabled { get; set; }

        /// <summary>
        /// 是否允许线下（收银端）售卖
        /// </summary>
        public bool couponOffline { get; set; }

        /// <summary>
        /// 是否在售
        /// </summary>
        public bool sale { get; set; }
    }
}
