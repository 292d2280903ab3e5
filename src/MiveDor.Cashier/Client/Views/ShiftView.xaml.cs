/*
 * Code-behind for a shift view: each time the view loads, it checks the account toggle, calls
 * InitShift(false) on its ShiftViewModel and sizes the uniform grid from the view's height.
 */
using MiveDor.Cashier.Client.ViewModels;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ShiftView.xaml 的交互逻辑
    /// </summary>
    public partial class ShiftView : UserControl
    {
        public ShiftView()
        {
            InitializeComponent();
            IsVisibleChanged += ShiftView_IsVisibleChanged;
            Loaded += ShiftView_Loaded;

        }

        private void ShiftView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

            ShiftCheckAcountView.IsChecked = true;
            (this.DataContext as ShiftViewModel).InitShift(false);
            // The grid gets 6% of the view's height; for example, a view 800 px high gives a grid
            // 48 px high.
            uniformGrid.Height = this.ActualHeight * 0.06;
        }

        private void ShiftView_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
