/*
 * Code-behind for the PayMainView user control: the constructor only calls InitializeComponent to
 * build it from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PayMainView.xaml 的交互逻辑
    /// </summary>
    public partial class PayMainView : UserControl
    {
        public PayMainView()
        {
            InitializeComponent();
        }
    }
}
