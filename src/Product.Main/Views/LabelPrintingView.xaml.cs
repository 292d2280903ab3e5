/*
 * Code-behind for the label printing control. Left presses on its grid are marked handled, and any
 * mouse release on the control publishes GoodGetFocusEvent through the view model's event
 * aggregator.
 */
using Prism.Events;
using Product.Main.ViewModel;
using MiveDor.Cashier.Common.Event;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Main.Views
{
    /// <summary>
    /// LabelPrintingView.xaml 的交互逻辑
    /// </summary>
    public partial class LabelPrintingView : UserControl
    {
        public LabelPrintingView()
        {
            InitializeComponent();
        }
        private void grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is LabelPrintingViewModel viewModel)
            {
                // The event is published with no payload, and its subscribers decide what receives
                // focus.
                viewModel._eventAggregator.GetEvent<GoodGetFocusEvent>().Publish();
            }
        }
    }
}
