using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ProductCoreView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductCoreView : UserControl
    {
        public ProductCoreView()
        {
            InitializeComponent();
        }
    }
}
