/*
 * Dialog window whose three buttons report false, true or null. Each handler sets DialogResult and
 * copies the same value into Result, so the outcome can be read from Result as well as from what
 * ShowDialog returns.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace Product.Controls.Controls
{
    /// <summary>
    /// PrintingTipWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PrintingTipWindow : Window
    {
        public PrintingTipWindow()
        {
            InitializeComponent();

        }
        public bool? Result { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Result = false;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Result = true;
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            this.DialogResult = null;
            Result = null;
            this.Close();
        }
    }
}
