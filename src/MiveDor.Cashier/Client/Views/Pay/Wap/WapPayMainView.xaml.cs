using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.DLL;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views.Pay.Wap
{
    /// <summary>
    /// WapPayMainView.xaml 的交互逻辑
    /// </summary>
    public partial class WapPayMainView : UserControl
    {
        /// <summary>
        /// The describe text toggles the tip popup just like the tip button does.
        /// </summary>
        public WapPayMainView()
        {
            InitializeComponent();
            tipButton.MouseLeftButtonDown += TipButton_MouseLeftButtonDown;
            txt_describe.MouseLeftButtonDown += TipButton_MouseLeftButtonDown;
            this.PreviewMouseLeftButtonDown += PayPendingView_PreviewMouseLeftButtonDown;
        }

        private void TipButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            tipPopup.IsOpen = !tipPopup.IsOpen;
        }

        /// <summary>
        /// Preview runs before child handlers, so a click outside an open popup closes it here;
        /// clicks on the tip button or describe text are left to their toggle handler.
        /// </summary>
        private void PayPendingView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (tipPopup.IsOpen)
            {
                if (!tipPopup.IsMouseOver && !tipButton.IsMouseOver && !txt_describe.IsMouseOver)
                {
                    tipPopup.IsOpen = false;
                }
            }
        }
    }
}
