/*
 * Code-behind for a UserControl with no logic; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Head
{
    /// <summary>
    /// NetworkCheckView.xaml 的交互逻辑
    /// </summary>
    public partial class NetworkCheckView : UserControl
    {
        public NetworkCheckView()
        {
            InitializeComponent();
        }
    }
}
