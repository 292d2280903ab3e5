/*
 * Prism event whose payload is a WPF FrameworkElement for subscribers.
 */
using Prism.Events;
using System.Windows;

namespace MiveDor.Cashier.Core.Event
{
    public class LoadBarCodeSelectPopViewEvent : PubSubEvent<FrameworkElement> { }
}
