namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 营销活动状态枚举
    /// </summary>
    public enum MarketingActivityStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal =0,
        /// <summary>
        /// 运营暂未
        /// </summary>
        Paused =1,
        /// <summary>
        /// 已结束
        /// </summary>
        Over =2,
        /// <summary>
        /// 已终止
        /// </summary>
        Terminated =3
    }
}
