/*
 * Code-behind for the inventory form. It stops left presses on a border from bubbling. It switches
 * the average purchase price box between its focused and unfocused display through the view model.
 * It also filters typed characters so the box takes only digits and at most one decimal point.
 */
using Product.Main.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Main.Views
{
    /// <summary>
    /// MakeAnInventoryView.xaml 的交互逻辑
    /// </summary>
    public partial class MakeAnInventoryView : UserControl
    {
        public MakeAnInventoryView()
        {
            InitializeComponent();
        }


        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void AfterAvgPurchasePrice_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.DataContext is MakeAnInventoryViewModel viewModel)
            {
                viewModel.UpdateAfterAvgPurchasePriceDisplay(isFocused: true);

                // SelectAll runs after the view model update, so the selection covers whatever
                // text that update leaves in the box.
                if (sender is TextBox textBox)
                {
                    textBox.SelectAll();
                }
            }
        }

        private void AfterAvgPurchasePrice_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.DataContext is MakeAnInventoryViewModel viewModel)
            {
                viewModel.UpdateAfterAvgPurchasePriceDisplay(isFocused: false);
            }
        }

        private void AfterAvgPurchasePrice_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!(sender is TextBox tb))
                return;

            // 允许数字
            if (char.IsDigit(e.Text, 0))
            {
                int pos = tb.CaretIndex;
                string text = tb.Text;
                int pointIndex = text.IndexOf('.');

                // 如果是小数输入，且当前光标在点后，限制小数位数为四位
                if (pointIndex != -1 && pos > pointIndex && text.Length - (pointIndex + 1) >= 4)
                {
                    e.Handled = true; // 阻止输入
                }
                else
                {
                    e.Handled = false;
                }
            }
            else if (e.Text == ".")
            {
                // 只有在文本中没有小数点时才允许小数点
                if (!tb.Text.Contains("."))
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true; // 阻止重复小数点
                }
            }
            else
            {
                // A minus sign and letters land here, so a negative price cannot be typed into the
                // box.
                e.Handled = true; // 阻止其他字符
            }
        }
    }
}
