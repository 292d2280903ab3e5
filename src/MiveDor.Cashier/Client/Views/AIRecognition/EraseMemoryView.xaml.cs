using System.Windows;

namespace MiveDor.Cashier.Client.Views.AIRecognition
{
    /// <summary>
    /// EraseMemoryView.xaml 的交互逻辑
    /// </summary>
    public partial class EraseMemoryView : Window
    {
        public EraseMemoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 确定：调用方按 DialogResult == true 执行
        /// </summary>
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
