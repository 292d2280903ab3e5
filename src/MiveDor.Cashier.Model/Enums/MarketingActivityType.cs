using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 营销活动类型
    /// </summary>
    public enum MarketingActivityType
    {
        /// <summary>
        /// The values are not consecutive (5, 10, 11); None is -1.
        /// </summary>
        None = -1,
        [Description("新人首单")]
        NewCommer = 5,
        [Description("单笔消费奖励")]
        ConsumeReward = 10,
        [Description("会员日")]
        MembersDay = 11,

        // Other names the service code (022) uses for the members above.
        UnexpectedMarketingActivity = NewCommer,
        MemberActivity = MembersDay,
        特价活动 = NewCommer,

        // Names the service code (022) uses that match no member above; next free values.
        SpecialOffer = 12,
        ChargeLift = 13,
    }
}
