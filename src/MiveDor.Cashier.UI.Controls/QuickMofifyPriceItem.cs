/*
 * A ListBoxItem subtype whose only member is an empty public constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 快捷改价ListBoxItem
    /// </summary>
    public class QuickMofifyPriceItem : ListBoxItem
    {
        public QuickMofifyPriceItem()
        {
        }
    }
}
