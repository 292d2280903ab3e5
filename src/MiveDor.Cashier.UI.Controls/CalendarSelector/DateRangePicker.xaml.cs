using HandyControl.Controls;
using Prism.Commands;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls.CalendarSelector
{
    /// <summary>
    /// DateRangePicker.xaml 的交互逻辑
    /// </summary>
    public partial class DateRangePicker : UserControl
    {
        
        /// <summary>
        /// StartConfirmCmd is a plain CLR property with no change notification, so it is created
        /// here, before any binding reads it. Assigning it later would not reach bindings that
        /// already read it.
        /// </summary>
        public DateRangePicker()
        {
            InitializeComponent();
            this.Loaded += DateRangePicker_Loaded;
            StartConfirmCmd = new DelegateCommand(Confirm);
        }

        public ICommand StartConfirmCmd { get; private set; }

        /// <summary>
        /// Confirming the start time moves the user on to the end-time popup. Nothing here closes
        /// the start popup.
        /// </summary>
        private void Confirm()
        {
            EndPopupIsOpen = true;
        }

        private void DateRangePicker_Loaded(object sender, RoutedEventArgs e)
        {

        }

        public DateTime? StartTime
        {
            get { return (DateTime?)GetValue(StartTimeProperty); }
            // Bindings and styles write through SetValue and skip this setter, so only code that
            // assigns StartTime directly gets the truncation below.
            set {
                if (value != null)
                {
                    // Formatting and parsing again drops the fraction of a second and leaves Kind
                    // Unspecified. For example, 10:15:30.750 is stored as 10:15:30.
                    this.SetValue(StartTimeProperty, DateTime.Parse(value.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                }
                else
                {
                    this.SetValue(StartTimeProperty, value);
                }

            }
        }

        // Using a DependencyProperty as the backing store for StartTime.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StartTimeProperty =
            DependencyProperty.Register("StartTime", typeof(DateTime?), typeof(DateRangePicker), new PropertyMetadata(null));

        public DateTime? EndTime
        {
            get { return (DateTime?)GetValue(EndTimeProperty); }
            // Same as StartTime: only direct assignments pass through this setter, and the round
            // trip drops sub-second precision.
            set {
                if (value != null)
                {
                    this.SetValue(EndTimeProperty, DateTime.Parse(value.Value.ToString("yyyy-MM-dd HH:mm:ss")));
                }
                else
                {
                    this.SetValue(EndTimeProperty, value);
                }

            }
        }


        // Using a DependencyProperty as the backing store for EndTime.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EndTimeProperty =
            DependencyProperty.Register("EndTime", typeof(DateTime?), typeof(DateRangePicker), new PropertyMetadata(null));



        /// <summary>
        /// The quick-range commands are null by default. The host supplies them; this class never
        /// creates them.
        /// </summary>
        public ICommand ToDayCmd
        {
            get { return (ICommand)GetValue(ToDayCmdProperty); }
            set { SetValue(ToDayCmdProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ToDayCmd.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ToDayCmdProperty =
            DependencyProperty.Register("ToDayCmd", typeof(ICommand), typeof(DateRangePicker), new PropertyMetadata(null));

        public ICommand YesterDayCmd
        {
            get { return (ICommand)GetValue(YesterDayCmdProperty); }
            set { SetValue(YesterDayCmdProperty, value); }
        }

        // Using a DependencyProperty as the backing store for YesterDayCmd.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty YesterDayCmdProperty =
            DependencyProperty.Register("YesterDayCmd", typeof(ICommand), typeof(DateRangePicker), new PropertyMetadata(null));



        public ICommand LastWeekCmd
        {
            get { return (ICommand)GetValue(LastWeekCmdProperty); }
            set { SetValue(LastWeekCmdProperty, value); }
        }

        // Using a DependencyProperty as the backing store for LastWeekCmd.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LastWeekCmdProperty =
            DependencyProperty.Register("LastWeekCmd", typeof(ICommand), typeof(DateRangePicker), new PropertyMetadata(null));





        public ICommand LastMonthCmd
        {
            get { return (ICommand)GetValue(LastMonthCmdProperty); }
            set { SetValue(LastMonthCmdProperty, value); }
        }

        // Using a DependencyProperty as the backing store for LastMonthCmd.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LastMonthCmdProperty =
            DependencyProperty.Register("LastMonthCmd", typeof(ICommand), typeof(DateRangePicker), new PropertyMetadata(null));


        /// <summary>
        /// 今天按钮是否可见（默认隐藏）
        /// </summary>
        public bool IsTodayButtonVisible
        {
            get { return (bool)GetValue(IsTodayButtonVisibleProperty); }
            set { SetValue(IsTodayButtonVisibleProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsTodayButtonVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsTodayButtonVisibleProperty =
            DependencyProperty.Register("IsTodayButtonVisible", typeof(bool), typeof(DateRangePicker), new PropertyMetadata(false));



        /// <summary>
        /// Like the other quick-range flags, this defaults to false, so the button stays hidden
        /// unless the host turns it on.
        /// </summary>
        public bool IsYesterdayButtonVisible
        {
            get { return (bool)GetValue(IsYesterdayButtonVisibleProperty); }
            set { SetValue(IsYesterdayButtonVisibleProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsYesterdayButtonVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsYesterdayButtonVisibleProperty =
            DependencyProperty.Register("IsYesterdayButtonVisible", typeof(bool), typeof(DateRangePicker), new PropertyMetadata(false));







        public bool IsLastWeekButtonVisible
        {
            get { return (bool)GetValue(IsLastWeekButtonVisibleProperty); }
            set { SetValue(IsLastWeekButtonVisibleProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsLastWeekButtonVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsLastWeekButtonVisibleProperty =
            DependencyProperty.Register("IsLastWeekButtonVisible", typeof(bool), typeof(DateRangePicker), new PropertyMetadata(false));



        public bool IsLastMonthButtonVisible
        {
            get { return (bool)GetValue(IsLastMonthButtonVisibleProperty); }
            set { SetValue(IsLastMonthButtonVisibleProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsLastMonthButtonVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsLastMonthButtonVisibleProperty =
            DependencyProperty.Register("IsLastMonthButtonVisible", typeof(bool), typeof(DateRangePicker), new PropertyMetadata(false));


        /// <summary>
        /// No change callback is registered here, unlike StartPopupIsOpen. Setting it, as Confirm
        /// does, only has an effect through whatever binds to it.
        /// </summary>
        public bool EndPopupIsOpen
        {
            get { return (bool)GetValue(EndPopupIsOpenProperty); }
            set { SetValue(EndPopupIsOpenProperty, value); }
        }

        // Using a DependencyProperty as the backing store for EndPopupIsOpen.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EndPopupIsOpenProperty =
            DependencyProperty.Register("EndPopupIsOpen", typeof(bool), typeof(DateRangePicker), new PropertyMetadata(false));



        public bool StartPopupIsOpen
        {
            get { return (bool)GetValue(StartPopupIsOpenProperty); }
            set { SetValue(StartPopupIsOpenProperty, value); }
        }

        // Using a DependencyProperty as the backing store for StartPopupIsOpen.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StartPopupIsOpenProperty =
            DependencyProperty.Register("StartPopupIsOpen", typeof(bool), typeof(DateRangePicker), new PropertyMetadata(false,OnPopupStatusChanged));

        /// <summary>
        /// Opens the start popup when StartPopupIsOpen turns true. It uses the same StaysOpen
        /// sequence as Image_MouseLeftButtonDown.
        /// </summary>
        private static void OnPopupStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
            DateRangePicker control=d as DateRangePicker;
            // Only the change to true is handled. The callback fires only when the value changes,
            // so the property must go back to false before a second true will open the popup
            // again.
            if ((bool)e.NewValue)
            {
                
                // StaysOpen is set before opening, so for 600 ms outside clicks cannot
                // light-dismiss the popup.
                control.Start.DateTimePopup.StaysOpen = true;
                control.Start.PopupIsOpen = true;
                // The continuation runs on a thread-pool thread after 600 ms. After that,
                // StaysOpen false restores normal close-on-outside-click.
                Task.Delay(600).ContinueWith(task =>
                {
                    // The popup belongs to the UI thread, so the change has to be marshalled
                    // through the dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        control.Start.DateTimePopup.StaysOpen = false;
                    });
                });
            }

        }

        /// <summary>
        /// Defaults to 4 on every corner.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CornerRadius.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(DateRangePicker), new PropertyMetadata(new CornerRadius(4)));



        /// <summary>
        /// Shared by the image and the text block. The sequence is the same as in
        /// OnPopupStatusChanged: hold the popup open for 600 ms, then allow outside clicks to close
        /// it again.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Start.DateTimePopup.StaysOpen = true;
            Start.PopupIsOpen = true;
            Task.Delay(600).ContinueWith(task =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Start.DateTimePopup.StaysOpen = false;
                });
            });
        }
        
    }
}
