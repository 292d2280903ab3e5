/*
 * Window with a grid and a close button; on closing it clears the keyboard region host's region
 * manager, and wheel input over the grid scrolls one line per wheel event.
 */
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views.Pay.PayVerify
{
    /// <summary>
    /// ErrorOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class ErrorOrderView : XWindow
    {
        public ErrorOrderView()
        {
            InitializeComponent();
            this.Closed += ErrorOrderView_Closed;
        }
        private void ErrorOrderView_Closed(object sender, System.EventArgs e)
        {
            Prism.Regions.RegionManager.SetRegionManager(this.KeyboardRegionHost, null);
        }
        //关闭
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (scroll != null)
            {
                // A positive Delta means the wheel turned away from the user, so the view scrolls
                // up; zero or negative scrolls down.
                if (e.Delta > 0) scroll.LineUp();
                else scroll.LineDown();
                // Marking the event handled stops the grid's own wheel scrolling from also
                // running.
                e.Handled = true;
            }
        }
    }

}
