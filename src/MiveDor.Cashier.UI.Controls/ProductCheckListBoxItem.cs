/*
 * A ListBoxItem subtype that declares no members of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class ProductCheckListBoxItem : ListBoxItem
    {
       
    }
}
