namespace MiveDor.Cashier.Model.Enums
{

    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// New is 0 and therefore the default.
        /// </summary>
        New,
        Old,

        // Kinds the message boxes in the UI controls choose their window by (NotKnown is their
        // default).
        NotKnown,
        Notice,
        Information
    }
}
