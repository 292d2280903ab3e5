/*
 * Code-behind for a WPF user control; the constructor only loads the XAML layout, and it has no
 * other logic.
 */
using System.Windows.Controls;

namespace Product.Main.Views.MultipleSpec
{
    /// <summary>
    /// AddMultiSpecRelationView.xaml 的交互逻辑
    /// </summary>
    public partial class AddMultiSpecRelationView : UserControl
    {
        public AddMultiSpecRelationView()
        {
            InitializeComponent();
        }
    }
}
