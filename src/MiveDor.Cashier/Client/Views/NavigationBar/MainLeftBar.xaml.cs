/*
 * Code-behind for the MainLeftBar user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.NavigationBar
{
    /// <summary>
    /// MainLeftBar.xaml 的交互逻辑
    /// </summary>
    public partial class MainLeftBar : UserControl
    {
        public MainLeftBar()
        {
            InitializeComponent();
        }
    }
}
