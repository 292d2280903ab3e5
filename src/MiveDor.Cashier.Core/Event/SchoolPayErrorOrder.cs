/*
 * Prism event with no payload; subscribers only learn it fired.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class SchoolPayErrorOrder : PubSubEvent { }         //收款员异常订单事件
}
