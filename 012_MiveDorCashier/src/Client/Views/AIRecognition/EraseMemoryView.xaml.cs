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
    }
}
