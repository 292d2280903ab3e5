/*
 * Input for registering a till with a channel: its address and local number.
 */
namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class AddTerminalParam
    {
        public string Address { get; set; }

        public string LocalTerminalNo { get; set; }
    }
}
