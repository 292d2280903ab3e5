using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 学校支付的相关配置 包括餐别
    /// </summary>
    public class SchoolPayParaChangeEvent : PubSubEvent { }
}
