/*
 * Message box window that closes with a null dialog result on Escape or through Button_Click,
 * marking the event handled.
 */
using System.Windows;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// MessageBoxWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxWindow : XWindow
    {
        public MessageBoxWindow()
        {
            InitializeComponent();
            this.KeyDown += MessageBoxWindow_KeyDown;
        }

        private void MessageBoxWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Setting DialogResult throws InvalidOperationException unless the window was
                // opened with ShowDialog.
                this.DialogResult = null;
                Close();
                e.Handled = true;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = null;
            Close();
            e.Handled = true;
        }
    }
}
