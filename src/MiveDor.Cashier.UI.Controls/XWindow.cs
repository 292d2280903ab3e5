/*
 * Provides a base window and an attached helper for closing dialogs from bindings. WindowCloser
 * copies a bound bool? into DialogResult of a visible window, which for a modal window also ends
 * the dialog. XWindow centres itself, replaces its icon with the logo, closes on Escape unless
 * told otherwise, and asks a LibViewModelBase DataContext whether closing is allowed. When
 * AutoInitDataOnLoaded is set, it also calls InitData after loading. Its dependency properties
 * hold title-bar, button, border, mask, margin and corner settings that styles or templates can
 * bind to.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.UI.ViewModel;

namespace MiveDor.Cashier.UI.Controls
{
    public static class WindowCloser
    {
        /// <summary>
        /// The callback runs only when the value changes, so setting the same value twice does
        /// nothing the second time. The default value is null.
        /// </summary>
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), typeof(WindowCloser), new PropertyMetadata(DialogResultChanged));

        static void DialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as Window;
            // The IsVisible check skips windows that are hidden or already closed. Setting
            // DialogResult on a window not opened with ShowDialog throws
            // InvalidOperationException.
            if (window != null && window.IsVisible)
            {
                window.DialogResult = e.NewValue as bool?;
            }
        }
        public static void SetDialogResult(Window target, bool? value)
        {
            target.SetValue(DialogResultProperty, value);
        }
    }

    public class XWindow : Window
    {
        /// <summary>
        /// Set in the constructor when an Escape KeyBinding is present. XWindow_KeyDown then leaves
        /// Escape to that binding instead of closing.
        /// </summary>
        private readonly bool _isEscRegistered;
        public bool EscExit { get; set; } = true;
        public XWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Without the full-screen debug flag, the state is forced to Normal. With the flag
            // set, WindowState is left untouched here.
            if (!ApplicationConfig.Debug.ShowFullScreen)
            {
                WindowState = WindowState.Normal;
            }

            // 图标没有用程序的图标，而是用的logo
            Icon = Util.ResourceUtil.BuildLogoBitmapImage(Icon);

            // Looks for an Escape KeyBinding among the InputBindings present at this point. The
            // first match sets the flag and ends the loop.
            foreach (var inputBinding in InputBindings)
            {
                var keyBinding = inputBinding as KeyBinding;
                if (keyBinding == null) continue;
                if (keyBinding.Key != Key.Escape) continue;

                _isEscRegistered = true;
                break;
            }
            Loaded += XWindow_Loaded;
            KeyDown += XWindow_KeyDown;
            Closing += XWindow_Closing;
        }

        private void XWindow_Closing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled only when a LibViewModelBase DataContext returns false from
            // ValidateClosing. A DataContext of any other type, or null, never blocks closing.
            var vm = DataContext as LibViewModelBase;
            if (vm != null && !vm.ValidateClosing())
            {
                e.Cancel = true;
            }
        }

        public bool ShowTitleBar
        {
            get { return (bool)GetValue(ShowTitleBarProperty); }
            set { SetValue(ShowTitleBarProperty, value); }
        }
        public bool ShowTitleLogo
        {
            get { return (bool)GetValue(ShowTitleLogoProperty); }
            set { SetValue(ShowTitleLogoProperty, value); }
        }
        public bool ShowTitleCloser
        {
            get { return (bool)GetValue(ShowTitleCloserProperty); }
            set { SetValue(ShowTitleCloserProperty, value); }
        }
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Thickness ContentContainerMargin
        {
            get { return (Thickness)GetValue(ContentContainerMarginProperty); }
            set { SetValue(ContentContainerMarginProperty, value); }
        }

        public bool ShowMask
        {
            get { return (bool)GetValue(ShowMaskProperty); }
            set { SetValue(ShowMaskProperty, value); }
        }

        public Visibility ShowMinButton
        {
            get { return (Visibility)GetValue(ShowMinButtonProperty); }
            set { SetValue(ShowMinButtonProperty, value); }
        }

        public Visibility ShowMaxRestoreButton
        {
            get { return (Visibility)GetValue(ShowMaxRestoreButtonProperty); }
            set { SetValue(ShowMaxRestoreButtonProperty, value); }
        }

        public bool ShowCloseButton
        {
            get { return (bool)GetValue(ShowCloseButtonProperty); }
            set { SetValue(ShowCloseButtonProperty, value); }
        }

        public bool ShowBorder
        {
            get { return (bool)GetValue(ShowBorderProperty); }
            set { SetValue(ShowBorderProperty, value); }
        }
        /// <summary>
        /// ShowResult and AutoInitDataOnLoaded are plain CLR properties, so unlike the dependency
        /// properties they cannot be targets of a binding.
        /// </summary>
        public string ShowResult { get; set; }
        public bool AutoInitDataOnLoaded { get; set; }
        private void XWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Init();
            // InitData runs only when AutoInitDataOnLoaded is true and the view model is not in
            // design mode, which keeps data loading out of the designer.
            if (AutoInitDataOnLoaded)
            {
                var viewModel = DataContext as LibViewModelBase;
                if (viewModel != null && !viewModel.IsInDesignMode)
                {
                    viewModel.InitData();
                }
            }
        }

        private void Init()
        {
            return;
        }

        private void XWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Closes only on Escape, only while EscExit is true, and only when no Escape
            // KeyBinding was found at construction. Setting Handled stops other handlers from
            // acting on the same key press.
            if ((e.Key != Key.Escape || !EscExit || _isEscRegistered)) return;
            Close();
            e.Handled = true;
        }

        /// <summary>
        /// Defaults: the title bar, title closer, close button and border are shown, and the logo
        /// is hidden. CornerRadius, ContentContainerMargin and ShowMask have no metadata, so they
        /// take their type defaults of zero, zero and false.
        /// </summary>
        public static readonly DependencyProperty ShowTitleBarProperty = DependencyProperty.Register("ShowTitleBar", typeof(bool), typeof(XWindow),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowTitleLogoProperty = DependencyProperty.Register("ShowTitleLogo", typeof(bool), typeof(XWindow),
            new PropertyMetadata(false));

        public static readonly DependencyProperty ShowTitleCloserProperty = DependencyProperty.Register("ShowTitleCloser", typeof(bool), typeof(XWindow),
            new PropertyMetadata(true));

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XWindow));

        public static readonly DependencyProperty ContentContainerMarginProperty = DependencyProperty.Register("ContentContainerMargin", typeof(Thickness), typeof(XWindow));

        public static readonly DependencyProperty ShowMaskProperty = DependencyProperty.Register("ShowMask", typeof(bool), typeof(XWindow));

        /// <summary>
        /// The minimise and max/restore buttons use Visibility rather than bool. Both default to
        /// Visible, so Collapsed or Hidden can be chosen.
        /// </summary>
        public static readonly DependencyProperty ShowMinButtonProperty = DependencyProperty.Register("ShowMinButton", typeof(Visibility), typeof(XWindow),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty ShowMaxRestoreButtonProperty = DependencyProperty.Register("ShowMaxRestoreButton", typeof(Visibility), typeof(XWindow),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty ShowCloseButtonProperty = DependencyProperty.Register("ShowCloseButton", typeof(bool), typeof(XWindow),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowBorderProperty = DependencyProperty.Register("ShowBorder", typeof(bool), typeof(XWindow),
            new PropertyMetadata(true));
    }
}
