/*
 * Prism event that hands a WPF FrameworkElement to its subscribers.
 */
using Prism.Events;
using System.Windows;

namespace MiveDor.Cashier.Core.Event
{
    public class PayRegisterSuccessEvent : PubSubEvent<FrameworkElement>
    {
    }
}
