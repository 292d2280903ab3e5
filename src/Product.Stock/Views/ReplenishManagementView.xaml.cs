using Product.Stock.ViewModels;
using System.Windows.Controls;

namespace Product.Stock.Views
{
    /// <summary>
    /// ReplenishManagementView.xaml 的交互逻辑
    /// </summary>
    public partial class ReplenishManagementView : UserControl
    {
        public ReplenishManagementView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reaching the bottom of the list loads the next page.
        /// </summary>
        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight
                && this.DataContext is ReplenishManagementViewModel vm)
            {
                vm.NextPage();
            }
        }
    }
}
