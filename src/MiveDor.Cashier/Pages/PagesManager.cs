/*
 * Holds ShowPayVerification, which has an empty body and does nothing.
 */
namespace MiveDor.Cashier.Pages
{
    public static class PagesManager
    {
        public static void ShowPayVerification()
        {
        }
    }
}
