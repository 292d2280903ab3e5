/*
 * Code-behind for a UserControl that holds no logic of its own; the constructor only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ClassicalSortOrShowView.xaml 的交互逻辑
    /// </summary>
    public partial class ClassicalSortOrShowView : UserControl
    {
        public ClassicalSortOrShowView()
        {
            InitializeComponent();
        }
    }
}
