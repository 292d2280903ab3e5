using Product.Stock.ViewModels.Common;
using System.Windows.Controls;

namespace Product.Stock.Views.Common
{
    /// <summary>
    /// RecordsView.xaml 的交互逻辑
    /// </summary>
    public partial class RecordsView : UserControl
    {
        public RecordsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reaching the bottom of the record list loads its next page.
        /// </summary>
        private void RecordsList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight
                && this.DataContext is RecordsViewModel vm)
            {
                vm.CheckListNextPage();
            }
        }
    }
}
