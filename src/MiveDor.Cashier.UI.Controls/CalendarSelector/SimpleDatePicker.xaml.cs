using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiveDor.Cashier.UI.Controls.CalendarSelector
{
    /// <summary>
    /// SimpleDatePicker.xaml 的交互逻辑
    /// </summary>
    public partial class SimpleDatePicker : UserControl
    {
        /// <summary>
        /// Single-date picker. A text box is bound to SelectedDateTime, and a button and the text
        /// area both toggle DateTimePopup.
        /// </summary>
        public SimpleDatePicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is a Visibility rather than a bool. Collapsed removes the button from layout, while
        /// Hidden keeps its space.
        /// </summary>
        public Visibility ShowPickBtn
        {
            get { return (Visibility)GetValue(ShowPickBtnProperty); }
            set { SetValue(ShowPickBtnProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ShowPickBtn.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ShowPickBtnProperty =
            DependencyProperty.Register("ShowPickBtn", typeof(Visibility), typeof(SimpleDatePicker), 
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// The default bitmap is created once in static metadata, so every instance shares it until
        /// PickDateImageSource is set.
        /// </summary>
        public ImageSource PickDateImageSource
        {
            get { return (ImageSource)GetValue(PickDateImageSourceProperty); }
            set { SetValue(PickDateImageSourceProperty, value); }
        }

        // Using a DependencyProperty as the backing store for PickDateImageSource.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PickDateImageSourceProperty =
            DependencyProperty.Register("PickDateImageSource", typeof(ImageSource), typeof(SimpleDatePicker), 
                new PropertyMetadata(new BitmapImage(new Uri(_picPath))));
        /// <summary>
        /// Defaults to a uniform thickness of 1.
        /// </summary>
        public Thickness DateBorderThickness
        {
            get { return (Thickness)GetValue(DateBorderThicknessProperty); }
            set { SetValue(DateBorderThicknessProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DateBorderThickness.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DateBorderThicknessProperty =
            DependencyProperty.Register("DateBorderThickness", typeof(Thickness), typeof(SimpleDatePicker), new PropertyMetadata(new Thickness(1)));



        /// <summary>
        /// Brushes.Black is frozen, so one default instance can be shared across all pickers.
        /// </summary>
        public Brush DateTimeFg
        {
            get { return (Brush)GetValue(DateTimeFgProperty); }
            set { SetValue(DateTimeFgProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DateTimeFg.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DateTimeFgProperty =
            DependencyProperty.Register("DateTimeFg", typeof(Brush), typeof(SimpleDatePicker), new PropertyMetadata(Brushes.Black));



        /// <summary>
        /// Brushes.White is frozen and is shared as the default in the same way.
        /// </summary>
        public Brush DateTimeBg
        {
            get { return (Brush)GetValue(DateTimeBgProperty); }
            set { SetValue(DateTimeBgProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DateTimeBg.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DateTimeBgProperty =
            DependencyProperty.Register("DateTimeBg", typeof(Brush), typeof(SimpleDatePicker), new PropertyMetadata(Brushes.White));




        /// <summary>
        /// Binds two-way by default, so a plain binding in XAML also writes back to the source.
        /// </summary>
        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        /// Being const, the value is inlined at compile time. That lets the static metadata above
        /// use it even though it is declared further down.
        /// </summary>
        private const string _picPath = "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Common/TextBoxDropDown_icon.png";

        // Using a DependencyProperty as the backing store for Watermark.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(SimpleDatePicker),
                new FrameworkPropertyMetadata(string.Empty)
                { BindsTwoWayByDefault = true });

        /// <summary>
        /// Defaults to Left and binds two-way by default.
        /// </summary>
        public HorizontalAlignment PopupHorizontal
        {
            get { return (HorizontalAlignment)GetValue(PopupHorizontalProperty); }
            set { SetValue(PopupHorizontalProperty, value); }
        }

        // Using a DependencyProperty as the backing store for PopupHorizontal.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PopupHorizontalProperty =
            DependencyProperty.Register("PopupHorizontal", typeof(HorizontalAlignment), typeof(SimpleDatePicker),
                new FrameworkPropertyMetadata(HorizontalAlignment.Left)
                { BindsTwoWayByDefault = true });
        

        /// <summary>
        /// Holds text, not a DateTime, and nothing here parses it. The TextBox binding writes back
        /// on lost focus, so whatever the user types reaches the source as it stands.
        /// </summary>
        public string SelectedDateTime
        {
            get { return (string)GetValue(SelectedDateTimeProperty); }
            set { SetValue(SelectedDateTimeProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedDateTime.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedDateTimeProperty =
            DependencyProperty.Register("SelectedDateTime", typeof(string), typeof(SimpleDatePicker), new FrameworkPropertyMetadata(string.Empty)
            { BindsTwoWayByDefault = true });
        /// <summary>
        /// Starts closed each time the control is loaded, including after it is unloaded and then
        /// loaded again.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            DateTimePopup.IsOpen = false;
        }

        /// <summary>
        /// A Popup is shown in its own window. Closing it here keeps it from staying on screen
        /// after the control leaves the visual tree.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DateTimePopup.IsOpen = false;
        }
        
        /// <summary>
        /// The button toggles rather than only opening, so a second click closes the popup.
        /// </summary>
        private void OpenPopup_Click(object sender, RoutedEventArgs e)
        {
            DateTimePopup.IsOpen = !DateTimePopup.IsOpen;
        }

        /// <summary>
        /// Toggles in the same way as the button, so clicks on the grid open and close the popup.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DateTimePopup.IsOpen = !DateTimePopup.IsOpen;
        }

        /// <summary>
        /// The Preview event tunnels, so the toggle runs before the text box handles the click
        /// itself.
        /// </summary>
        private void DataTime_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DateTimePopup.IsOpen = !DateTimePopup.IsOpen;
        }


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
            DependencyProperty.Register("IsTodayButtonVisible", typeof(bool), typeof(SimpleDatePicker), new PropertyMetadata(false));



        /// <summary>
        /// Defaults to false, like the today flag, so the button is hidden unless the host enables
        /// it.
        /// </summary>
        public bool IsYesterdayButtonVisible
        {
            get { return (bool)GetValue(IsYesterdayButtonVisibleProperty); }
            set { SetValue(IsYesterdayButtonVisibleProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsYesterdayButtonVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsYesterdayButtonVisibleProperty =
            DependencyProperty.Register("IsYesterdayButtonVisible", typeof(bool), typeof(SimpleDatePicker), new PropertyMetadata(false));







        public bool IsLastWeekButtonVisible
        {
            get { return (bool)GetValue(IsLastWeekButtonVisibleProperty); }
            set { SetValue(IsLastWeekButtonVisibleProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsLastWeekButtonVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsLastWeekButtonVisibleProperty =
            DependencyProperty.Register("IsLastWeekButtonVisible", typeof(bool), typeof(SimpleDatePicker), new PropertyMetadata(false));



        public bool IsLastMonthButtonVisible
        {
            get { return (bool)GetValue(IsLastMonthButtonVisibleProperty); }
            set { SetValue(IsLastMonthButtonVisibleProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsLastMonthButtonVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsLastMonthButtonVisibleProperty =
            DependencyProperty.Register("IsLastMonthButtonVisible", typeof(bool), typeof(SimpleDatePicker), new PropertyMetadata(false));



        /// <summary>
        /// Null by default; the host binds the quick-range commands.
        /// </summary>
        public ICommand ToDayCmd
        {
            get { return (ICommand)GetValue(ToDayCmdProperty); }
            set { SetValue(ToDayCmdProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ToDayCmd.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ToDayCmdProperty =
            DependencyProperty.Register("ToDayCmd", typeof(ICommand), typeof(SimpleDatePicker), new PropertyMetadata(null));

        public ICommand YesterDayCmd
        {
            get { return (ICommand)GetValue(YesterDayCmdProperty); }
            set { SetValue(YesterDayCmdProperty, value); }
        }

        // Using a DependencyProperty as the backing store for YesterDayCmd.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty YesterDayCmdProperty =
            DependencyProperty.Register("YesterDayCmd", typeof(ICommand), typeof(SimpleDatePicker), new PropertyMetadata(null));



        public ICommand LastWeekCmd
        {
            get { return (ICommand)GetValue(LastWeekCmdProperty); }
            set { SetValue(LastWeekCmdProperty, value); }
        }

        // Using a DependencyProperty as the backing store for LastWeekCmd.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LastWeekCmdProperty =
            DependencyProperty.Register("LastWeekCmd", typeof(ICommand), typeof(SimpleDatePicker), new PropertyMetadata(null));





        public ICommand LastMonthCmd
        {
            get { return (ICommand)GetValue(LastMonthCmdProperty); }
            set { SetValue(LastMonthCmdProperty, value); }
        }

        // Using a DependencyProperty as the backing store for LastMonthCmd.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LastMonthCmdProperty =
            DependencyProperty.Register("LastMonthCmd", typeof(ICommand), typeof(SimpleDatePicker), new PropertyMetadata(null));



        /// <summary>
        /// Null by default. The host decides what confirming a date does.
        /// </summary>
        public ICommand ConfirmCmd
        {
            get { return (ICommand)GetValue(ConfirmCmdProperty); }
            set { SetValue(ConfirmCmdProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ConfirmCmd.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ConfirmCmdProperty =
            DependencyProperty.Register("ConfirmCmd", typeof(ICommand), typeof(SimpleDatePicker), new PropertyMetadata(null));




        /// <summary>
        /// The click handlers in this class toggle DateTimePopup.IsOpen directly and never write
        /// this property.
        /// </summary>
        public bool PopupIsOpen
        {
            get { return (bool)GetValue(PopupIsOpenProperty); }
            set { SetValue(PopupIsOpenProperty, value); }
        }

        // Using a DependencyProperty as the backing store for PopupIsOpen.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PopupIsOpenProperty =
            DependencyProperty.Register("PopupIsOpen", typeof(bool), typeof(SimpleDatePicker), new PropertyMetadata(false));

    }
}
