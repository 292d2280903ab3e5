/*
 * A ListBoxItem subtype with only an empty constructor and nothing more.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
  public  class OrderProductListItem:ListBoxItem
    {
        public OrderProductListItem()
        { 
        }
    }
}
