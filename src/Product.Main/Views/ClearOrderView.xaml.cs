/*
 * Code-behind for a user control that has only its component initialisation and no handlers.
 */
using System.Windows.Controls;

namespace Product.Main.Views
{
    /// <summary>
    /// ClearOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class ClearOrderView : UserControl
    {
        public ClearOrderView()
        {
            InitializeComponent();
        }
    }
}
