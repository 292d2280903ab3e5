using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace MiveDor.Cashier.Client.Views.Pay.Scan
{
    /// <summary>
    /// PayPendingView.xaml 的交互逻辑
    /// </summary>
    public partial class PayPendingView : UserControl
    {
        /// <summary>
        /// Clicking the tip button opens or closes the popup; a click anywhere else in the view
        /// closes it.
        /// </summary>
        public PayPendingView()
        {
            InitializeComponent();
            tipButton.MouseLeftButtonDown += TipButton_MouseLeftButtonDown;
            this.PreviewMouseLeftButtonDown += PayPendingView_PreviewMouseLeftButtonDown;
        }

        private void TipButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            tipPopup.IsOpen = !tipPopup.IsOpen;
        }

        /// <summary>
        /// Runs before the tip button's handler and closes an open popup on a click outside it; a
        /// click on the button is left to its toggle, so that click ends with the popup closed.
        /// </summary>
        private void PayPendingView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (tipPopup.IsOpen)
            {
                if (!tipPopup.IsMouseOver && !tipButton.IsMouseOver)
                {
                    tipPopup.IsOpen = false;
                }
            }
        }
    }
}
