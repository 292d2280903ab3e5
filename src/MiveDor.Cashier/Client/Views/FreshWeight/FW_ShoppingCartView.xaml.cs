/*
 * Code-behind for a cart list that, on each selection change, restyles the list and scrolls its
 * parent PosScrollViewer so the selected row stays in view.
 */
using System.Windows;
using System.Windows.Controls;
using MiveDor.Cashier.Client.Business.Product;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Client.Views.FreshWeight
{
    /// <summary>
    /// FW_ShoppingCartView.xaml 的交互逻辑
    /// </summary>
    public partial class FW_ShoppingCartView : UserControl
    {
    
        public FW_ShoppingCartView()
        {
            InitializeComponent();
        }

        private void posOrderItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxStyleHelper.ListBoxSelectionChanged(sender as ListBox);
            
            // Rows that fit on screen: five while the remark border is shown, six otherwise; lists
            // no longer than that are never scrolled.
            int remarkShowCount = bdRemark.Visibility == Visibility.Visible ? 5 : 6;
            if ((sender as ListBox)?.SelectedIndex >= 0 && posOrderItem.Items.Count > remarkShowCount)
            {
                var scrollViewer = (PosScrollViewer)posOrderItem.Parent;
                if (scrollViewer != null)
                {
                    // A selection within the first screenful scrolls to the top, and any later one
                    // jumps to the bottom.
                    if ((sender as ListBox)?.SelectedIndex < remarkShowCount)
                    {
                        scrollViewer.ScrollToVerticalOffset(0);
                    }
                    else
                    {
                        // Extent minus viewport is the furthest scroll offset. For example, 900 −
                        // 400 gives 500, and 580 is requested.
                        var dif = System.Math.Abs(scrollViewer.ExtentHeight - scrollViewer.ViewportHeight);
                        scrollViewer.ScrollToVerticalOffset(dif + 80d);
                    }
                }
            }
        }

    }
}
