/*
 * Overrides container generation so every bound item of this ListBox is wrapped in a
 * HotSellProductListItem rather than a plain ListBoxItem.
 */
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class HotSellProductList : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new HotSellProductListItem();
        }
    }
}
