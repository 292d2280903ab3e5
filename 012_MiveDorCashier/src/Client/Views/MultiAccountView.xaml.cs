using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// MultiAccountView.xaml 的交互逻辑
    /// </summary>
    public partial class MultiAccountView : UserControl
    {
        public MultiAccountView()
        {
            InitializeComponent();
        }
    }
}
