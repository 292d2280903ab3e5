namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 查询类型
    /// </summary>
    public enum EnumSearchType
    {
        /// <summary>
        /// Starts at 1, so 0 is not a valid search type.
        /// </summary>
        orderNo = 1, //订单号查询
        memberMobileNo = 2,//会员手机号
        memberNo = 3//会员卡号
    }
}
