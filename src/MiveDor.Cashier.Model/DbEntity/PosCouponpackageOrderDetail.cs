namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 优惠劵包明细表
    /// </summary>
    public class PosCouponPackageOrderDetail
    {
        /// <summary>
        /// Id
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 应用租户Id
        /// </summary>
        public long tenantId { get; set; }
        /// <summary>
        /// 门店Id
        /// </summary>
        public long storeId { get; set; }

        /// <summary>
        /// 会员Id
        /// </summary>
        public long memberId { get; set; }


        /// <summary>
        /// 优惠劵包订单Id
        /// </summary>
        public long couponPackageOrderId { get; set; }

        /// <summary>
        /// 优惠劵包Id
        /// </summary>
        public long couponPackageId { get; set; }

        /// <summary>
        /// 优惠劵名称
        /// </summary>
        public string couponName { get; set; }


        /// <summary>
        /// 优惠劵金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 充值次数
        /// </summary>
        public decimal quantity { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }
    }
}
