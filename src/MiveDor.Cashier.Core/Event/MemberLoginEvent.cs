/*
 * Each closed T, V pair is a separate Prism event carrying Tuple<T, V>.
 */
using Prism.Events;
using System;

namespace MiveDor.Cashier.Core.Event
{
    public class MemberLoginEvent<T, V> : PubSubEvent<Tuple<T, V>>
    {
    }
}
