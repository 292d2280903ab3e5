/*
 * Code-behind for a modal exit prompt: restart sets DialogResult to true and quit sets it to
 * false, which in WPF closes a window shown with ShowDialog, while the minimize handler closes it
 * without setting a result.
 */
using MiveDor.Cashier.UI.Controls;
using System.Windows;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Assests
{
    /// <summary>
    /// ExitConfirmDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ExitConfirmDialog : XWindow
    {
        public ExitConfirmDialog()
        {
            InitializeComponent();
        }
        private void MinWindow(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
        private void RestartClick(object sender, RoutedEventArgs e)
        {

            DialogResult = true;

        }
        private void ConfirmQuitClick(object sender, RoutedEventArgs e)
        {

            DialogResult = false;
        }
    }
}
