using HandyControl.Controls;
using Prism.Events;
using Prism.Regions;
using Product.Core;
using Product.Core.Events;
using Product.Main.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Window = System.Windows.Window;

namespace Product.Main.Views
{
    /// <summary>
    /// BatchAddProductView.xaml 的交互逻辑
    /// </summary>   
    public partial class BatchAddProductView : UserControl
    {

        private BatchAddProductViewModel viewModel;

        private bool initialFocusQueued;



        public BatchAddProductView()
        {
            InitializeComponent();
            viewModel = this.DataContext as BatchAddProductViewModel;
            // The view can be shown again after being hidden, and then takes the initial focus
            // once more.
            IsVisibleChanged += (s, e) => { if ((bool)e.NewValue) initialFocusQueued = false; };

        }
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // Queued at idle priority, so focus moves only after layout settles. This runs on
            // the first arrange pass after the view is shown only, so later layouts leave focus
            // where it is.
            if (!initialFocusQueued)
            {
                initialFocusQueued = true;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    checkbox.Focus();
                }), DispatcherPriority.ApplicationIdle);
            }
            return base.ArrangeOverride(arrangeBounds);
        }

        private void closebutton_Click(object sender, RoutedEventArgs e)
        {
            seachbutton.Visibility = Visibility.Collapsed;
            closebutton.Visibility = Visibility.Collapsed;
            // Deferred the same way, so focus leaves the search box only after its buttons have
            // collapsed.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                checkbox.Focus();
            }), DispatcherPriority.ApplicationIdle);
            viewModel.CloseSearch();
        }

        private void Row_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The unit, category and image pickers a row's buttons open write to the selected row.
            ((ListBoxItem)sender).IsSelected = true;
        }

        private void SearchText_GotFocus(object sender, RoutedEventArgs e)
        {
            // The search buttons appear only while the box actually holds keyboard focus.
            if ((sender as System.Windows.Controls.TextBox).IsFocused)
            {
                seachbutton.Visibility = Visibility.Visible;
                closebutton.Visibility = Visibility.Visible;
                viewModel.OpenSearch();
            }
        }
    }
}
