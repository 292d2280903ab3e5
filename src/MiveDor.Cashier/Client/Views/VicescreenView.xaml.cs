/*
 * Second-screen window that hosts a Prism region, loops media and keeps the order list scrolled to
 * the selected item. When IsRelease is set, it hooks the window procedure so mouse clicks don't
 * activate it. If it is activated anyway, it asks Pos to bring the main window back to the front.
 * The selection handler reads the current order from the ViceScreenViewModel singleton and retries
 * while the grid is empty.
 */
using NLog;
using Prism.Regions;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.UI;
using System;
using System.Windows;
using System.Windows.Controls;


namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ViceScreenView.xaml 的交互逻辑
    /// </summary>
    public partial class ViceScreenView : Window
    { 
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();    
        System.Windows.Media.VisualBrush brush = new System.Windows.Media.VisualBrush();

       
        public ViceScreenView()
        {
            InitializeComponent();
            // The region manager is attached on Loaded and resolved from GlobalContainer, so this
            // window shares the application's regions.
            this.Loaded += (s, e) => RegionManager.SetRegionManager(this, GlobalContainer.Resolve<IRegionManager>());


            this.Activated += ViceScreenView_Activated;

            this.Icon = MiveDor.Cashier.UI.Util.ResourceUtil.BuildLogoBitmapImage(Icon);

        }
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The HwndSource needed for the hook exists only from OnSourceInitialized onward.
            if (Common.Config.ApplicationConfig.Debug.IsRelease)
            {
                ((System.Windows.Interop.HwndSource)(PresentationSource.FromVisual(this)))
                        .AddHook(WndProc);
            }
        } 
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            const int WM_MOUSEACTIVATE = 0x0021;
            if (msg == WM_MOUSEACTIVATE)
            {
                handled = true;
                // Returning 3 (MA_NOACTIVATE in Win32) lets the window take the click without
                // being activated, so focus stays on the main window.
                return new IntPtr(3);
            }

            // Other messages are left unhandled, and WPF processes them as usual.
            return IntPtr.Zero;
        }
        /// <summary>
        /// 副屏被激活，则迅速使主屏幕回到最前端
        /// </summary>
        private void ViceScreenView_Activated(object sender, EventArgs e)
        {
            if (_logger.IsDebugEnabled)
                _logger.Debug("副屏窗口被激活，若非人工操作所致，预期不应发生");

            if (Common.Config.ApplicationConfig.Debug.IsRelease)
            {
               Pos.Instance.BringMainWindowToForeground("副屏Activated事件");
            }
        }

        /// <summary>
        /// Stop resets the position to the start, so Stop then Play makes the media loop.
        /// </summary>
        private void MediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            (sender as MediaElement).Stop();
            (sender as MediaElement).Play();
        }

        private void MediaPlayer_Unloaded(object sender, RoutedEventArgs e)
        {
            (sender as MediaElement).Stop();
        }

        private void MediaPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as MediaElement).Play();
        }

        private void MediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
          
        }

        private void orderItemGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var order = ViceScreenViewModel.Instance.OrderViewModel.CurrentEntireOrder;
            var orders = ViceScreenViewModel.Instance.Orders;

            if (this.orderItemGrid.Items == null || this.orderItemGrid.Items.Count == 0)
            {
                // With no items yet, the handler runs itself again on the grid's dispatcher after
                // 200 ms with the same arguments, and keeps doing so until items exist.
                System.Threading.Tasks.Task.Delay(200).ContinueWith(t => {
                    this.orderItemGrid.Dispatcher.Invoke(() =>
                    {
                        this.orderItemGrid_SelectionChanged(sender, e);
                    });
                });
                
                return;
            }

            // Scrolls only when SelectedItemIndex lies in 0 to Count−1; for example, index 5 with
            // 3 items is skipped.
            if (order != null
              && order.SelectedItemIndex > -1
              && this.orderItemGrid.Items != null
              && order.SelectedItemIndex > -1
              && order.SelectedItemIndex < orderItemGrid.Items.Count
              )
            {
                orderItemGrid.ScrollIntoView(this.orderItemGrid.Items[order.SelectedItemIndex]);
            }
        }
    }
}
