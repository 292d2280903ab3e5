/*
 * Code-behind for the refund goods view: once loaded it moves keyboard focus to the order number
 * box, on unload it clears the region manager from the keyboard region host, and it handles
 * selection and touch boundary events of the refund order list.
 */
using Prism.Events;
using MiveDor.Cashier.Client.Business.Product;
using MiveDor.Cashier.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views.Goods
{
    /// <summary>
    /// RefundGoodsView.xaml 的交互逻辑
    /// </summary>
    public partial class RefundGoodsView : UserControl
    {
        public RefundGoodsView()
        {
            InitializeComponent();
            this.Loaded += RefundGoodsView_Loaded;
            this.Unloaded += RefundGoodsView_Unloaded;
        }

        private void RefundGoodsView_Unloaded(object sender, RoutedEventArgs e)
        {
            Prism.Regions.RegionManager.SetRegionManager(this.KeyboardRegionHost, null);
        }

        private void RefundGoodsView_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtOrderNo.Focus();
        }

        private void refundOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxStyleHelper.ListBoxSelectionChanged(sender as ListBox, 0);
        }

        private void refundOrder_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking boundary feedback handled stops WPF's default window bounce when touch
            // panning reaches the end of the list.
            e.Handled = true;
        }
    }
}
