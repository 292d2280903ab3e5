/*
 * Code-behind for the CategoryMenuView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.NavigationBar
{
    /// <summary>
    /// CategoryMenuView.xaml 的交互逻辑
    /// </summary>
    public partial class CategoryMenuView : UserControl
    {
        public CategoryMenuView()
        {
            InitializeComponent();
        }
    }
}
