using Product.Stock.ViewModels;
using System.Windows.Controls;

namespace Product.Stock.Views
{
    /// <summary>
    /// InStockDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class InStockDetailView : UserControl
    {
        public InStockDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reaching the bottom of the detail list loads its next page.
        /// </summary>
        private void DetailList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight
                && this.DataContext is InStockDetailViewModel vm)
            {
                vm.InStockDetailListNextPage();
            }
        }
    }
}
