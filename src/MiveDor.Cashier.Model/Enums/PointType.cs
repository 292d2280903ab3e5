namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 积分规则的计分方式（pos_member_point_rule.pointType）。1 为按消费金额积分，与规则说明
    /// “1 消费积分”一致；其余取值依次排列。
    /// </summary>
    public enum PointType
    {
        /// <summary>
        /// 按消费金额积分
        /// </summary>
        ByAmount = 1,

        /// <summary>
        /// 按商品积分
        /// </summary>
        ByProduct = 2,

        /// <summary>
        /// 按分类积分
        /// </summary>
        ByCategory = 3
    }
}
