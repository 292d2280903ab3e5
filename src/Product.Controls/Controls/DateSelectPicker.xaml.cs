/*
 * Range picker in which five int dependency properties back the wheels, and every change to any of
 * them runs DateChanged. DateChanged writes a complete, valid date into StartDate or EndDate,
 * depending on IsFristTextBlock. Clicking the start or end text, or calling ConfirmCheck, switches
 * the target first and then loads that date into the wheels through SetDateTime. SelectDate is
 * separate and moves only when the parameterless SetDateTime is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Controls.Controls
{
    /// <summary>
    /// Start and end date-time picker on five wheels. IsFristTextBlock tells which of the two the
    /// wheels edit; every wheel change is written into StartDate or EndDate.
    /// </summary>
    public partial class DateSelectPicker : UserControl
    {
        /// <summary>
        /// DateTime.Now is read once, when the property is registered, so both defaults are that
        /// moment rather than the time each picker is created.
        /// </summary>
        public static readonly DependencyProperty StartDateProperty = DependencyProperty.Register(nameof(StartDate), typeof(DateTime), typeof(DateSelectPicker), new PropertyMetadata(DateTime.Now));
        public static readonly DependencyProperty EndDateProperty = DependencyProperty.Register(nameof(EndDate), typeof(DateTime), typeof(DateSelectPicker), new PropertyMetadata(DateTime.Now));
        public static readonly DependencyProperty IsFristTextBlockProperty = DependencyProperty.Register(nameof(IsFristTextBlock), typeof(bool), typeof(DateSelectPicker), new PropertyMetadata(true));
        /// <summary>
        /// The five wheel properties share one callback and default to 0, which DateChanged and
        /// SetDateTime() treat as not set yet.
        /// </summary>
        public static readonly DependencyProperty YearProperty = DependencyProperty.Register(nameof(Year), typeof(int), typeof(DateSelectPicker), new PropertyMetadata(OnDateChanged));
        public static readonly DependencyProperty MonthProperty = DependencyProperty.Register(nameof(Month), typeof(int), typeof(DateSelectPicker), new PropertyMetadata(OnDateChanged));
        public static readonly DependencyProperty DayProperty = DependencyProperty.Register(nameof(Day), typeof(int), typeof(DateSelectPicker), new PropertyMetadata(OnDateChanged));
        public static readonly DependencyProperty HourProperty = DependencyProperty.Register(nameof(Hour), typeof(int), typeof(DateSelectPicker), new PropertyMetadata(OnDateChanged));
        public static readonly DependencyProperty MinuteProperty = DependencyProperty.Register(nameof(Minute), typeof(int), typeof(DateSelectPicker), new PropertyMetadata(OnDateChanged));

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

        /// <summary>
        /// The single date the wheels show, taken by SetDateTime().
        /// </summary>
        public DateTime SelectDate { get; private set; } = DateTime.Now;

        public bool IsFristTextBlock
        {
            get { return (bool)GetValue(IsFristTextBlockProperty); }
            set { SetValue(IsFristTextBlockProperty, value); }
        }

        public int Year
        {
            get { return (int)GetValue(YearProperty); }
            set { SetValue(YearProperty, value); }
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

        public int Hour
        {
            get { return (int)GetValue(HourProperty); }
            set { SetValue(HourProperty, value); }
        }

        public int Minute
        {
            get { return (int)GetValue(MinuteProperty); }
            set { SetValue(MinuteProperty, value); }
        }

        static void OnDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DateSelectPicker).DateChanged();
        }

        public DateSelectPicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the wheels to the given date and time; the date being edited follows them.
        /// </summary>
        public void SetDateTime(int year, int month, int day, int hour, int minute)
        {
            // Each assignment that changes a value fires DateChanged, so the target date is
            // rewritten with partly updated values: going from the 31st of January to the 15th of
            // February, Month=2 first leaves Day 31, which DateChanged skips until Day=15 arrives.
            Year = year;
            Month = month;
            Day = day;
            Hour = hour;
            Minute = minute;
            // The properties are set first, then the wheel controls are moved to show the same
            // values.
            YearPriker.Update(year);
            MonthPriker.Update(month);
            DayPriker.Update(day);
            HourPriker.Update(hour);
            MinutePriker.Update(minute);
        }

        /// <summary>
        /// Takes the date and time on the wheels into SelectDate.
        /// </summary>
        public void SetDateTime()
        {
            // A zero part means a wheel is unset; the DateTime constructor would throw on month or
            // day 0.
            if (Year == 0 || Month == 0 || Day == 0)
                return;
            // The day is clamped to the month's length, so Day 31 with a 30-day month gives the
            // 30th; seconds are always 0.
            SelectDate = new DateTime(Year, Month, Math.Min(Day, DateTime.DaysInMonth(Year, Month)), Hour, Minute, 0);
        }

        /// <summary>
        /// Confirms the start date and goes on to edit the end date.
        /// </summary>
        public void ConfirmCheck()
        {
            // Acts only while the start is being edited, so a second confirm does nothing.
            if (!IsFristTextBlock) return;
            // The flag is switched before loading, so the wheel changes that SetDateTime fires
            // land in EndDate and leave StartDate untouched.
            IsFristTextBlock = false;
            var end = EndDate;
            SetDateTime(end.Year, end.Month, end.Day, end.Hour, end.Minute);
        }

        private void StartText_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Setting the flag first makes the reloaded values go back into StartDate, which
            // resets its seconds to 0.
            IsFristTextBlock = true;
            var start = StartDate;
            SetDateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute);
        }

        private void EndText_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsFristTextBlock = false;
            var end = EndDate;
            SetDateTime(end.Year, end.Month, end.Day, end.Hour, end.Minute);
        }

        /// <summary>
        /// Skips the invalid dates that appear while the wheels change one at a time.
        /// </summary>
        private void DateChanged()
        {
            // Skips impossible mid-change combinations such as day 30 in February, and keeps the
            // constructor below from throwing.
            if (Year == 0 || Month == 0 || Day == 0 || DateTime.DaysInMonth(Year, Month) < Day)
                return;
            // The start gets second 0 and the end second 59, so an end of 18:30 covers that whole
            // minute.
            var date = new DateTime(Year, Month, Day, Hour, Minute, IsFristTextBlock ? 0 : 59);
            if (IsFristTextBlock)
            {
                StartDate = date;
            }
            else
            {
                EndDate = date;
            }
        }
    }
}
