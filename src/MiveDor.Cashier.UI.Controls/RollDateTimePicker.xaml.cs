/*
 * Shows a dialog for picking a date range on wheel controls, one end at a time. Year, Month and
 * Day share the OnDateChanged callback, which runs DateChanged and rebuilds StartDate or EndDate
 * depending on IsFristTextBlock. Clicking a date text block loads that date into the three parts
 * and the wheels. Confirm first moves from start to end; on the second press it checks the order,
 * stores the range as strings in Time and closes with a true DialogResult.
 */
using MiveDor.Cashier.Common.Toast;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// RollDateTimePicker.xaml 的交互逻辑
    /// </summary>
    public partial class RollDateTimePicker : XWindow
    {
        public static readonly DependencyProperty StartDateProperty = DependencyProperty.Register("StartDate", typeof(DateTime), typeof(RollDateTimePicker), new PropertyMetadata(DateTime.Now));
        public static readonly DependencyProperty EndDateProperty = DependencyProperty.Register("EndDate", typeof(DateTime), typeof(RollDateTimePicker), new PropertyMetadata(DateTime.Now));
        public static readonly DependencyProperty IsFristTextBlockProperty = DependencyProperty.Register("IsFristTextBlock", typeof(bool), typeof(RollDateTimePicker), new PropertyMetadata(true));
        /// <summary>
        /// Any change to Year, Month or Day rebuilds whichever date is being edited.
        /// </summary>
        public static readonly DependencyProperty YearProperty = DependencyProperty.Register("Year", typeof(int), typeof(RollDateTimePicker), new PropertyMetadata(OnDateChanged));
        public static readonly DependencyProperty MonthProperty = DependencyProperty.Register("Month", typeof(int), typeof(RollDateTimePicker), new PropertyMetadata(OnDateChanged));
        public static readonly DependencyProperty DayProperty = DependencyProperty.Register("Day", typeof(int), typeof(RollDateTimePicker), new PropertyMetadata(OnDateChanged));
        public DateTime StartDate
        {
            get { return (DateTime)GetValue(StartDateProperty); }
            set { SetValue(StartDateProperty, value); }
        }

        public DateTime EndDate
        {
            get { return (DateTime)GetValue(EndDateProperty); }
            set { SetValue(EndDateProperty, value); }
        }

        public bool IsFristTextBlock
        {
            get { return (bool)GetValue(IsFristTextBlockProperty); }
            set { SetValue(IsFristTextBlockProperty, value); }
        }
        private DateTime endDate=System.DateTime.Now;

        public int Year
        {
            get { return (int)GetValue(YearProperty); }
            set { SetValue(YearProperty, value); }
        }

        static void OnDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RollDateTimePicker).DateChanged();
        }
        public int Month
        {
            get { return (int)GetValue(MonthProperty); }
            set { SetValue(MonthProperty, value); }
        }

       

        public int Day
        {
            get { return (int)GetValue(DayProperty); }
            set { SetValue(DayProperty, value); }
        }
        public RollDateTimePicker()
        {
            // These run before InitializeComponent, and each one fires DateChanged. After Year and
            // Month, Day is still 0 and the guard skips. Only setting Day builds StartDate, as
            // today at midnight, because IsFristTextBlock defaults to true.
            Year = DateTime.Now.Year;
            Month = DateTime.Now.Month;
            Day = DateTime.Now.Day;
            InitializeComponent();
        }

        /// <summary>
        /// Written only by Confirm. The time parts are fixed text, so the strings span whole days
        /// whatever time StartDate and EndDate carry.
        /// </summary>
        public Tuple<string, string> Time;
        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The flag is set before the parts so their callbacks write to StartDate. The parts
            // change one at a time, so StartDate can pass through a mix such as the new month with
            // the old day before Day settles it.
            IsFristTextBlock = true;
            int year = StartDate.Year;
            int month = StartDate.Month;
            int day = StartDate.Day;
            Year = year;
            Month = month;
            Day = day;
            // The wheels get the same values so they show the date just loaded.
            YearPriker.Update(year);
            MonthPriker.Update(month);
            DayPriker.Update(day);
        }

        private void TextBlock_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            IsFristTextBlock = false;
            int year = EndDate.Year;
            int month = EndDate.Month;
            int day = EndDate.Day;
            Year = year;
            Month = month;
            Day = day;
            YearPriker.Update(year);
            MonthPriker.Update(month);
            DayPriker.Update(day);
        }
        private void Confirm(object sender, RoutedEventArgs e)
        {
            if (IsFristTextBlock == false)
            {
                // Dates built by DateChanged put start at midnight and end at 23:59:59, so picking
                // the same day for both passes this check.
                if (EndDate < StartDate)
                {
                    Toast.Show("终止日期不能小于起始日期", MessageBoxImage.None);
                    return;
                }
                Time = Tuple.Create(StartDate.ToString("yyyy-MM-dd 00:00:00"), EndDate.ToString("yyyy-MM-dd 23:59:59"));
                DialogResult = true;
            }
            else
            {
                // Only the flag changes here. The parts and the wheels keep showing the start date
                // until a wheel moves or the end text block is clicked.
                IsFristTextBlock = false;
            }

        }

        private void Cancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void TextBlock_MouseLeftButtonUp3(object sender, MouseButtonEventArgs e)
        {
            DialogResult = false;
        }

        public void DateChanged()
        {
            // Month and Day are 0 until first set. DaysInMonth rejects impossible days; for
            // example, day 30 in February of a non-leap year fails because 28 < 30, so the edited
            // date keeps its last valid value.
            if (Month != 0 && Day != 0 && DateTime.DaysInMonth(Year, Month) >= Day)
            {
                if (IsFristTextBlock)
                {
                    StartDate = new DateTime(Year, Month, Day, 0, 0, 0);
                }
                else
                {
                    EndDate = new DateTime(Year, Month, Day, 23, 59, 59);

                }
            }
        }
    }
}
