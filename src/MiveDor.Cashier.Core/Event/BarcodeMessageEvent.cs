/*
 * Prism event carrying a BarcodeScaleMessage, which pairs a MessageOpType in AddType with the
 * BarCodeBalanceModel it applies to.
 */
using Prism.Events;
using MiveDor.Cashier.Core.Enums;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enum;

namespace MiveDor.Cashier.Core.Event
{
    public class BarcodeMessageEvent : PubSubEvent<BarcodeScaleMessage> { }

    public class BarcodeScaleMessage
    {
        public MessageOpType AddType { get; set; }

        public BarCodeBalanceModel BarCodeBalanceModel { get; set; }
    }
}
