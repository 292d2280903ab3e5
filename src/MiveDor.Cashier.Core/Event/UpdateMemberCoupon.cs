using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 更新会员优惠券
    /// </summary>
    public class UpdateMemberCoupon:PubSubEvent
    {

    }
}
