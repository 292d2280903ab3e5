/*
 * Declares MessageTransfer, a class with no members, so its instances carry no data of their own.
 */
namespace MiveDor.Cashier.Model.Message
{
    public class MessageTransfer
    {
    }
}
