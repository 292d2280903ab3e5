/*
 * Code-behind for the SchoolPaySetView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// SchoolPaySetView.xaml 的交互逻辑
    /// </summary>
    public partial class SchoolPaySetView : UserControl
    {
        public SchoolPaySetView()
        {
            InitializeComponent();
        }
    }
}
