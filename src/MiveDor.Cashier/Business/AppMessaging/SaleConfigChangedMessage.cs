/*
 * Message that carries a SaleConfig payload tagged SaleConfigChanged, which can be built empty or
 * with its payload.
 */
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Business.AppMessaging
{
    /// <summary>
    /// 系统参数变化消息
    /// </summary>
    public class SaleConfigChangedMessage : AppMessage<SaleConfig>
    {
        public SaleConfigChangedMessage()
        { }

        /// <summary>
        /// Sets the payload at construction, so Data need not be assigned afterwards.
        /// </summary>
        public SaleConfigChangedMessage(SaleConfig posConfig)
        {
            Data = posConfig;
        }

        public override AppMessageType MessageType => AppMessageType.SaleConfigChanged;
    }
}
