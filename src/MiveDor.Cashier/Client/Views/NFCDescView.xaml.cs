/*
 * Code-behind for the NFCDescView window; construction only loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// NFCDescView.xaml 的交互逻辑
    /// </summary>
    public partial class NFCDescView : Window
    {
        public NFCDescView()
        {
            InitializeComponent();
        }
    }
}
