/*
 * Prism event that passes one string value to its subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class MemberRegisterSuccessEvent : PubSubEvent<string>
    {

    }
}
