/*
 * Drives a calendar-and-clock popup. It builds bindable lists of day cells and of hour, minute and
 * second entries, and tracks the shown position in plain Current* properties that raise change
 * notifications. The chosen value sits in the two-way SelectedDate dependency property. Navigation
 * commands move the shown year or month and rebuild the 42-cell day grid. Choose commands rebuild
 * SelectedDate from one picked component and keep the others. Each write to SelectedDate runs
 * OnSelectedDateChanged, which copies the date back into the Current* properties and rebuilds the
 * grid only when the shown month must change.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Prism.Commands;
using System.ComponentModel;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// DateTimePickerPopup.xaml 的交互逻辑
    /// </summary>
    public partial class MiveDorDateTimePickerPopup : Popup,INotifyPropertyChanged
    {
        /// <summary>
        /// The shown position starts at the current local time, so before anything is selected the
        /// calendar and clock point at now.
        /// </summary>
        private int _currentYear = DateTime.Now.Year;
        private int _currentMonth = DateTime.Now.Month;
        private int _currentDay = DateTime.Now.Day;
        private int _currentHour = DateTime.Now.Hour;
        private int _currentMinute = DateTime.Now.Minute;
        private int _currentSecond = DateTime.Now.Second;

        /// <summary>
        /// These public fields back read-only properties that hand out the same instances. Views
        /// bound to them therefore follow Add and Clear through ObservableCollection's own
        /// notifications.
        /// </summary>
        public ObservableCollection<DateTime> _hours = new ObservableCollection<DateTime>();
        public ObservableCollection<DateTime> _minutes = new ObservableCollection<DateTime>();
        public ObservableCollection<DateTime> _seconds =new ObservableCollection<DateTime>();
        public ObservableCollection<DateTime> _days =new ObservableCollection<DateTime>();
        public MiveDorDateTimePickerPopup()
        {
            InitializeComponent();
            // This runs after InitializeComponent. It fills the day grid for the current month and
            // then the time lists.
            SetCalendar(DateTime.Now.Year,DateTime.Now.Month);
            SetTimeControl();
        }
        private void SetTimeControl()
        {
            _hours.Clear();
            // tempDate is today at midnight. Each list entry matters only for its Hour, Minute or
            // Second part, which is the only part the choose methods read. For example, the hours
            // entry at index 13 is midnight plus 13 hours, so its Hour is 13.
            DateTime tempDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).Date;
            for (int i = 0; i < 24; i++)
            {
                _hours.Add(tempDate.AddHours(i));
            }
            for (int i = 0; i < 60; i++)
            {
                _minutes.Add(tempDate.AddMinutes(i));
            }
            for (int i = 0; i < 60; i++)
            {
                _seconds.Add(tempDate.AddSeconds(i));
            }
            // The collection instances never change. Raising the property names still tells
            // bindings to re-read the lists after they are filled.
            this.OnPropertyChanged("Hours");
            this.OnPropertyChanged("Minutes");
            this.OnPropertyChanged("Seconds");
        }
        #region 属性改变
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when there are no
        /// subscribers.
        /// </summary>
        protected void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region 依赖属性

        #region SelectedDate 所选日期
        /// <summary>
        /// 所选日期
        /// </summary>
        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value);}
        }
        /// <summary>
        /// No default value is given, so SelectedDate starts as null. It binds two-way by default,
        /// so picks made in the popup flow back to the bound source.
        /// </summary>
        public static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register("SelectedDate",typeof(DateTime?),typeof(MiveDorDateTimePickerPopup), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnSelectedDateChanged)) { BindsTwoWayByDefault = true });

        private static void OnSelectedDateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on this type only, so sender is always this popup and the
            // as-cast succeeds.
            MiveDorDateTimePickerPopup datepicker = sender as MiveDorDateTimePickerPopup;
            // Clearing the selection resets the whole view to now and rebuilds the grid for the
            // current month.
            if (e.NewValue == null)
            {
                datepicker.CurrentYear = DateTime.Now.Year;
                datepicker.CurrentMonth = DateTime.Now.Month;
                datepicker.CurrentDay = DateTime.Now.Day;
                datepicker.CurrentHour = DateTime.Now.Hour;
                datepicker.CurrentMinute = DateTime.Now.Minute;
                datepicker.CurrentSecond = DateTime.Now.Second;
                datepicker.SetCalendar(DateTime.Now.Year, DateTime.Now.Month);
                return;
            }
            DateTime newSelectDate = (DateTime)e.NewValue;
            // shownMonthSame has to be computed before the Current* writes below, because those
            // writes overwrite the values it compares.
            bool shownMonthSame = datepicker.CurrentYear == newSelectDate.Year && datepicker.CurrentMonth == newSelectDate.Month;
            // The Current* setters drop out-of-range values. A year of 1978 or earlier leaves
            // CurrentYear unchanged, while SetCalendar below still receives the date's own year
            // and month.
            datepicker.CurrentYear = newSelectDate.Year;
            datepicker.CurrentMonth = newSelectDate.Month;
            datepicker.CurrentDay = newSelectDate.Day;
            datepicker.CurrentHour = newSelectDate.Hour;
            datepicker.CurrentMinute = newSelectDate.Minute;
            datepicker.CurrentSecond = newSelectDate.Second;
            //年份与月份都没有变化时无需重新设置日历
            if (e.OldValue != null)
            {
                DateTime oldSelectDate = (DateTime)e.OldValue;
                if (shownMonthSame && newSelectDate.Year == oldSelectDate.Year && newSelectDate.Month == oldSelectDate.Month)
                {
                    return;
                }
            }
            datepicker.SetCalendar(newSelectDate.Year, newSelectDate.Month);
        }
        #endregion

        #endregion

        #region 日历
        /// <summary>
        /// Only years from 1979 to 9998 are accepted. Any other value, such as 1978, is ignored
        /// without a notification, and the previous year stays.
        /// </summary>
        public int CurrentYear
        {
            get
            {
                return _currentYear;
            }
            set
            {
                if (this._currentYear != value)
                {
                    if (value > 1978 && value < 9999)
                    {
                        this._currentYear = value;
                        OnPropertyChanged("CurrentYear");
                    }

                }
            }
        }

        /// <summary>
        /// Only months 1 to 12 are accepted. Any other value keeps the previous month silently.
        /// </summary>
        public int CurrentMonth
        {
            get
            {
                return _currentMonth;
            }
            set
            {
                if (this._currentMonth != value)
                {
                    if (value < 13 && value > 0)
                    {
                        this._currentMonth = value;
                        OnPropertyChanged("CurrentMonth");
                    }

                }
            }
        }
        /// <summary>
        /// The setter accepts days 1 to 31 for any month and does not check the month's length.
        /// </summary>
        public int CurrentDay
        {
            get
            {
                return _currentDay;
            }
            set
            {
                if (this._currentDay != value)
                {
                    if (value < 32 && value > 0)
                    {
                        this._currentDay = value;
                        OnPropertyChanged("CurrentDay");
                    }

                }
            }
        }
        #endregion

        #region 时间
        /// <summary>
        /// Hours from 0 to 23 are accepted. Minutes and seconds below follow the same pattern with
        /// 0 to 59. A repeated equal value raises no notification.
        /// </summary>
        public int CurrentHour
        {
            get
            {
                return _currentHour;
            }
            set
            {
                if (_currentHour != value)
                {
                    if (value >= 0 && value < 24)
                    {
                        _currentHour = value;
                        OnPropertyChanged("CurrentHour");
                    }
                }
            }
        }

        public int CurrentMinute
        {
            get
            {
                return _currentMinute;
            }
            set
            {
                if (_currentMinute != value)
                {
                    if (value < 60 && value >= 0)
                    {
                        _currentMinute = value;
                        OnPropertyChanged("CurrentMinute");
                    }
                }
            }
        }
        public int CurrentSecond
        {
            get
            {
                return _currentSecond;
            }
            set
            {
                if (_currentSecond != value)
                {
                    if (value < 60 && value >= 0)
                    {
                        _currentSecond = value;
                        OnPropertyChanged("CurrentSecond");
                    }
                }
            }
        }
        public ObservableCollection<DateTime> Hours
        {
            get
            {
                return _hours;
            }
        }
        public ObservableCollection<DateTime> Minutes
        {
            get
            {
                return _minutes;
            }
        }
        public ObservableCollection<DateTime> Seconds
        {
            get
            {
                return _seconds;
            }
        }
        #endregion

        #region 日期
        public ObservableCollection<DateTime> Days
        {
            get
            {
                return _days;
            }
        }
        private void SetCalendar(int year, int month)
        {
            _days.Clear();
            // The DateTime constructor throws ArgumentOutOfRangeException if year or month is
            // outside its range, so callers pass values taken from real dates.
            DateTime tempDate = new DateTime(year, month, 1);

            // DayOfWeek counts Sunday as 0, so subtracting it moves back to the Sunday on or
            // before the 1st. Example: if the 1st is a Wednesday (3), the grid starts three days
            // earlier.
            int day = (int)tempDate.DayOfWeek; //获取 当年 当月第1天是星期几
            tempDate = tempDate.AddDays(-day);
            // 42 cells make six weeks of seven days, which fits any month: a 31-day month starting
            // on a Saturday needs 6 + 31 = 37 cells. The cells outside the month show days of the
            // neighbouring months.
            for (int i = 0; i < 42; i++)
            {
                _days.Add(tempDate.AddDays(i));
            }
            OnPropertyChanged("Days");
        }

        /// <summary>
        /// This command and the others below are created on the first get and then cached; the
        /// setter can replace the cached one.
        /// </summary>
        public DelegateCommand YearPreCommand
        {
            get
            {
                if (_yearPreCommand == null)
                {
                    _yearPreCommand = new DelegateCommand(() =>
                    {
                        // AddYears clamps the day: day 29 of February moved one year back becomes
                        // day 28. CurrentDay is updated too, so the next construction from the
                        // Current* values stays valid.
                        DateTime tempDate = new DateTime(CurrentYear, CurrentMonth, CurrentDay).AddYears(-1);
                        CurrentYear = tempDate.Year;
                        CurrentMonth = tempDate.Month;
                        CurrentDay = tempDate.Day;
                        // Navigation changes only the view and never SelectedDate, so the grid is
                        // rebuilt here directly rather than through the change callback.
                        SetCalendar(CurrentYear, CurrentMonth);
                    });
                }
                return this._yearPreCommand;
            }
            set
            {
                this._yearPreCommand = value;
            }
        }
        DelegateCommand _yearPreCommand;

        public DelegateCommand YearNextCommand
        {
            get
            {
                if (_yearNextCommand == null)
                {
                    _yearNextCommand = new DelegateCommand(() =>
                    {
                        DateTime tempDate = new DateTime(CurrentYear, CurrentMonth, CurrentDay).AddYears(1);
                        CurrentYear = tempDate.Year;
                        CurrentMonth = tempDate.Month;
                        CurrentDay = tempDate.Day;
                        SetCalendar(CurrentYear, CurrentMonth);
                    });
                }
                return this._yearNextCommand;
            }
            set
            {
                this._yearNextCommand = value;
            }
        }
        DelegateCommand _yearNextCommand;

        public DelegateCommand MonthPreCommand
        {
            get
            {
                if (_monthPreCommand == null)
                {
                    _monthPreCommand = new DelegateCommand(() =>
                    {
                        // AddMonths rolls the year and clamps the day. Month 1 moved back gives
                        // month 12 of the previous year, and day 31 moved into a 30-day month
                        // becomes day 30.
                        DateTime tempDate = new DateTime(CurrentYear, CurrentMonth, CurrentDay).AddMonths(-1);
                        CurrentYear = tempDate.Year;
                        CurrentMonth = tempDate.Month;
                        CurrentDay = tempDate.Day;
                        SetCalendar(CurrentYear, CurrentMonth);
                    });
                }
                return this._monthPreCommand;
            }
            set
            {
                this._monthPreCommand = value;
            }
        }
        DelegateCommand _monthPreCommand;


        public DelegateCommand MonthNextCommand
        {
            get
            {
                if (_monthNextCommand == null)
                {
                    _monthNextCommand = new DelegateCommand(() =>
                    {
                        DateTime tempDate = new DateTime(CurrentYear, CurrentMonth, CurrentDay).AddMonths(1);
                        CurrentYear = tempDate.Year;
                        CurrentMonth = tempDate.Month;
                        CurrentDay = tempDate.Day;
                        SetCalendar(CurrentYear, CurrentMonth);
                    });
                }
                return this._monthNextCommand;
            }
            set
            {
                this._monthNextCommand = value;
            }
        }
        DelegateCommand _monthNextCommand;
        public DelegateCommand<object> ChooseDateCommand
        {
            get
            {
                if (_chooseDateCommand == null)
                {
                    _chooseDateCommand = new DelegateCommand<object>((p) =>
                    {
                        // Parameters that are not a DateTime, including null, are ignored.
                        if (p is DateTime)
                        {
                            DateTime time = (DateTime)p;
                            ChooseDateMethod(time);
                        }
                    });
                }
                return this._chooseDateCommand;
            }
            set
            {
                this._chooseDateCommand = value;
            }
        }
        DelegateCommand<object> _chooseDateCommand;
        private void ChooseDateMethod(DateTime newSelectDate)
        {
            // Picking a day keeps the time of the current selection, or uses the present time when
            // nothing is selected. Cells from neighbouring months are valid picks, and the change
            // callback then moves the grid to that month.
            if (this.SelectedDate == null)
            {
                this.SelectedDate = new DateTime(newSelectDate.Year, newSelectDate.Month, newSelectDate.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            }
            else
            {
                this.SelectedDate = new DateTime(newSelectDate.Year, newSelectDate.Month, newSelectDate.Day, this.SelectedDate.Value.Hour, this.SelectedDate.Value.Minute, this.SelectedDate.Value.Second);
            }
            
        }
        #endregion

        #region 时间

        public DelegateCommand<object> ChooseHourCommand
        {
            get
            {
                if (_chooseHourCommand == null)
                {
                    _chooseHourCommand = new DelegateCommand<object>((p) =>
                    {
                        if (p is DateTime)
                        {
                            DateTime time = (DateTime)p;
                            ChooseHourMethod(time);
                        }
                    });
                }
                return this._chooseHourCommand;
            }
            set
            {
                this._chooseHourCommand = value;
            }
        }
        DelegateCommand<object> _chooseHourCommand;
        private void ChooseHourMethod(DateTime newSelectTime)
        {
            // CurrentHour is set first. When the callback later writes the same hour, the setter
            // treats it as unchanged and does nothing.
            this.CurrentHour = newSelectTime.Hour;
            if (this.SelectedDate == null)
            {
                // With no selection yet, the date and the other time parts come from now.
                this.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, newSelectTime.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            }
            else
            {
                this.SelectedDate = new DateTime(this.SelectedDate.Value.Year, this.SelectedDate.Value.Month, this.SelectedDate.Value.Day, newSelectTime.Hour, this.SelectedDate.Value.Minute, this.SelectedDate.Value.Second);
            }
        }

        public DelegateCommand<object> ChooseMinuteCommand
        {
            get
            {
                if (_chooseMinuteCommand == null)
                {
                    _chooseMinuteCommand = new DelegateCommand<object>((p) =>
                    {
                        if (p is DateTime)
                        {
                            DateTime time = (DateTime)p;
                            ChooseMinuteMethod(time);
                        }
                    });
                }
                return this._chooseMinuteCommand;
            }
            set
            {
                this._chooseMinuteCommand = value;
            }
        }
        DelegateCommand<object> _chooseMinuteCommand;
        private void ChooseMinuteMethod(DateTime newSelectTime)
        {
            // This follows the same pattern as the hour pick. Only the minute changes, and the
            // rest comes from the selection or from now.
            this.CurrentMinute=newSelectTime.Minute;
            if (SelectedDate == null)
            {
                this.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, newSelectTime.Minute, DateTime.Now.Second);
            }
            else
            {
                this.SelectedDate = new DateTime(this.SelectedDate.Value.Year, this.SelectedDate.Value.Month, this.SelectedDate.Value.Day,this.SelectedDate.Value.Hour,newSelectTime.Minute,this.SelectedDate.Value.Second);
            }
        }

        public DelegateCommand<object> ChooseSecondCommand
        {
            get
            {
                if (_chooseSecondCommand == null)
                {
                    _chooseSecondCommand = new DelegateCommand<object>((p) =>
                    {
                        if (p is DateTime)
                        {
                            DateTime time = (DateTime)p;
                            ChooseSecondMethod(time);
                        }
                    });
                }
                return this._chooseSecondCommand;
            }
            set
            {
                this._chooseSecondCommand = value;
            }
        }
        DelegateCommand<object> _chooseSecondCommand;
        private void ChooseSecondMethod(DateTime newSelectTime)
        {
            // Only the second changes. The other parts are kept from the selection or taken from
            // now.
            this.CurrentSecond= newSelectTime.Second;
            if (SelectedDate == null)
            {
                this.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, newSelectTime.Second);
            }
            else
            {
                this.SelectedDate = new DateTime(this.SelectedDate.Value.Year, this.SelectedDate.Value.Month, this.SelectedDate.Value.Day,this.SelectedDate.Value.Hour,this.SelectedDate.Value.Minute,newSelectTime.Second);
            }
        }
        #endregion
        private void OKMethod()
        {
            this.IsOpen = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Every choose command writes SelectedDate at once, so closing the popup here needs no
            // extra commit step.
            this.IsOpen = false;
        }
    }
}
