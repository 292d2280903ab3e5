namespace MiveDor.Cashier.Model.Home
{
    /// <summary>
    /// 收银页显示的一项订单优惠（改价、抹零、优惠券、活动）
    /// </summary>
    public class PreferentialItem
    {
        /// <summary>
        /// 优惠名称
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal Money { get; set; }

        /// <summary>
        /// 是否优惠券
        /// </summary>
        public bool HasCoupon { get; set; }

        /// <summary>
        /// 优惠券码
        /// </summary>
        public string CouponCode { get; set; }

        /// <summary>
        /// 活动编号
        /// </summary>
        public string ActivitieNo { get; set; }

        /// <summary>
        /// 活动标识，同一标识的活动优惠只保留一项
        /// </summary>
        public bool ActivityVis { get; set; }

        /// <summary>
        /// 是否整单改价（折扣、减免）
        /// </summary>
        public bool IsWholeSale { get; set; }

        /// <summary>
        /// 是否抹分
        /// </summary>
        public bool IsRoundFen { get; set; }

        /// <summary>
        /// 是否抹角
        /// </summary>
        public bool IsRoundJiao { get; set; }
    }
}
