namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 生效方式
    /// </summary>
    public enum EffectiveMode
    {
        /// <summary>
        /// Only PostPeriod derives its validity from a day count; the other two modes do not.
        /// </summary>
        StartEnd, //时间段
        PostPeriod, //生效优惠卷需要 按优惠卷的生效天数计算，
        Forever
    }
}
