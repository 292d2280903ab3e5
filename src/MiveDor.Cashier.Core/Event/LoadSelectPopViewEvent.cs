/*
 * Prism event passing a WPF FrameworkElement to each of its subscribers.
 */
using Prism.Events;
using System.Windows;

namespace MiveDor.Cashier.Core.Event
{
    public class LoadSelectPopViewEvent : PubSubEvent<FrameworkElement> { }
}
