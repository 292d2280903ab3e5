/*
 * Provides a base window that opens maximized in normal runs. Under an attached debugger it opens
 * in Normal state and not topmost. It fades in each time it becomes visible and closes on Escape
 * when IsClose allows. Title-bar text, store and staff details, online state and hosted child
 * content are dependency properties that templates can bind; the remaining properties are plain
 * CLR properties that callers set and read. On Loaded it looks up template buttons named minState
 * and return and wires them to minimize and close; Unloaded detaches those handlers again.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace MiveDor.Cashier.UI.Controls
{
    public class CustomWindow : Window
    {
        private Window parentWindow;

        #region DependencyProperty

        /// <summary>
        /// Each dependency property below uses this class as owner, so bindings see its changes.
        /// The string ones default to empty except SubTitle, the two flags default to false, and
        /// ChildContent defaults to null.
        /// </summary>
        public static readonly DependencyProperty IsLineOnProperty =
            DependencyProperty.Register(nameof(IsLineOn),
                typeof(bool), typeof(CustomWindow),
                new PropertyMetadata(false));

        public static readonly DependencyProperty TitleBarTitleProperty =
                    DependencyProperty.Register(nameof(TitleBarTitle),
                        typeof(string), typeof(CustomWindow),
                         new PropertyMetadata(""));

        /// <summary>
        /// Unlike the other string properties, SubTitle has a non-empty default, so a window that
        /// never sets it still returns that text.
        /// </summary>
        public static readonly DependencyProperty SubTitleProperty =
                   DependencyProperty.Register(nameof(SubTitle),
                       typeof(string), typeof(CustomWindow),
                        new PropertyMetadata("会员注册"));

        public static readonly DependencyProperty StoreNameProperty =
                   DependencyProperty.Register(nameof(StoreName),
                       typeof(string), typeof(CustomWindow),
                        new PropertyMetadata(""));

        public static readonly DependencyProperty StaffIDProperty =
                           DependencyProperty.Register(nameof(StaffID),
                               typeof(string), typeof(CustomWindow),
                                new PropertyMetadata(""));

        public static readonly DependencyProperty IsOnlineProperty =
                    DependencyProperty.Register(nameof(IsOnline),
                        typeof(bool), typeof(CustomWindow),
                         new PropertyMetadata(false));

        public static readonly DependencyProperty ChildContentProperty =
                   DependencyProperty.Register(nameof(ChildContent),
                       typeof(FrameworkElement), typeof(CustomWindow),
                        new PropertyMetadata(null));



        #endregion

        #region C# Property

        /// <summary>
        /// Gates the Escape-key close in CustomWindow_KeyUp. It defaults to true, so every window
        /// closes on Escape unless a caller turns this off.
        /// </summary>
        public bool IsClose { get; set; } = true;

        /// <summary>
        /// Plain CLR properties like this one raise no change notification, so a binding sees only
        /// the value present when it is evaluated.
        /// </summary>
        public bool ShowDialogResult
        {
            get; set;
        }

        public Action<CustomWindow> CloseAction
        {
            get; set;
        }

        public Window ParentWindow
        {
            get
            {
                return parentWindow;
            }
            set
            {
                parentWindow = value;
                // Only while a debugger is attached does assigning a parent make this window take
                // the parent's size and position, switching to Normal state first. In that branch
                // a null value throws NullReferenceException; outside a debugger null is simply
                // stored.
                if (Debugger.IsAttached)
                {
                    WindowState = WindowState.Normal;
                    Width = value.Width;
                    Height = value.Height;
                    Left = value.Left;
                    Top = value.Top;
                }
            }
        }

        public bool IsLineOn
        {
            get
            {
                return (bool)GetValue(IsLineOnProperty);
            }
            set
            {
                SetValue(IsLineOnProperty, value);
            }
        }

        public string TitleBarTitle
        {
            get
            {
                return (string)GetValue(TitleBarTitleProperty);
            }
            set
            {
                SetValue(TitleBarTitleProperty, value);
            }
        }

        public string SubTitle
        {
            get
            {
                return (string)GetValue(SubTitleProperty);
            }
            set
            {
                SetValue(SubTitleProperty, value);
            }
        }

        public string StoreName
        {
            get
            {
                return (string)GetValue(StoreNameProperty);
            }
            set
            {
                SetValue(StoreNameProperty, value);
            }
        }

        public string StaffID
        {
            get
            {
                return (string)GetValue(StaffIDProperty);
            }
            set
            {
                SetValue(StaffIDProperty, value);
            }
        }

        public bool IsOnline
        {
            get
            {
                return (bool)GetValue(IsOnlineProperty);
            }
            set
            {
                SetValue(IsOnlineProperty, value);
            }
        }

        public FrameworkElement ChildContent
        {
            get
            {
                return (FrameworkElement)GetValue(ChildContentProperty);
            }
            set
            {
                SetValue(ChildContentProperty, value);
            }
        }

        public string ChildTitle { get; set; }

        public CornerRadius CornerRadius { get; set; }

        public double TitleBarHeight { get; set; } = 54;

        public ImageSource TitleBarIco { get; set; }

        public Brush TitleBarBackground { get; set; }

        public Brush TitleBarForground { get; set; }

        public ImageSource LineOnImageSource { get; set; }

        public ImageSource LineOffImageSource { get; set; }

        public ImageSource MinNomalImageSource { get; set; }

        public ImageSource MinMouseOverImageSource { get; set; }

        public ImageSource CloseNomalImageSource { get; set; }

        public ImageSource CloseMouseOverImageSource { get; set; }

        public string ShowResult { get; set; }

        public decimal Amount { get; set; }

        public object ShowObjectResult { get; set; }

        #endregion

        #region Constructors

        public CustomWindow()
        {
            // With a debugger attached the window opens in Normal state and Topmost is forced off.
            // Otherwise it opens maximized and Topmost is left untouched.
            if (Debugger.IsAttached)
            {
                WindowState = WindowState.Normal;
                Topmost = false;
            }
            else
            {
                WindowState = WindowState.Maximized;
            }

            IsVisibleChanged += CustomWindow_IsVisibleChanged;
            KeyUp += CustomWindow_KeyUp;
            Loaded += CustomWindow_Loaded;
            Unloaded += CustomWindow_Unloaded;
            // Passes the current Icon value to ResourceUtil.BuildLogoBitmapImage and assigns back
            // whatever image it returns.
            Icon = Util.ResourceUtil.BuildLogoBitmapImage(this.Icon);
        }

        private void CustomWindow_KeyUp(object sender, KeyEventArgs e)
        {
            // Runs on KeyUp, so the close happens when Escape is released. When IsClose is false
            // the key is ignored and left unhandled.
            if (e.Key == Key.Escape)
            {
                if (IsClose)
                {
                    this.Close();
                }
            }
        }

        #endregion

        #region Event Method

        private void CustomWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true only when becoming visible, so hiding starts nothing. FindResource
            // throws if no resource named showWindowDoubleAnimation is reachable. Each new showing
            // restarts the Opacity animation.
            if ((bool)e.NewValue)
            {
                BeginAnimation(OpacityProperty, (System.Windows.Media.Animation.DoubleAnimation)this.FindResource("showWindowDoubleAnimation"));
            }
        }

        private void CustomWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes the handlers wired in CustomWindow_Loaded, so a later Loaded does not
            // subscribe the same button twice.
            CustomButton min = UiComponentHelper.FindVisualChildItem<CustomButton>(this, "minState");
            if (min != null)
            {
                min.Click -= MinWindowState;
            }

            CustomButton customerCloser = UiComponentHelper.FindVisualChildItem<CustomButton>(this, "return");
            if (customerCloser != null)
            {
                customerCloser.Click -= CustomButton_Click;
            }
        }

        private void CustomWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Buttons are looked up after loading, when the templated visual tree exists. The null
            // checks let templates without a minState or return button load without error.
            CustomButton min =  UiComponentHelper.FindVisualChildItem<CustomButton>(this, "minState");
            if (min != null)
            {
                min.Click += MinWindowState;
            }

            CustomButton customerCloser = UiComponentHelper.FindVisualChildItem<CustomButton>(this, "return");
            if (customerCloser != null)
            {
                customerCloser.Click += CustomButton_Click;
            }
        }

        private void MinWindowState(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Handler for the template's return button. Unlike the Escape path, it closes regardless
        /// of IsClose.
        /// </summary>
        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion



        #region Others
        #endregion
    }
}
