/*
 * Message with a string payload, tagged WindowsChanged.
 */
namespace MiveDor.Cashier.Business.AppMessaging
{
    public class WindowMaxChangedMessage : AppMessage<string>
    {
        public override AppMessageType MessageType => AppMessageType.WindowsChanged;
    }
}
