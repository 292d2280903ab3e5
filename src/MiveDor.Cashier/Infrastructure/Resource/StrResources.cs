namespace MiveDor.Cashier.Infrastructure.Resource
{
    /// <summary>
    /// 提示文本
    /// </summary>
    public static class StrResources
    {
        /// <summary>
        /// 未查询到优惠券（后接券号）
        /// </summary>
        public static string EmptyDiscountCoupon => "未查询到优惠券";

        /// <summary>
        /// 会员无效或优惠券已停用（接在券号后）
        /// </summary>
        public static string MemberInvalidOrDisabled => "，会员无效或优惠券已停用";

        /// <summary>
        /// 优惠券数据无效
        /// </summary>
        public static string Discount_InvalidData => "优惠券数据无效";

        /// <summary>
        /// 优惠券兑换失败
        /// </summary>
        public static string Discount_ExchangeFailed => "优惠券兑换失败";

        /// <summary>
        /// 优惠券无法兑换
        /// </summary>
        public static string Discount_CannotExchange => "该优惠券无法兑换";
    }
}
