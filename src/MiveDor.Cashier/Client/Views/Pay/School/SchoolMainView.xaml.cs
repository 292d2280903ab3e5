/*
 * Code-behind for the SchoolMainView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.School
{
    /// <summary>
    /// SchoolMainView.xaml 的交互逻辑
    /// </summary>
    public partial class SchoolMainView : UserControl
    {
        public SchoolMainView()
        {
            InitializeComponent();
        }
    }
}
