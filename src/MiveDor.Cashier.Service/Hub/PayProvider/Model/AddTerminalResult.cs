/*
 * Holds the channel's terminal number; AddTerminalSmart treats null or empty as not registered.
 */
namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class AddTerminalResult
    {
        public string TerminalNo { get; set; }
    }
}
