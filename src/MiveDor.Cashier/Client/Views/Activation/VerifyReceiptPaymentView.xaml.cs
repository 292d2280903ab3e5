/*
 * Code-behind for a verification view that forwards digit and Backspace keys to the view model's
 * KeyDownCommand and asks the view model to open a keyboard when the code box is pressed. It
 * expects DataContext to be a VerifyReceiptPaymentViewModel.
 */
using MiveDor.Cashier.Client.ViewModels.Activation;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client.Views.Activation
{
    /// <summary>
    /// VerifyReceiptPaymentView.xaml 的交互逻辑
    /// </summary>
    public partial class VerifyReceiptPaymentView : UserControl
    {
        public VerifyReceiptPaymentView()
        {
            InitializeComponent();
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Focus is queued at ApplicationIdle priority so it runs after layout and rendering
            // settle, and it is queued again on every render pass.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Verifcat.Focus();
            }), DispatcherPriority.ApplicationIdle, null);
            base.OnRender(drawingContext);
        }
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Handling the mouse-down stops it from bubbling to parent elements.
            e.Handled = true;
        }

        private void VerificationCodeTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (DataContext as VerifyReceiptPaymentViewModel).OpenKeyboard((UserControl)sender);
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            int? num;
            if (key >= Key.D0 && key <= Key.D9)
            {
                // The key values from D0 to D9 are consecutive, so subtracting D0 gives the digit:
                // D7 yields 7.
                num = key - Key.D0;
            }
            else if (key >= Key.NumPad0 && key <= Key.NumPad9)
            {
                num = key - Key.NumPad0;
            }
            else
            {
                if (key != Key.Back)
                {
                    // Any other key returns unhandled and keeps its normal behaviour.
                    return;
                }

                // A null argument tells the command that Backspace was pressed.
                num = null;
            }
            (DataContext as VerifyReceiptPaymentViewModel).KeyDownCommand.Execute(num);
            // Handling the preview event keeps the focused element from also receiving the key.
            e.Handled = true;
        }
    }
}
