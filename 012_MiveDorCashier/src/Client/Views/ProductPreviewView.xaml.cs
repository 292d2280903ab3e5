using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ProductPreviewView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductPreviewView : UserControl
    {
        public ProductPreviewView()
        {
            InitializeComponent();
        }
    }
}
