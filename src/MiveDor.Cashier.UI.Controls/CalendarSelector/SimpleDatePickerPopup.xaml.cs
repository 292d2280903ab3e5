/*
 * A popup date-and-time picker that keeps a nullable SelectedDate, a two-way dependency property,
 * built from a clicked day cell and clicked hour, minute and second items. The constructor fills
 * Days with a 42-cell grid for the current month and fills the three time lists. The year and
 * month commands move only CurrentYear, CurrentMonth and CurrentDay and rebuild the grid. The
 * choose commands write SelectedDate, whose change callback moves those same header fields and
 * rebuilds the grid when the month changes. The plain CLR properties raise PropertyChanged
 * themselves, and the button handler closes the popup by clearing IsOpen.
 */
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MiveDor.Cashier.UI.Controls.CalendarSelector
{
    /// <summary>
    /// SimpleDatePickerPopup.xaml 的交互逻辑
    /// </summary>
    public partial class SimpleDatePickerPopup : System.Windows.Controls.Primitives.Popup ,System.ComponentModel.INotifyPropertyChanged
    {
        public SimpleDatePickerPopup()
        {
            InitializeComponent();
            
            // The header fields already hold today from their field initializers, so the first
            // grid and the header agree until SelectedDate is set.
            SetCalendar(DateTime.Now.Year, DateTime.Now.Month);
            SetTimeControl();
        }
        /// <summary>
        /// 小时，分钟，秒初始化
        /// </summary>
        private void SetTimeControl()
        {
            // Each item is today's date at midnight plus an offset, so only its Hour, Minute or
            // Second part carries meaning; for example, Hours[7] is today at 07:00:00, and the
            // choose methods read just that part.
            _hours.Clear();
            var clearTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).Date;
            for (int hour = 0; hour < 24; hour++)
            {
                _hours.Add(clearTime.AddHours(hour));
            }
            for (int minute = 0; minute < 60; minute++)
            {
                _minutes.Add(clearTime.AddMinutes(minute));
            }
            for (int second = 0; second < 60; second++)
            {
                _seconds.Add(clearTime.AddSeconds(second));
            }
            // The collection instances themselves never change and ObservableCollection already
            // reports each Add, so these notifications only ask bindings to re-read the
            // properties.
            OnPropertyChanged(nameof(Hours));
            OnPropertyChanged(nameof(Minutes));
            OnPropertyChanged(nameof(Seconds));
        }
        #region 通知
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {

            // When nothing is subscribed the event is null, and raising it is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region 对外属性
        /// <summary>
        /// 选中日期
        /// </summary>
		public DateTime? SelectedDate
		{
			// Unset means null, the default for a DateTime? property; that value stands for "no
			// date chosen" throughout the choose methods.
			get => (DateTime?) GetValue(SelectedDateProperty);
			set => SetValue(SelectedDateProperty, value);
		}
		/// <summary>
		/// BindsTwoWayByDefault makes a XAML binding without an explicit Mode push picks back to
		/// its source. Every value change runs OnSelectedDateChanged.
		/// </summary>
		public static readonly DependencyProperty SelectedDateProperty =
			DependencyProperty.Register(
				nameof(SelectedDate),
				typeof(DateTime?),
				typeof(SimpleDatePickerPopup),
                new FrameworkPropertyMetadata(
                    OnSelectedDateChanged) { BindsTwoWayByDefault = true });

		/// <summary>
		/// Null resets the header to today. Otherwise the header follows the new date, and the grid
		/// is rebuilt only when the year or month differs from the old value or from the month shown.
		/// </summary>
		private static void OnSelectedDateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
            var self = sender as SimpleDatePickerPopup;
            if (e.NewValue == null)
            {
                self.CurrentYear = DateTime.Now.Year;
                self.CurrentMonth = DateTime.Now.Month;
                self.CurrentDay = DateTime.Now.Day;
                // On null the grid is always rebuilt, even when it already shows the current
                // month.
                self.SetCalendar(DateTime.Now.Year, DateTime.Now.Month);
                return;
            }
            // The new value is a boxed DateTime, so it is unboxed only after the null check above.
            var newValue = (DateTime)e.NewValue;
            // This is read before the header fields are overwritten, so it tells whether the grid
            // (tracked by CurrentYear and CurrentMonth, which the paging commands move) still
            // shows the new month. For example, if the grid is paged to March while the selection
            // goes from Jan 5 to Jan 20, this is false and the grid is rebuilt for January.
            bool shownMonthSame = self.CurrentYear == newValue.Year && self.CurrentMonth == newValue.Month;
            // The setters ignore equal or out-of-range values. A DateTime always passes the month
            // and day checks, but only years 1901 to 9998 pass the year check.
            self.CurrentYear = newValue.Year;
            self.CurrentMonth = newValue.Month;
            self.CurrentDay = newValue.Day;
            if (e.OldValue != null)
            {
                var oldValue = (DateTime)e.OldValue;
                // Same month, e.g. the 5th to the 20th, while the grid was not paged to another
                // month: the grid already shows it, so rebuilding is skipped.
                if (shownMonthSame && newValue.Year == oldValue.Year && newValue.Month == oldValue.Month)
                {
                    return;
                }
            }
            // This is reached when the old value was null or when the month or shown month
            // differs.
            self.SetCalendar(newValue.Year,newValue.Month);
        }
        /// <summary>
        /// 当前选中 年
        /// </summary>
        private int _currentYear = DateTime.Now.Year;
        public int CurrentYear
        {
            get { return _currentYear; }
            set
            {
                // Only 1901 to 9998 is accepted. Any other value, like an equal one, is dropped
                // silently: the field keeps its old year and no notification is raised.
                if (_currentYear!=value && value > 1900 && value < 9999)
                {
                    _currentYear = value;
                    OnPropertyChanged(nameof(CurrentYear));
                }
            }
        }
        /// <summary>
        /// 当前选中 月
        /// </summary>
        private int _currentMonth = DateTime.Now.Month;
        public int CurrentMonth
        {
            get { return _currentMonth; }
            set {
                // Only 1 to 12 is accepted. Out-of-range values are ignored rather than wrapped.
                if (_currentMonth != value && value < 13 && value > 0)
                {
                    _currentMonth = value;
                    OnPropertyChanged(nameof(CurrentMonth));
                }
            }
        }
        /// <summary>
        /// 当前选中 天
        /// </summary>
        private int _currentDay = DateTime.Now.Day;
        public int CurrentDay
        {
            get { return _currentDay; }
            set
            {
                // This checks only 1 to 31 and not the length of the current month, so the value
                // is not validated against CurrentYear and CurrentMonth.
                if (_currentDay != value && value < 32 && value > 0)
                {
                    _currentDay = value;
                    OnPropertyChanged(nameof(CurrentDay));
                }
            }
        }
        /// <summary>
        /// 当前选中 小时
        /// </summary>
        private int _currentHour = DateTime.Now.Hour;
        public int CurrentHour
        {
            get { return _currentHour; }
            set
            {
                // This accepts 0 to 23. It is set only by ChooseHourMethod and is used for the
                // time part when a day is picked with no SelectedDate.
                if (_currentHour != value && value>=0 && value<24)
                {
                    _currentHour = value;
                    OnPropertyChanged(nameof(CurrentHour));
                }
            }
        }
        /// <summary>
        /// 当前选中 分钟
        /// </summary>
        private int _currentMinute = DateTime.Now.Minute;
        public int CurrentMinute
        {
            get { return _currentMinute; }
            set
            {
                // This accepts 0 to 59, and equal values raise no notification.
                if (_currentMinute != value && value<60 && value>=0)
                {
                    _currentMinute = value;
                    OnPropertyChanged(nameof(CurrentMinute));
                }
            }
        }
        /// <summary>
        /// 当前选中 秒
        /// </summary>
        private int _currentSecond = DateTime.Now.Second;
        public int CurrentSecond
        {
            get { return _currentSecond; }
            set
            {
                // This accepts 0 to 59, with the same rule as the minute.
                if (_currentSecond!=value && value<60 && value >= 0)
                {
                    _currentSecond = value;
                    OnPropertyChanged(nameof(CurrentSecond));
                }
            }
        }
        /// <summary>
        /// 小时列表
        /// </summary>
        public ObservableCollection<DateTime> _hours = new ObservableCollection<DateTime>();
        public ObservableCollection<DateTime> Hours
        {
            get { return _hours; }
        }
        /// <summary>
        /// 分钟列表
        /// </summary>
        public ObservableCollection<DateTime> _minutes = new ObservableCollection<DateTime>();
        public ObservableCollection<DateTime> Minutes
        {
            get { return _minutes; }
        }
        /// <summary>
        /// 秒列表
        /// </summary>
        public ObservableCollection<DateTime> _seconds = new ObservableCollection<DateTime>();
        public ObservableCollection<DateTime> Seconds
        {
            get { return _seconds; }
        }
        /// <summary>
        /// This always holds 42 dates after SetCalendar: six rows of seven.
        /// </summary>
        public ObservableCollection<DateTime> _days = new ObservableCollection<DateTime>();
        /// <summary>
        /// 天列表
        /// </summary>
        public ObservableCollection<DateTime> Days
        {
            get { return _days; }
        }
        /// <summary>
        /// 设置年月控件
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        private void SetCalendar(int year,int month)
        {
            _days.Clear();
            var preTime = new DateTime(year, month, 1);
            // DayOfWeek numbers Sunday as 0, so i is how many days the 1st falls after the Sunday
            // that starts its week.
            int i = (int)preTime.DayOfWeek; 

		    // The grid starts on that Sunday. For example, if the 1st is a Wednesday (3), the
		    // first three cells are the last days of the previous month.
		    preTime = preTime.AddDays(-i);

			// Six weeks always suffice, since at most 6 leading days plus 31 days is 37, which is
			// under 42. The trailing cells spill into the next month.
			for (int day = 0; day < 42; day++)
			{
                _days.Add(preTime.AddDays(day));
			}
            OnPropertyChanged(nameof(Days));
        }
        /// <summary>
        /// 年月日时分秒
        /// </summary>
        private DelegateCommand _yearPreCommand;
        public DelegateCommand YearPreCommand
        {
            get
            {
                // The command is created on first read and cached, so bindings get the same
                // instance. The setter can replace it.
                if (_yearPreCommand == null)
                {
                    _yearPreCommand = new DelegateCommand(() =>
                    {
                        // This pages the header and grid only and leaves SelectedDate untouched.
                        // AddYears clamps a leap day, so 2024-02-29 becomes 2023-02-28.
                        var newTime= new DateTime(CurrentYear, CurrentMonth, CurrentDay).AddYears(-1);
                        CurrentYear = newTime.Year;
                        CurrentMonth = newTime.Month;
                        CurrentDay = newTime.Day;
                        SetCalendar(CurrentYear, CurrentMonth);
                    });
                }
                return _yearPreCommand;
            }
            set
            {
                _yearPreCommand = value;
                
            }
        }

        private DelegateCommand _yearNextCommand;
        public DelegateCommand YearNextCommand
        {
            get
            {
                if (_yearNextCommand == null)
                {
                    _yearNextCommand = new DelegateCommand(() =>
                    {                        
                        // This is the same as the previous-year command but forward. For example,
                        // 2024-02-29 becomes 2025-02-28.
                        var newTime = new DateTime(CurrentYear, CurrentMonth, CurrentDay).AddYears(1);
                        CurrentYear = newTime.Year;
                        CurrentMonth = newTime.Month;
                        CurrentDay = newTime.Day;
                        SetCalendar(CurrentYear, CurrentMonth);
                    });
                }
                return _yearNextCommand;
            }
            set
            {
                _yearNextCommand = value;   
            }
        }
        private DelegateCommand _monthPreCommand;
        public DelegateCommand MonthPreCommand
        {
            get
            {
                if (_monthPreCommand == null)
                {
                    _monthPreCommand = new DelegateCommand(() =>
                    {
                        // AddMonths clamps to the target month's last day, so March 31, 2023
                        // becomes Feb 28, 2023, and CurrentDay follows the clamped day.
                        var newTime = new DateTime(CurrentYear, CurrentMonth, CurrentDay).AddMonths(-1);
                        CurrentYear = newTime.Year;
                        CurrentMonth = newTime.Month;
                        CurrentDay = newTime.Day;
                        SetCalendar(CurrentYear, CurrentMonth);
                    });
                }
                return _monthPreCommand;
            }
            set
            {
                _monthPreCommand = value;
                
            }
        }
        private DelegateCommand _monthNextCommand;
        public DelegateCommand MonthNextCommand
        {
            get
            {
                if (_monthNextCommand == null)
                {
                    _monthNextCommand = new DelegateCommand(() =>
                    {
                        // This moves forward one month with the same clamping. For example, Jan
                        // 31, 2023 becomes Feb 28, 2023.
                        var newTime = new DateTime(CurrentYear, CurrentMonth, CurrentDay).AddMonths(1);
                        CurrentYear = newTime.Year;
                        CurrentMonth = newTime.Month;
                        CurrentDay = newTime.Day;
                        SetCalendar(CurrentYear, CurrentMonth);
                    });
                }
                return _monthNextCommand;
            }
            set
            {
                _monthNextCommand = value;
                
            }
        }

        private DelegateCommand<object> _chooseDateCommand;
        public DelegateCommand<object> ChooseDateCommand
        {
            get
            {
                if (_chooseDateCommand == null)
                {
                    _chooseDateCommand = new DelegateCommand<object>((p) =>
                    {
                        // A parameter that is not a DateTime (including null) is ignored. Grid
                        // cells from the adjacent months are accepted, and they move the grid
                        // through OnSelectedDateChanged.
                        if (p is DateTime)
                        {
                            var newSelectDate = (DateTime)p;
                            ChooseDateMethod(newSelectDate);
                        }

                    });
                }
                return _chooseDateCommand;
            }
            set
            {
                _chooseDateCommand = value;
            }
        }
        /// <summary>
        /// 选择日期方法处理
        /// </summary>
        /// <param name="newSelectDate"></param>
        private void ChooseDateMethod(DateTime newSelectDate)
        {
            // Picking a day keeps the time: the current hour, minute and second when no date is
            // set, otherwise the time of SelectedDate.
            if (!SelectedDate.HasValue)
            {
                // These time fields hold the construction-time clock until an hour, minute or
                // second is chosen.
                SelectedDate = new DateTime(newSelectDate.Year, newSelectDate.Month, newSelectDate.Day, CurrentHour, CurrentMinute, CurrentSecond);
                return;
            }
            SelectedDate = new DateTime(newSelectDate.Year, newSelectDate.Month, newSelectDate.Day, SelectedDate.Value.Hour, SelectedDate.Value.Minute, SelectedDate.Value.Second);
        }

        private DelegateCommand<object> _chooseHourCommand;
        public DelegateCommand<object> ChooseHourCommand
        {
            get
            {
                if (_chooseHourCommand==null)
                {
                    // This has the same lazy pattern as the other commands, and only DateTime
                    // parameters are forwarded.
                    _chooseHourCommand =new DelegateCommand<object>((p) =>
                    {
                        if (p is DateTime)
                        {
                            var newSelectTime = (DateTime)p;
                            ChooseHourMethod(newSelectTime);
                        }

                    });
                }
                return _chooseHourCommand;
            }
            set {
                _chooseHourCommand = value;
            }
        }
        /// <summary>
        /// 选择小时的方法处理
        /// </summary>
        /// <param name="newSelectTime"></param>
        private void ChooseHourMethod(DateTime newSelectTime)
        {
            // CurrentHour is updated first, so later day picks made while no date is set reuse it.
            CurrentHour = newSelectTime.Hour;
            if (!SelectedDate.HasValue)
            {
                // With no date, the result is today with the picked hour and the live clock's
                // minute and second, not CurrentMinute or CurrentSecond. For example, picking 9 at
                // 14:25:10 gives today at 09:25:10. Setting it also moves the header and grid to
                // today's month.
                SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, newSelectTime.Hour,DateTime.Now.Minute, DateTime.Now.Second);
                return;
            }
            // Only the hour is replaced. For example, 2024-05-03 16:40:00 with 9 picked becomes
            // 2024-05-03 09:40:00, so the grid does not rebuild.
            SelectedDate = new DateTime(SelectedDate.Value.Year, SelectedDate.Value.Month, SelectedDate.Value.Day, newSelectTime.Hour, SelectedDate.Value.Minute, SelectedDate.Value.Second);
        }

        private DelegateCommand<object> _chooseMinuteCommand;
        public DelegateCommand<object> ChooseMinuteCommand
        {
            get
            {
                if (_chooseMinuteCommand == null)
                {
                    _chooseMinuteCommand =new DelegateCommand<object>((p) =>
                    {
                        if (p is DateTime)
                        {
                            var newSelectTime = (DateTime)p;
                            ChooseMinuteMethod(newSelectTime);
                        }
                    });
                }
                return _chooseMinuteCommand;
            }
            set {
                _chooseMinuteCommand = value;
            }
        }
        /// <summary>
        /// 选择分钟的方法处理
        /// </summary>
        /// <param name="newSelectTime"></param>
        private void ChooseMinuteMethod(DateTime newSelectTime)
        {
            // This mirrors ChooseHourMethod for the minute part.
            CurrentMinute = newSelectTime.Minute;
            if (!SelectedDate.HasValue)
            {
                // With no date, the result is today with the clock's hour and second and the
                // picked minute.
                SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, newSelectTime.Minute, DateTime.Now.Second);
                return;
            }
            SelectedDate = new DateTime(SelectedDate.Value.Year, SelectedDate.Value.Month, SelectedDate.Value.Day, SelectedDate.Value.Hour, newSelectTime.Minute, SelectedDate.Value.Second);
        }

        private DelegateCommand<object> _chooseSecondCommand;
        public DelegateCommand<object> ChooseSecondCommand
        {
            get
            {
                if (_chooseSecondCommand == null)
                {
                    _chooseSecondCommand =new DelegateCommand<object>((p) =>
                    {
                        if (p is DateTime)
                        {
                            var newSelectTime = (DateTime)p;
                            ChooseSecondMethod(newSelectTime);
                        }
                    });
                }
                return _chooseSecondCommand;
            }
            set {
                _chooseSecondCommand = value;
            }
        }
        /// <summary>
        /// 选择秒的方法处理
        /// </summary>
        /// <param name="newSelectTime"></param>
        private void ChooseSecondMethod(DateTime newSelectTime)
        {
            // This mirrors ChooseHourMethod for the second part.
            CurrentSecond = newSelectTime.Second;
            if (!SelectedDate.HasValue)
            {
                SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour,DateTime.Now.Minute, newSelectTime.Second);
                return;
            }
            SelectedDate = new DateTime(SelectedDate.Value.Year, SelectedDate.Value.Month, SelectedDate.Value.Day, SelectedDate.Value.Hour, SelectedDate.Value.Minute, newSelectTime.Second);
        }
        /// <summary>
        /// 点击确定
        /// </summary>
        private void OKMethod()
        {
            // Clearing Popup.IsOpen closes the popup, and SelectedDate keeps whatever the picks
            // already wrote.
            IsOpen = false;
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // This closes the popup without touching SelectedDate, since every pick has already
            // written it.
            IsOpen = false;
        }
    }
}
