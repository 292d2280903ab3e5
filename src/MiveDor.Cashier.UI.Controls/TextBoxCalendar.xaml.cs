/*
 * A date-and-time picker that keeps its value as text in SelectedDate, in the form yyyy-MM-dd
 * HH:mm:ss. The text is built from a calendar date and three string parts for hour, minute and
 * second. Typing in a part box, the plus and minus buttons, the current-time button and setting
 * Time all end in ShowSelectedDateTime. That method rewrites SelectedDate only when the combined
 * text parses. _isUpdateTimeAll stops each part setter from rebuilding SelectedDate while all
 * three parts are being replaced. _isOpen is raised around time edits so that a calendar selection
 * change seen meanwhile leaves the popup open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// TextBoxCalendar.xaml 的交互逻辑
    /// </summary>
    public partial class TextBoxCalendar
    {
        /// <summary>
        /// Backing value of Time. The getter returns the last value assigned and is never refreshed
        /// from SelectedDate or the parts.
        /// </summary>
        private DateTime _time = Consts.NullDateTime;
        private bool _isUpdateTimeAll;
        private bool _isOpen;

        public TextBoxCalendar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 查询日期
        /// </summary>
        public static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register("SelectedDate", typeof(string),
                typeof(TextBoxCalendar));

        /// <summary>
        /// 查询日期
        /// </summary>
        public string SelectedDate
        {
            get { return (string)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        /// <summary>
        /// 时分秒
        /// </summary>
        public static readonly DependencyProperty TimeHourProperty =
            DependencyProperty.Register("TimeHour", typeof(string), typeof(TextBoxCalendar));

        /// <summary>
        /// 时分秒
        /// </summary>
        public static readonly DependencyProperty TimeMinuteProperty =
            DependencyProperty.Register("TimeMinute", typeof(string), typeof(TextBoxCalendar));

        /// <summary>
        /// 时分秒
        /// </summary>
        public static readonly DependencyProperty TimeSecondProperty =
            DependencyProperty.Register("TimeSecond", typeof(string), typeof(TextBoxCalendar));

        /// <summary>
        /// Setting Time copies only its hour, minute and second into the parts. The date in
        /// SelectedDate is kept, and when SelectedDate is empty or not a date, nothing is written
        /// to it.
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            set
            {
                _time = value;
                this.InitTime(value);
            }
        }

        /// <summary>
        /// 时
        /// </summary>
        public string TimeHour
        {
            get { return (string)GetValue(TimeHourProperty); }
            set
            {
                SetValue(TimeHourProperty, value);
                // Each part setter rebuilds SelectedDate at once, unless InitTime is replacing all
                // three parts.
                this.UpdateOneTimePartKeepOpen();
            }
        }

        /// <summary>
        /// 分
        /// </summary>
        public string TimeMinute
        {
            get { return (string)GetValue(TimeMinuteProperty); }
            set
            {
                SetValue(TimeMinuteProperty, value);
                this.UpdateOneTimePartKeepOpen();
            }
        }

        /// <summary>
        /// 秒
        /// </summary>
        public string TimeSecond
        {
            get { return (string)GetValue(TimeSecondProperty); }
            set
            {
                SetValue(TimeSecondProperty, value);
                this.UpdateOneTimePartKeepOpen();
            }
        }

        /// <summary>
        /// 时间格式
        /// </summary>
        public string TimeFormat { get; set; }

        /// <summary>
        /// Rebuilds SelectedDate after a single part changes. It is skipped while _isUpdateTimeAll
        /// is set, because InitTime then does one rebuild after all three parts are in place.
        /// </summary>
        private void UpdateOneTimePartKeepOpen()
        {
            if (!_isUpdateTimeAll)
            {
                _isOpen = true;
                TryUpdateTime();
                _isOpen = false;
            }
        }

        /// <summary>
        /// 初始化时间
        /// </summary>
        /// <param name="time"></param>
        private void InitTime(DateTime time)
        {
             
            // The flag makes the three setters in UpdateTimeParts skip their own rebuild.
            // SelectedDate is then written once, by the TryUpdateTime below, from a consistent set
            // of parts rather than from a new hour paired with the old minute and second.
            _isUpdateTimeAll = true;
            UpdateTimeParts(time);
            TryUpdateTime();
            _isUpdateTimeAll = false;            
        }

        /// <summary>
        /// 点击开始时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void start_Click(object sender, RoutedEventArgs e)
        {
            this.startPopup.IsOpen = true;
        }

        /// <summary>
        /// 选择开始日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.StartCalendar.SelectedDate.HasValue)
            {
                // The picked day is combined with the time currently in the part boxes, so
                // choosing a date keeps the entered time.
                ShowSelectedDateTime(this.StartCalendar.SelectedDate.Value, GetSelectedTime());
            }

            // A date the user picks arrives with _isOpen false and closes the popup. A change
            // raised while a time edit holds _isOpen true leaves it open.
            this.startPopup.IsOpen = this._isOpen;

            // Marks the routed selection event handled so it does not bubble on to ancestor
            // elements.
            e.Handled = true;
        }

        /// <summary>
        /// 今天
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting the calendar's SelectedDate raises SelectedDatesChanged. Its handler above
            // writes today's date with the current time parts and, with _isOpen false, closes the
            // popup.
            this.StartCalendar.SelectedDate = DateTime.Now;
            _isOpen = false;
            e.Handled = true;
        }

        /// <summary>
        /// 当前时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrTime_Click(object sender, RoutedEventArgs e)
        {
            _isOpen = true;
            // The parts are filled from the clock and then written with the selected date, so the
            // date is kept and only the time jumps to now.
            UpdateTimeParts(DateTime.Now);
            ShowSelectedDateTime(GetSelectedDate(), GetSelectedTime());
            _isOpen = false;

            e.Handled = true;
        }

        /// <summary>
        /// 时间减少
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rudSS_Click(object sender, RoutedEventArgs e)
        {
            _isOpen = true;
            var time = GetSelectedTime();
            // The - and + buttons take no focus, so the hour, minute or second box the user clicked
            // keeps it and is the part stepped. A part already at zero is not decremented, so the
            // value never goes below 00:00:00.
            if (hourTime.IsFocused && time.Hour > 0)
            {
                time = time.AddHours(-1);
            }
            else if (minuteTime.IsFocused && time.Minute > 0)
            {
                time = time.AddMinutes(-1);
            }
            else if (secondTime.IsFocused && time.Second > 0)
            {
                time = time.AddSeconds(-1);
            }
            // UpdateTimeParts goes through each part setter, and with _isUpdateTimeAll false here,
            // each one rebuilds SelectedDate in turn. The call below then writes the final value
            // from the stepped time directly.
            UpdateTimeParts(time);
            ShowSelectedDateTime(GetSelectedDate(), time);           
            _isOpen = false;
        }

        private  void UpdateTimeParts(DateTime time)
        {
            this.TimeHour = time.ToString(@"HH");
            this.TimeMinute = time.ToString(@"mm");
            this.TimeSecond = time.ToString(@"ss");
        }

        /// <summary>
        /// Falls back to today when SelectedDate is empty or does not parse, so the time buttons
        /// still produce a full value before any date is picked.
        /// </summary>
        private DateTime GetSelectedDate()
        {
            var dt = DateTime.Now;
            if (DateTime.TryParse(this.SelectedDate , out dt))
            {
                return dt.Date;
            }
            return DateTime.Now.Date;
        }

        private DateTime GetSelectedTime()
        {
            // A time-only string such as "23:59:00" parses to today at that time. Text that does
            // not parse falls back to the current time.
            var dt = DateTime.Now;
            if (DateTime.TryParse(TimeHour +":" + TimeMinute +":"+ TimeSecond , out dt))
            {
                return dt;
            }
            return DateTime.Now;
        }

        /// <summary>
        /// 时间增加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addSS_Click(object sender, RoutedEventArgs e)
        {
            _isOpen = true;
            var time = GetSelectedTime();
            // There is no bound here, and steps carry like clock arithmetic: 10:59:00 plus a
            // minute gives 11:00:00. 23:30:00 plus an hour gives 00:30:00, because only the time
            // of day is kept and the date still comes from GetSelectedDate. With no part box
            // focused, the time is written back unchanged.
            if (hourTime.IsFocused)
            {
                time = time.AddHours(1);
            }
            else if (minuteTime.IsFocused)
            {
                time = time.AddMinutes(1);
            }
            else if (secondTime.IsFocused)
            {
                time = time.AddSeconds(1);
            }
            UpdateTimeParts(time);
            ShowSelectedDateTime(GetSelectedDate(), time);
            _isOpen = false;
        }

        /// <summary>
        /// 显示选择的日期
        /// </summary>
        /// <param name="datePart">日期</param>
        /// <param name="timePart">时间</param>
        private void ShowSelectedDateTime(DateTime datePart , DateTime timePart)
        {
            // The local Time string hides the Time property, so this method writes only
            // SelectedDate and never _time. The round-trip parse means SelectedDate changes only
            // when the combined text is a valid date and time.
            var Time = string.Format("{0:yyyy-MM-dd} {1:HH:mm:ss}"  ,datePart, timePart);
            DateTime dt;
            if (DateTime.TryParse(Time , out dt))
            {
                SelectedDate = Time; ;
            }

        }

        /// <summary>
        /// 时间输入框键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Time_KeyDown(object sender, KeyEventArgs e)
        {
            // This tests the live keyboard state for Return rather than e.Key, so the branch runs
            // whenever Return is held while any key-down reaches this handler.
            if ( Keyboard.IsKeyDown(Key.Return))
            {
                if (TryUpdateTime())
                {
                    this._isOpen = false ;
                    // On a valid entry the popup closes and the key is consumed.
                    CloseCalendar();
                    e.Handled = true;
                }
                else
                {
                    (sender as TextBox)?.Focus();
                    // Focus goes back to the box being typed in before the exception leaves the
                    // handler, so the bad part can be corrected there.
                    throw new ServiceException("时间输入错误，请改正");
                }
            }
        }

        private void CloseCalendar()
        {
            this.startPopup.IsOpen = false;
        }

        private bool TryUpdateTime()
        {
            // Empty parts or an empty SelectedDate count as failure, so pressing Return before a
            // date is chosen ends in the exception in Time_KeyDown.
            if (this.TimeHour.IsNullOrEmpty() || this.TimeMinute.IsNullOrEmpty() ||
                this.TimeSecond.IsNullOrEmpty() || this.SelectedDate.IsNullOrEmpty())
            {
                return false;
            }

            DateTime dtTime;
            // The parts are checked by parsing them onto today's date. Only the time from this
            // parse is used; the date comes from SelectedDate.
            var isOk = DateTime.TryParse(string.Format(@"{0:yyyy-MM-dd} {1}:{2}:{3}", DateTime.Now, TimeHour,
                TimeMinute, TimeSecond), out dtTime);

            DateTime dtSelected;
            if (isOk && DateTime.TryParse(this.SelectedDate, out dtSelected))
            {
                ShowSelectedDateTime(dtSelected, dtTime);
            }
            // The result reflects only the time parse. With valid parts but a SelectedDate that
            // does not parse, it returns true without writing anything.
            return isOk;
        }

        private void hourTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Routing the typed text through the property setter makes each keystroke that leaves
            // a parsable time rebuild SelectedDate.
            this.TimeHour = hourTime.Text;
        }

        private void minuteTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.TimeMinute = minuteTime.Text;
        }

        private void secondTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.TimeSecond = secondTime.Text;
        }
    }
}
