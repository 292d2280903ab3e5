/*
 * Message that carries an AiSetting as its payload and is tagged AiSettingChanged.
 */
using MiveDor.Cashier.Model.Sys.Ai;

namespace MiveDor.Cashier.Business.AppMessaging
{
    internal class AiSettingChangedMessage:AppMessage<AiSetting>
    {
        public override AppMessageType MessageType => AppMessageType.AiSettingChanged;
    }
}
