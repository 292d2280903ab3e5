/*
 * WPF user control code-behind whose constructor only calls InitializeComponent to build its XAML
 * content.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Bullet
{
    /// <summary>
    /// RegistrationView.xaml 的交互逻辑
    /// </summary>
    public partial class RegistrationView : UserControl
    {
        public RegistrationView()
        {
            InitializeComponent();
        }
    }
}
