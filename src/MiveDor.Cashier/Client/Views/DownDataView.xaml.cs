/*
 * Code-behind for a UserControl with no logic; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// DownDataView.xaml 的交互逻辑
    /// </summary>
    public partial class DownDataView : UserControl
    {
        public DownDataView()
        {
            InitializeComponent();
        }
    }
}
