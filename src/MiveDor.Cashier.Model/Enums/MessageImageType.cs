/*
 * Message icon kinds numbered by position, from None at 0 (the default) to Info at 3.
 */
namespace MiveDor.Cashier.Model.Enums
{
    public enum MessageImageType
    {
        None,
        Warn,
        Error,
        Info
    }
}
