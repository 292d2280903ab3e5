using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 回到待收款
    /// </summary>
    public class FreshCancelPayEvent : PubSubEvent { }
}
