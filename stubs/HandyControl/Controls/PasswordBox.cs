// Stand-in for HandyControl (HandyControl.Controls.PasswordBox): a password box that can show its
// password in plain text (ShowPassword) and offers an eye button for that (ShowEyeButton). WPF's
// PasswordBox is sealed, so this control holds one, with a TextBox for the plain view, and takes
// its border, brushes and padding from its own properties.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace HandyControl.Controls
{
    public class PasswordBox : ContentControl
    {
        public static readonly DependencyProperty ShowPasswordProperty = DependencyProperty.Register(
            nameof(ShowPassword), typeof(bool), typeof(PasswordBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnShowPasswordChanged));

        public static readonly DependencyProperty ShowEyeButtonProperty = DependencyProperty.Register(
            nameof(ShowEyeButton), typeof(bool), typeof(PasswordBox), new PropertyMetadata(false));

        private readonly System.Windows.Controls.PasswordBox _passwordBox = new System.Windows.Controls.PasswordBox();

        private readonly System.Windows.Controls.TextBox _plainBox = new System.Windows.Controls.TextBox { Visibility = Visibility.Collapsed };

        static PasswordBox()
        {
            var border = new SolidColorBrush(Color.FromRgb(0xAB, 0xAD, 0xB3));
            border.Freeze();
            BorderThicknessProperty.OverrideMetadata(typeof(PasswordBox), new FrameworkPropertyMetadata(new Thickness(1)));
            BorderBrushProperty.OverrideMetadata(typeof(PasswordBox), new FrameworkPropertyMetadata(border));
            BackgroundProperty.OverrideMetadata(typeof(PasswordBox), new FrameworkPropertyMetadata(Brushes.White));
            VerticalContentAlignmentProperty.OverrideMetadata(typeof(PasswordBox), new FrameworkPropertyMetadata(VerticalAlignment.Center));
            // Tab moves straight to the inner box; Focus() on this control is passed on to it.
            IsTabStopProperty.OverrideMetadata(typeof(PasswordBox), new FrameworkPropertyMetadata(false));
        }

        public PasswordBox()
        {
            foreach (var box in new Control[] { _passwordBox, _plainBox })
            {
                foreach (var property in new[] { BorderThicknessProperty, BorderBrushProperty, BackgroundProperty, ForegroundProperty, PaddingProperty, VerticalContentAlignmentProperty, HorizontalContentAlignmentProperty })
                {
                    box.SetBinding(property, new Binding(property.Name) { Source = this });
                }
            }

            var eyeButton = new ToggleButton
            {
                Focusable = false,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 6, 0),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Content = new Path
                {
                    Data = Geometry.Parse("M0,5 C3,0 11,0 14,5 C11,10 3,10 0,5 Z M7,2.5 A2.5,2.5 0 1 0 7,7.5 A2.5,2.5 0 1 0 7,2.5 Z"),
                    Fill = Brushes.Gray
                }
            };
            eyeButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(ShowPassword)) { Source = this, Mode = BindingMode.TwoWay });
            eyeButton.SetBinding(VisibilityProperty, new Binding(nameof(ShowEyeButton)) { Source = this, Converter = new BooleanToVisibilityConverter() });

            var grid = new Grid();
            grid.Children.Add(_passwordBox);
            grid.Children.Add(_plainBox);
            grid.Children.Add(eyeButton);
            Content = grid;
        }

        /// <summary>
        /// True shows the password in plain text.
        /// </summary>
        public bool ShowPassword
        {
            get => (bool)GetValue(ShowPasswordProperty);
            set => SetValue(ShowPasswordProperty, value);
        }

        /// <summary>
        /// True shows the eye button that switches ShowPassword.
        /// </summary>
        public bool ShowEyeButton
        {
            get => (bool)GetValue(ShowEyeButtonProperty);
            set => SetValue(ShowEyeButtonProperty, value);
        }

        /// <summary>
        /// The password as typed, from whichever box is showing.
        /// </summary>
        public string Password
        {
            get => ShowPassword ? _plainBox.Text : _passwordBox.Password;
            set
            {
                _passwordBox.Password = value ?? string.Empty;
                _plainBox.Text = value ?? string.Empty;
            }
        }

        public void Clear()
        {
            _passwordBox.Clear();
            _plainBox.Clear();
        }

        private Control ActiveBox => ShowPassword ? _plainBox : _passwordBox;

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (Equals(e.NewFocus, this))
            {
                ActiveBox.Focus();
            }
        }

        private static void OnShowPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (PasswordBox)d;
            var hadFocus = box.IsKeyboardFocusWithin;
            if ((bool)e.NewValue)
            {
                box._plainBox.Text = box._passwordBox.Password;
                box._plainBox.Visibility = Visibility.Visible;
                box._passwordBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                box._passwordBox.Password = box._plainBox.Text;
                box._passwordBox.Visibility = Visibility.Visible;
                box._plainBox.Visibility = Visibility.Collapsed;
            }
            // The box that had the caret is now hidden; typing goes on in the one now shown.
            if (hadFocus)
            {
                box.ActiveBox.Focus();
            }
        }
    }
}
