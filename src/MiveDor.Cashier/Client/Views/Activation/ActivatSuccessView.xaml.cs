/*
 * Code-behind for a Window with no logic of its own; the constructor only loads its XAML.
 */
using System.Windows;

namespace MiveDor.Cashier.Client.Views.Activation
{
    /// <summary>
    /// ActivatSuccessView.xaml 的交互逻辑
    /// </summary>
    public partial class ActivatSuccessView : Window
    {
        public ActivatSuccessView()
        {
            InitializeComponent();
        }
    }
}
