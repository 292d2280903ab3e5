using Product.Main.ViewModel.MultipleSpec;
using System.Windows.Controls;

namespace Product.Main.Views.MultipleSpec
{
    /// <summary>
    /// MultipleSpecProductListView.xaml 的交互逻辑
    /// </summary>
    public partial class MultipleSpecProductListView : UserControl
    {
        public MultipleSpecProductListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reaching the bottom of the list loads the next page.
        /// </summary>
        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight
                && this.DataContext is MultipleSpecProductListViewModel vm)
            {
                vm.NextPage();
            }
        }
    }
}
