/*
 * Declares an XListBox subclass that adds no members and serves only as a distinct type.
 */
namespace MiveDor.Cashier.UI.Controls
{
    public class BuyOnceCardInternalList : XListBox
    {
        public BuyOnceCardInternalList()
        {

        }
    }
}
