/*
 * Code-behind for the MainTopBar user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.NavigationBar
{
    /// <summary>
    /// MainTopBar.xaml 的交互逻辑
    /// </summary>
    public partial class MainTopBar : UserControl
    {
        public MainTopBar()
        {
            InitializeComponent();
        }
    }
}
