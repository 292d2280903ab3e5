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
    }
}
