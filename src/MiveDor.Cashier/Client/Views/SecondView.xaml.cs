/*
 * Code-behind for the SecondView user control: the constructor only calls InitializeComponent to
 * build it from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// SecondView.xaml 的交互逻辑
    /// </summary>
    public partial class SecondView : UserControl
    {
        public SecondView()
        {
            InitializeComponent();
        }
    }
}
