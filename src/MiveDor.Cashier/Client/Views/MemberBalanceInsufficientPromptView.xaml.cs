/*
 * Code-behind for a Window that holds no logic of its own; the constructor only loads its XAML.
 */
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// MemberBalanceInsufficientPromptView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberBalanceInsufficientPromptView : Window
    {
        public MemberBalanceInsufficientPromptView()
        {
            InitializeComponent();
        }
    }
}
