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
        /// Runs before the tip button's handler, so clicking the button while the popup is open
        /// ends with the popup closed.
        /// </summary>
        private void PayPendingView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (tipPopup.IsOpen)
            {
                if (!tipPopup.IsMouseOver)
                {
                    tipPopup.IsOpen = false;
                }
            }
        }
    }
}
