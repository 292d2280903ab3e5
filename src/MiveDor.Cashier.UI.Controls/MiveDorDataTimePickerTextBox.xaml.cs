/*
 * Wraps a date-time entry field with a drop-down popup and exposes its visual and behavioural
 * settings as dependency properties, so the XAML template and the hosting view can bind to them.
 * The chosen value travels through the two-way SelectedDateTime property. The quick-pick buttons
 * are set up by pairs of a visibility flag and an ICommand property that the host supplies. The
 * named DateTimePopup element is opened and closed by the handlers here: three input handlers flip
 * its IsOpen state, and both Loaded and Unloaded force it shut.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;
namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// TextBox带日期选择控件
    /// </summary>
    public partial class MiveDorDataTimePickerTextBox : UserControl
    {
        public MiveDorDataTimePickerTextBox()
        {
            // InitializeComponent assigns the DateTimePopup field while it loads the XAML, so it
            // must run before any handler below can touch that field.
            InitializeComponent();
        }

        /// <summary>
        /// 是否显示今日按钮
        /// </summary>
        public bool IsTodayButtonVisible
        {
            get { return (bool)GetValue(IsTodayButtonVisibleProperty); }
            set { SetValue(IsTodayButtonVisibleProperty, value); }
        }
        /// <summary>
        /// Each of the four quick-pick flags defaults to false, so these buttons stay off unless
        /// the host sets the flag to true.
        /// </summary>
        public static readonly DependencyProperty IsTodayButtonVisibleProperty =
            DependencyProperty.Register("IsTodayButtonVisible", typeof(bool), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(false));

        /// <summary>
        /// 是否显示昨日按钮
        /// </summary>
        public bool IsYesterdayButtonVisible
        {
            get { return (bool)GetValue(IsYesterdayButtonVisibleProperty); }
            set { SetValue(IsYesterdayButtonVisibleProperty, value); }
        }
        public static readonly DependencyProperty IsYesterdayButtonVisibleProperty =
            DependencyProperty.Register("IsYesterdayButtonVisible", typeof(bool), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(false));

        /// <summary>
        /// 是否显示上周按钮
        /// </summary>
        public bool IsLastWeekButtonVisible
        {
            get { return (bool)GetValue(IsLastWeekButtonVisibleProperty); }
            set { SetValue(IsLastWeekButtonVisibleProperty, value); }
        }
        public static readonly DependencyProperty IsLastWeekButtonVisibleProperty =
            DependencyProperty.Register("IsLastWeekButtonVisible", typeof(bool), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(false));

        /// <summary>
        /// 是否显示上月按钮
        /// </summary>
        public bool IsLastMonthButtonVisible
        {
            get { return (bool)GetValue(IsLastMonthButtonVisibleProperty); }
            set { SetValue(IsLastMonthButtonVisibleProperty, value); }
        }
        public static readonly DependencyProperty IsLastMonthButtonVisibleProperty =
            DependencyProperty.Register("IsLastMonthButtonVisible", typeof(bool), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(false));



        /// <summary>
        /// 选日按钮显示状态
        /// </summary>
        public Visibility ShowPickBtn
        {
            get { return (Visibility)GetValue(ShowPickBtnProperty); }
            set { SetValue(ShowPickBtnProperty, value); }
        }
        /// <summary>
        /// This is a Visibility rather than a bool, so the host can choose between Collapsed, which
        /// frees the button's layout space, and Hidden, which keeps the space empty.
        /// </summary>
        public static readonly DependencyProperty ShowPickBtnProperty =
            DependencyProperty.Register("ShowPickBtn", typeof(Visibility), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(Visibility.Visible));



        /// <summary>
        /// 选日按钮背景图
        /// </summary>
        public ImageSource PickDateImageSource
        {
            get { return (ImageSource)GetValue(PickDateImageSourceProperty); }
            set { SetValue(PickDateImageSourceProperty, value); }
        }
        /// <summary>
        /// The default BitmapImage is created once in static metadata and shared by every instance.
        /// The pack URI resolves only if the image is built as a Resource in the
        /// MiveDor.Cashier.UI assembly.
        /// </summary>
        public static readonly DependencyProperty PickDateImageSourceProperty =
            DependencyProperty.Register("PickDateImageSource", typeof(ImageSource), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Common/TextBoxDropDown_icon.png", UriKind.Absolute))));



        /// <summary>
        /// 日期时间控件边框的厚度
        /// </summary>
        public Thickness DateBorderThickness
        {
            get { return (Thickness)GetValue(DateBorderThicknessProperty); }
            set { SetValue(DateBorderThicknessProperty, value); }
        }
        /// <summary>
        /// Thickness(1) is a uniform value: it applies one unit on all four sides.
        /// </summary>
        public static readonly DependencyProperty DateBorderThicknessProperty =
            DependencyProperty.Register("DateBorderThickness", typeof(Thickness), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(new Thickness(1)));



        /// <summary>
        /// USERCONTROL的前景
        /// </summary>
        public Brush DateTimeFg
        {
            get { return (Brush)GetValue(DateTimeFgProperty); }
            set { SetValue(DateTimeFgProperty, value); }
        }
        /// <summary>
        /// Brushes.Black and Brushes.White are frozen shared instances, so every control starts
        /// with the same brush object. To change the colour, assign a new brush instead of
        /// modifying the default.
        /// </summary>
        public static readonly DependencyProperty DateTimeFgProperty =
            DependencyProperty.Register("DateTimeFg", typeof(Brush), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(Brushes.Black));



        /// <summary>
        /// USERCONTROL的背景
        /// </summary>
        public Brush DateTimeBg
        {
            get { return (Brush)GetValue(DateTimeBgProperty); }
            set { SetValue(DateTimeBgProperty, value); }
        }
        public static readonly DependencyProperty DateTimeBgProperty =
            DependencyProperty.Register("DateTimeBg", typeof(Brush), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(Brushes.White));



        /// <summary>
        /// 水印
        /// </summary>
        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }
        /// <summary>
        /// The default is an empty string. BindsTwoWayByDefault means a binding that names no Mode
        /// also writes edits back to its source.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(MiveDorDataTimePickerTextBox), new FrameworkPropertyMetadata(string.Empty) { BindsTwoWayByDefault = true });



        /// <summary>
        /// 控件弹出水平方向的位置
        /// </summary>
        public HorizontalAlignment PopupHorizontal
        {
            get { return (HorizontalAlignment)GetValue(PopupHorizontalProperty); }
            set { SetValue(PopupHorizontalProperty, value); }
        }
        /// <summary>
        /// The default is Left, and like Watermark the property binds two-way by default.
        /// </summary>
        public static readonly DependencyProperty PopupHorizontalProperty =
            DependencyProperty.Register("PopupHorizontal", typeof(HorizontalAlignment), typeof(MiveDorDataTimePickerTextBox), new FrameworkPropertyMetadata(HorizontalAlignment.Left) { BindsTwoWayByDefault = true });



        /// <summary>
        /// 所选择的日期与时间
        /// </summary>
        public DateTime? SelectedDateTime
        {
            get { return (DateTime?)GetValue(SelectedDateTimeProperty); }
            set { SetValue(SelectedDateTimeProperty, value); }
        }
        /// <summary>
        /// No default value is given, so SelectedDateTime starts as null, meaning no value chosen.
        /// Because it binds two-way by default, a plain binding pushes the picked value back to the
        /// source.
        /// </summary>
        public static readonly DependencyProperty SelectedDateTimeProperty =
            DependencyProperty.Register("SelectedDateTime", typeof(DateTime?), typeof(MiveDorDataTimePickerTextBox), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnSelectedDateTimeChanged)) { BindsTwoWayByDefault = true });

        private static void OnSelectedDateTimeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            
        }



        /// <summary>
        /// Loaded can fire again each time the control re-enters the visual tree, so the popup is
        /// forced closed every time, not only on first display.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DateTimePopup.IsOpen = false;
        }

        /// <summary>
        /// Closing the popup on Unloaded means the control never leaves the tree with its popup
        /// still open.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DateTimePopup.IsOpen = false;
        }



        /// <summary>
        /// This handler and the two below invert IsOpen rather than setting it to true, so a second
        /// activation of the same element closes the popup it opened.
        /// </summary>
        private void OpenPopup_Click(object sender, RoutedEventArgs e)
        {
            DateTimePopup.IsOpen = !DateTimePopup.IsOpen;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DateTimePopup.IsOpen = !DateTimePopup.IsOpen;
        }

        /// <summary>
        /// A Preview event tunnels from the root down, so this toggle runs before inner elements
        /// see the press, even if one of them later marks the event handled.
        /// </summary>
        private void DataTime_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DateTimePopup.IsOpen = !DateTimePopup.IsOpen;
        }

        /// <summary>
        /// 今日按钮命令
        /// </summary>
        public ICommand ToDayCmd
        {
            get { return (ICommand)GetValue(ToDayCmdProperty); }
            set { SetValue(ToDayCmdProperty, value); }
        }
        /// <summary>
        /// Each command defaults to null, so a bound button has no action until the host assigns
        /// one. The code-behind handlers here do not execute these commands themselves.
        /// </summary>
        public static readonly DependencyProperty ToDayCmdProperty =
            DependencyProperty.Register("ToDayCmd", typeof(ICommand), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(null));


        /// <summary>
        /// 昨日按钮命令
        /// </summary>
        public ICommand YesterDayCmd
        {
            get { return (ICommand)GetValue(YesterDayCmdProperty); }
            set { SetValue(YesterDayCmdProperty, value); }
        }
        public static readonly DependencyProperty YesterDayCmdProperty =
            DependencyProperty.Register("YesterDayCmd", typeof(ICommand), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(null));


        /// <summary>
        /// 上周按钮命令
        /// </summary>
        public ICommand LastWeekCmd
        {
            get { return (ICommand)GetValue(LastWeekCmdProperty); }
            set { SetValue(LastWeekCmdProperty, value); }
        }
        public static readonly DependencyProperty LastWeekCmdProperty =
            DependencyProperty.Register("LastWeekCmd", typeof(ICommand), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(null));


        /// <summary>
        /// 上月按钮命令
        /// </summary>
        public ICommand LastMonthCmd
        {
            get { return (ICommand)GetValue(LastMonthCmdProperty); }
            set { SetValue(LastMonthCmdProperty, value); }
        }
        public static readonly DependencyProperty LastMonthCmdProperty =
            DependencyProperty.Register("LastMonthCmd", typeof(ICommand), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(null));




        /// <summary>
        /// 确认按钮命令
        /// </summary>
        public ICommand ConfirmCmd
        {
            get { return (ICommand)GetValue(ConfirmCmdProperty); }
            set { SetValue(ConfirmCmdProperty, value); }
        }
        /// <summary>
        /// Like the quick-pick commands, ConfirmCmd defaults to null until the host provides one.
        /// </summary>
        public static readonly DependencyProperty ConfirmCmdProperty =
            DependencyProperty.Register("ConfirmCmd", typeof(ICommand), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(null));



        public bool PopupIsOpen
        {
            get { return (bool)GetValue(PopupIsOpenProperty); }
            set { SetValue(PopupIsOpenProperty, value); }
        }

        public static readonly DependencyProperty PopupIsOpenProperty =
            DependencyProperty.Register("PopupIsOpen", typeof(bool), typeof(MiveDorDataTimePickerTextBox), new PropertyMetadata(false));
    }
}
