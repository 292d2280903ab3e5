/*
 * Message that carries a PriceTagSetting as its payload and reports the PriceTagSettingChanged
 * type.
 */
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Business.AppMessaging.Message
{
    /// <summary>
    /// 价签设置修改消息
    /// </summary>
    public class PriceTagSettingChangedMessage : AppMessage<PriceTagSetting>
    {
        public override AppMessageType MessageType => AppMessageType.PriceTagSettingChanged;
    }
}
