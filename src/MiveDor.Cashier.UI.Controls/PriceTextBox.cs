/*
 * Derives from NumTextBox without adding any members, so it behaves exactly like its base.
 */
namespace MiveDor.Cashier.UI.Controls
{
    public class PriceTextBox : NumTextBox
    {
        public PriceTextBox()
        {
        }
    }
}
