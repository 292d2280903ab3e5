/*
 * Code-behind for the AddSchoolErrorOrderView user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.School
{
    /// <summary>
    /// AddSchoolErrorOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class AddSchoolErrorOrderView : UserControl
    {
        public AddSchoolErrorOrderView()
        {
            InitializeComponent();
        }
    }
}
