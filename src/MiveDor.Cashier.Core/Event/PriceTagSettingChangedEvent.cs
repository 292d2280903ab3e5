/*
 * Prism event delivering a PriceTagSetting object to each of its subscribers.
 */
using Prism.Events;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Core.Event
{
    public class PriceTagSettingChangedEvent : PubSubEvent<PriceTagSetting> { }
}
