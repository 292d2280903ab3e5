using System.Windows;

namespace MiveDor.Cashier.Client.Views.AIRecognition
{
    /// <summary>
    /// ClearImgView.xaml 的交互逻辑
    /// </summary>
    public partial class ClearImgView : Window
    {
        public ClearImgView()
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
