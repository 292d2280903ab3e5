using Product.Stock.ViewModels;
using System.Windows.Controls;

namespace Product.Stock.Views
{
    /// <summary>
    /// InvCheckDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class InvCheckDetailView : UserControl
    {
        public InvCheckDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reaching the bottom of the detail list loads its next page.
        /// </summary>
        private void DetailList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight
                && this.DataContext is InvCheckDetailViewModel vm)
            {
                vm.InvCheckDetailListNextPage();
            }
        }
    }
}
