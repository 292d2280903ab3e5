/*
 * Code-behind for the MobileOnceCardView user control: the constructor only calls
 * InitializeComponent to build it from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// MobileOnceCardView.xaml 的交互逻辑：购买次卡，顾客出示付款码付款
    /// </summary>
    public partial class MobileOnceCardView : UserControl
    {
        public MobileOnceCardView()
        {
            InitializeComponent();
        }
    }
}
