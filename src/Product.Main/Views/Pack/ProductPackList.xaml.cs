using Product.Main.ViewModel.Pack;
using System.Windows.Controls;

namespace Product.Main.Views.Pack
{
    /// <summary>
    /// ProductPackList.xaml 的交互逻辑
    /// </summary>
    public partial class ProductPackList : UserControl
    {
        public ProductPackList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reaching the bottom of the list loads the next page.
        /// </summary>
        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight
                && this.DataContext is ProductPackListViewModel vm)
            {
                vm.NextPage();
            }
        }
    }
}
