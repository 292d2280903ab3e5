/*
 * Message that carries an EnumDownType value and is tagged DataSynced.
 */
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Business.AppMessaging
{
    internal class DataSyncedMessage:AppMessage<EnumDownType>
    {
        public override AppMessageType MessageType => AppMessageType.DataSynced;
    }
}
