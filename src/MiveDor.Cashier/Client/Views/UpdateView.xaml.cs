/*
 * Code-behind for the UpdateView window: construction only loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// UpdateView.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateView : Window
    {
        public UpdateView()
        {
            InitializeComponent();
        }
    }
}
