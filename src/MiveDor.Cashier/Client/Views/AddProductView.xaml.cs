/*
 * Code-behind for a product-entry control that opens a calendar popup to fill its date button, and
 * moves the name box's caret to the end whenever a SetCursorToEndEvent arrives through the Prism
 * event aggregator.
 */
using Prism.Events;

using MiveDor.Cashier.Core.Event;

using System;
using System.Windows;
using System.Windows.Controls;


namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// AddProductView.xaml 的交互逻辑
    /// </summary>
    public partial class AddProductView : UserControl
    {
        public AddProductView(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            eventAggregator.GetEvent<SetCursorToEndEvent>().Subscribe(OnSetCursorToEnd);
        }

        private void StartCalendar_SelectedDatesChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The button text combines the picked calendar day with the current clock time,
            // formatted as "yyyy-MM-dd HH:mm:ss" plus a trailing space.
            productDateBtn.Content = StartCalendar.SelectedDate.Value.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " ";
            popDate.IsOpen = false;
        }

        private void productDateBtn_Click(object sender, RoutedEventArgs e)
        {
            this.popDate.IsOpen = true;
        }

        private void OnSetCursorToEnd()
        {
            // Setting the caret index to the text length puts the caret after the last character;
            // empty text gives index 0.
            this.prodictName.CaretIndex = this.prodictName.Text.Length;
        }
    }
}
