/*
 * Code-behind for a Window with no logic here; the constructor only loads its XAML markup.
 */
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// BuyPlusMemberView.xaml 的交互逻辑：选择PLUS会员方案并开通
    /// </summary>
    public partial class BuyPlusMemberView : Window
    {
        public BuyPlusMemberView()
        {
            InitializeComponent();
        }
    }
}
