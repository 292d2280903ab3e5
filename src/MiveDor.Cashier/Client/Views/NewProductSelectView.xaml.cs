/*
 * Code-behind for the NewProductSelectView user control: the constructor only calls
 * InitializeComponent to build it from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// NewProductSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class NewProductSelectView : UserControl
    {
        public NewProductSelectView()
        {
            InitializeComponent();
        }
    }
}
