/*
 * Prism event whose payload is a WPF FrameworkElement passed to subscribers.
 */
using Prism.Events;
using System.Windows;

namespace MiveDor.Cashier.Core.Event
{
    public class ExitMorepayMemberRechageEvent : PubSubEvent<FrameworkElement> { }
}
