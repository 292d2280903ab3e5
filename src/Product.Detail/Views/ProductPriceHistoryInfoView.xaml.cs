/*
 * Code-behind for the price history view, which loads more rows as the user scrolls: when the
 * scroll viewer reaches its bottom, it asks the view model taken from DataContext for the next
 * page. It also stops left mouse presses on one element from going further.
 */
using Product.Controls.Controls;
using Product.Detail.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
#pragma warning disable 1591

namespace Product.Detail.Views
{
    /// <summary>
    /// ProductPriceHistoryInfoView
    /// </summary>
    public partial class ProductPriceHistoryInfoView : UserControl, IComponentConnector
    {
        ProductPriceHistoryInfoViewModel _vm;

        public ProductPriceHistoryInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marking the press handled stops it from bubbling up to parent elements.
        /// </summary>
        private void bd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void PosScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double verticalOffset = e.VerticalOffset;
            double viewportHeight = e.ViewportHeight;
            double extentHeight = e.ExtentHeight;
            // The bottom is reached when the offset plus the viewport covers the extent, e.g.
            // offset 300 + viewport 200 >= extent 500. ScrollChanged also fires when the extent
            // changes, so this check can run again after new rows arrive.
            if (verticalOffset + viewportHeight >= extentHeight)
            {
                // A null DataContext or one of another type skips the page request.
                var vm = this.DataContext as ProductPriceHistoryInfoViewModel;
                if (vm != null)
                {
                    _vm = vm;
                    _vm.QueryNextPage();
                }
            }
        }
    }
}
