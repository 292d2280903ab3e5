using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ClassicalUpdateView.xaml 的交互逻辑
    /// </summary>
    public partial class ClassicalUpdateView : Window
    {
        public ClassicalUpdateView()
        {
            InitializeComponent();
        }
    }
}
