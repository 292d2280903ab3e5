/*
 * Code-behind for the points-payment input box. It checks the typed exchange amount and passes key
 * and button actions to the MorePayViewModel set as DataContext. Return and the button both run
 * the same validation before calling ConfirmPointPay. Escape cancels without validating and passes
 * this view to CanclePointPay.
 */
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Toast;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PointPayView.xaml 的交互逻辑
    /// </summary>
    public partial class PointPayView : UserControl
    {
        public PointPayView()
        {
            InitializeComponent();
        }

        private void pointAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            MorePayViewModel ViewModel = this.DataContext as MorePayViewModel;
            decimal payamount;
            // Text that is not a decimal, such as "12a", sets ExchangedAmount to zero and clears
            // the box. Clearing raises this handler again with empty text, which also fails to
            // parse but leaves the text unchanged, so it stops there.
            if (!decimal.TryParse(pointAmount.Text, out payamount))
            {
                ViewModel.ExchangedAmount = 0;
                pointAmount.Text = "";
                pointAmount.SelectAll();
            }
        }

        private void pointAmount_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                MorePayViewModel ViewModel = this.DataContext as MorePayViewModel;
                ViewModel.CanclePointPay(this);

                // Marking Escape as handled stops the routed key event from bubbling on to parent
                // elements.
                e.Handled = true;
            }

            else if (e.Key == Key.Return)
            {
                if (IsVerification())
                {
                    MorePayViewModel ViewModel = this.DataContext as MorePayViewModel;
                    ViewModel.ConfirmPointPay();
                }
            }
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsVerification())
            {
                MorePayViewModel ViewModel = this.DataContext as MorePayViewModel;
                ViewModel.ConfirmPointPay();
            }
        }

        private bool IsVerification()
        {
            if (string.IsNullOrEmpty(pointAmount.Text))
            {
                Toast.Show("请输入兑换金额！");
                return false;
            }

            decimal amount;
            // Empty text was caught above, so this rejects text that does not parse and amounts of
            // zero or below, such as "0" or "-5".
            if (!decimal.TryParse(pointAmount.Text, out amount) || amount <= 0)
            {
                Toast.Show("本次兑换金额必须大于0！");
                return false;
            }

            return true;
        }
    }
}
