using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.AIRecognition
{
    /// <summary>
    /// NotSelectedView.xaml 的交互逻辑
    /// </summary>
    public partial class NotSelectedView : UserControl
    {
        public NotSelectedView()
        {
            InitializeComponent();
        }
    }
}
