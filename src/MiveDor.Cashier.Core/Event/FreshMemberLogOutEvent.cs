/*
 * Payload-free Prism event; subscribers receive only the fact it fired.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class FreshMemberLogOutEvent : PubSubEvent { }
}
