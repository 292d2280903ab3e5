using Product.Stock.ViewModels;
using System.Windows.Controls;

namespace Product.Stock.Views
{
    /// <summary>
    /// StockListView.xaml 的交互逻辑
    /// </summary>
    public partial class StockListView : UserControl
    {
        public StockListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reaching the bottom of the stock list loads its next page.
        /// </summary>
        private void StockList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight
                && this.DataContext is StockListViewModel vm)
            {
                vm.NextPage();
            }
        }
    }
}
