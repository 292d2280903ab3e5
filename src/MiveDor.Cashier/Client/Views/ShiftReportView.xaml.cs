/*
 * Code-behind for a shift report view that re-runs the view model's QueryShiftInfo whenever the
 * user changes a filter. On load it sets the view model's PageCount from the grid height and then
 * runs the first query. Picking a preset in the "days" combo box fills the start and end date
 * pickers before the query runs.
 */
using MiveDor.Cashier.Assests;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ShiftReportView.xaml 的交互逻辑
    /// </summary>
    public partial class ShiftReportView : UserControl
    {
        public ShiftReportView()
        {
            InitializeComponent();
            this.Loaded += ShiftReportView_Loaded;
        }

        private void ShiftReportView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ShiftReportViewModel;
            // The grid height is divided by 58 and rounded down, so a height of 600 gives 10.34
            // and a PageCount of 10. PageCount is set before the first query runs.
            vm.PageCount = (int)Math.Floor(shiftDatagrid.ActualHeight / 58.0);
            vm.QueryShiftInfo();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var box = sender as ComboBox;
            // Only the "days" combo box rewrites the date pickers; any other combo box goes
            // straight to the query.
            if (box.Name == "days")
            {
                var filter = box.SelectedItem as QueryReportModel;
                if (filter != null)
                {
                    var filterTime = CommonMethods.StartToEndTime(filter.Name);
                    start.SelectedDate = filterTime.Item1;
                    end.SelectedDate = filterTime.Item2;
                }
                else
                {
                    // With no preset selected, the box text is reset and the dates are filled from
                    // that same fixed preset.
                    days.Text = "今天";
                    var filterTime = CommonMethods.StartToEndTime("今天");
                    start.SelectedDate = filterTime.Item1;
                    end.SelectedDate = filterTime.Item2;
                }
            }
            var vm = DataContext as ShiftReportViewModel;
            if (vm != null)
                vm.QueryShiftInfo();
        }

        private void payFlowDatagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void DataGridRow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock txt = e.OriginalSource as TextBlock;
            // Only a click that lands on the TextBlock named copyTxt copies the current shift's
            // ID.
            if (txt != null && txt.Name == "copyTxt")
            {
                var vm = DataContext as ShiftReportViewModel;
                vm.CopyId(vm.CurrentShiftModel.ShiftID);
            }
        }

        private void orderID_KeyDown(object sender, KeyEventArgs e)
        {
            // The query runs on every key press in this box.
            var vm = DataContext as ShiftReportViewModel;
            if (vm != null)
                vm.QueryShiftInfo();
        }

    }
}
