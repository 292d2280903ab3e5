/*
 * Base user control that, on every Loaded event, calls InitData on a LibViewModelBase data
 * context. It skips this when AutoInitDataOnLoaded is off or the view model reports design mode.
 */
using MiveDor.Cashier.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class XUserControl : UserControl
    {
        public bool AutoInitDataOnLoaded { get; set; } = true;

        public XUserControl()
        {
            Loaded += XUserControl_Loaded;
        }

        private void XUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (AutoInitDataOnLoaded)
            {
                if (DataContext is LibViewModelBase vm && vm.IsInDesignMode == false)
                {
                    vm.InitData();
                }
            }
        }

    }
}
