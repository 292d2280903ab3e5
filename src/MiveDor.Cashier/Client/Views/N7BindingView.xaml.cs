/*
 * Code-behind for the N7BindingView user control: its constructor only calls InitializeComponent
 * to load the XAML layout.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// N7BindingView.xaml 的交互逻辑
    /// </summary>
    public partial class N7BindingView : UserControl
    {
        public N7BindingView()
        {
            InitializeComponent();
        }
    }
}
