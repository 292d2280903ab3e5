/*
 * Holds the app code and key as constants, the same literals Start passes to Run.
 */
namespace MiveDor.Cashier.Service.Hub.Ai.Evdaren
{
    public class EvdarenConfig
    {
        public const string Code = "YOUR_APP_CODE";
        public const string Key = "YOUR_APP_KEY";

    }
}
