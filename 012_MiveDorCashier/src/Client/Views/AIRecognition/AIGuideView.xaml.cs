using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.AIRecognition
{
    /// <summary>
    /// AIGuideView.xaml 的交互逻辑
    /// </summary>
    public partial class AIGuideView : UserControl
    {
        public AIGuideView()
        {
            InitializeComponent();
        }
    }
}
