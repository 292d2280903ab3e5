using Product.Stock.ViewModels;
using System.Windows.Controls;

namespace Product.Stock.StockCheckRecord.Views
{
    /// <summary>
    /// InvCheckRecordView.xaml 的交互逻辑
    /// </summary>
    public partial class InvCheckRecordView : UserControl
    {
        public InvCheckRecordView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reaching the bottom of the record list loads its next page.
        /// </summary>
        private void RecordsList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight
                && this.DataContext is InvCheckRecordViewModel vm)
            {
                vm.CheckListNextPage();
            }
        }

        /// <summary>
        /// Reaching the bottom of the detail list loads its next page.
        /// </summary>
        private void DetailList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight
                && this.DataContext is InvCheckRecordViewModel vm)
            {
                vm.InvCheckDetailListNextPage();
            }
        }
    }
}
