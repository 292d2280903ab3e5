/*
 * Code-behind for an activation overlay whose text box takes only digit and a few control keys. On
 * load it focuses the box, caches a font resource and subscribes to DeviceActiveEvent through the
 * globally resolved event aggregator; on unload it unsubscribes. A Success message, the close
 * button or the image click all end in the same Close, which asks NavManager to close the
 * "MaskHost" mask.
 */
using Prism.Events;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Core.Event;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.Client.Views.Activation
{
    /// <summary>
    /// ActivatMainView.xaml 的交互逻辑
    /// </summary>
    public partial class ActivatMainView
    {
        /// <summary>
        /// Set only in Loaded, so a text change before load leaves it null and the font swap in
        /// txt_TextChanged is skipped.
        /// </summary>
        private FontFamily fontResource;
        public ActivatMainView()
        {
            InitializeComponent();
            // Subscribing in Loaded and unsubscribing in Unloaded limits event handling to the
            // time the view is loaded; Unsubscribe matches the same OnDeviceActive method.
            this.Loaded += ActivatMainView_Loaded;
            this.Unloaded += ActivatMainView_Unloaded;
        }

        private void ActivatMainView_Unloaded(object sender, RoutedEventArgs e)
        {
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<DeviceActiveEvent>().Unsubscribe(OnDeviceActive);
        }

        private void ActivatMainView_Loaded(object sender, RoutedEventArgs e)
        {
            this.txt.Focus();
            fontResource = (FontFamily)this.FindResource("OPPOSans H");
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<DeviceActiveEvent>().Subscribe(OnDeviceActive);
        }

        private void OnDeviceActive(MessageBase obj)
        {
            // Null messages and any OpType other than Success are ignored, leaving the overlay
            // open.
            if (obj == null)
            {
                return;
            }
            if (obj.OpType == Model.Enum.MessageOpType.Success)
            {
                try
                {
                    // Dispatcher.Invoke runs Close on the UI thread whatever thread published the
                    // event.
                    this.Dispatcher.Invoke(() =>
                    {

                        Close();
                    });
                }
                catch
                {

                }
            }

        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the click handled stops it from bubbling to parent elements.
            e.Handled = true;
        }

        private void Close()
        {
            GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void txt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handled is true for any key not listed, which suppresses it: pressing "A" types
            // nothing, while "5" or NumPad5 goes through, as do Return, Escape, Back and NumLock.
            e.Handled = !(e.Key == Key.D0
                          || e.Key == Key.D9
                          || e.Key == Key.D8
                          || e.Key == Key.D7
                          || e.Key == Key.D6
                        || e.Key == Key.D5
                        || e.Key == Key.D4
                        || e.Key == Key.D3
                        || e.Key == Key.D2
                        || e.Key == Key.D1
                        || e.Key == Key.D0
                        || e.Key == Key.NumPad0
                        || e.Key == Key.NumPad1
                        || e.Key == Key.NumPad2
                        || e.Key == Key.NumPad3
                        || e.Key == Key.NumPad4
                        || e.Key == Key.NumPad5
                        || e.Key == Key.NumPad6
                        || e.Key == Key.NumPad7
                        || e.Key == Key.NumPad8
                        || e.Key == Key.NumPad9
                        || e.Key == Key.NumLock
                        || e.Key == Key.Return
                        || e.Key == Key.Escape
                        || e.Key == Key.Back);
        }


        private void txt_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Non-empty text switches to the cached font; clearing the box resets it to a default
            // FontFamily.
            if (this.txt.Text.Length > 0)
            {
                if(fontResource != null)
                {
                    this.txt.FontFamily = fontResource;
                }
                
            }
            else
            {
                this.txt.FontFamily = new FontFamily();
            }



        }
    }
}
