/*
 * Code-behind for the shift-change screen: on every Loaded it asks its DataContext, which must
 * already be a ShiftViewModel, to initialise the shift with false.
 */
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.UI.Controls;
using System.Windows;
using System.Windows.Controls;
namespace MiveDor.Cashier.Client.Views
{
    public partial class ChangeShiftView : UserControl
    {
        public ChangeShiftView()
        {
            InitializeComponent();
            this.Loaded += ChangeShiftView_Loaded;
        }

        private void ChangeShiftView_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ShiftViewModel).InitShift(false);
        }
    }
}
