/*
 * Code-behind for the NewLoginView window: construction only loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// NewLoginView.xaml 的交互逻辑
    /// </summary>
    public partial class NewLoginView : Window
    {
        public NewLoginView()
        {
            InitializeComponent();
        }
    }
}
