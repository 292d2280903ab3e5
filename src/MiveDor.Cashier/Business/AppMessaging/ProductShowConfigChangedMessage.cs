/*
 * Message that carries a ProductShowInfo payload and reports the ProductShowConfigChanged type.
 */
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Business.AppMessaging
{
    public class ProductShowConfigChangedMessage : AppMessage<ProductShowInfo>
    {
        public override AppMessageType MessageType => AppMessageType.ProductShowConfigChanged;
    }
}
