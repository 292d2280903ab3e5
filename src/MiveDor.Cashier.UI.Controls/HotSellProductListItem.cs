/*
 * Declares a ListBoxItem subtype that adds no members to its base.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class HotSellProductListItem : ListBoxItem
    {


    }
}
