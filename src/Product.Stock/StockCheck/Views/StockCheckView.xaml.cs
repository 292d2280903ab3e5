using Product.Stock.StockCheck.ViewModels;
using System.Windows.Controls;

namespace Product.Stock.StockCheck.Views
{
    /// <summary>
    /// StockCheckView.xaml 的交互逻辑
    /// </summary>
    public partial class StockCheckView : UserControl
    {
        public StockCheckView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reaching the bottom of the list loads more rows.
        /// </summary>
        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight
                && this.DataContext is StockCheckViewModel vm)
            {
                vm.LoadMoreCommand.Execute(null);
            }
        }
    }
}
