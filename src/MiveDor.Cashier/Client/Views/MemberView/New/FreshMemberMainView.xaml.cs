/*
 * Code-behind for a UserControl with no logic of its own; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.MemberView.New
{
    /// <summary>
    /// FreshMemberMainView.xaml 的交互逻辑
    /// </summary>
    public partial class FreshMemberMainView : UserControl
    {
        public FreshMemberMainView()
        {
            InitializeComponent();
        }
    }
}
