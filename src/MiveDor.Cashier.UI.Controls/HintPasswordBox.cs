/*
 * A UserControl that hosts a PasswordBox and mirrors its Password into a two-way dependency
 * property. A change on either side is copied to the other. _isSyncing stops the copy from
 * bouncing back, because setting one side raises the other side's change handler. Each direction
 * calls PasswordCharChangedAction once per change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 可绑定密码的密码框（WPF 的 PasswordBox 不能绑定 Password）；密码改变后调用 PasswordCharChangedAction
    /// </summary>
    public class HintPasswordBox : UserControl
    {
        private readonly PasswordBox _passwordBox = new PasswordBox();
        /// <summary>
        /// True only while one side is being written from the other; both handlers return early
        /// while it is set.
        /// </summary>
        private bool _isSyncing;

        /// <summary>
        /// BindsTwoWayByDefault makes a plain {Binding} write typed passwords back to the source
        /// without Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register(nameof(Password), typeof(string), typeof(HintPasswordBox),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        /// <summary>
        /// 密码改变后的回调
        /// </summary>
        public Action PasswordCharChangedAction { get; set; }

        public HintPasswordBox()
        {
            // The wrapper is not a tab stop, so Tab moves straight into the inner PasswordBox.
            IsTabStop = false;
            _passwordBox.PasswordChanged += PasswordBox_PasswordChanged;
            GotFocus += (s, e) =>
            {
                // Only focus landing on the wrapper itself is forwarded. Focus events that bubble
                // up from the inner box carry it as OriginalSource and are ignored.
                if (ReferenceEquals(e.OriginalSource, this))
                {
                    _passwordBox.Focus();
                }
            };
            Content = _passwordBox;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (_isSyncing)
            {
                return;
            }
            _isSyncing = true;
            // Setting Password raises OnPasswordChanged, which sees the flag and returns, so the
            // callback below fires once.
            Password = _passwordBox.Password;
            _isSyncing = false;
            PasswordCharChangedAction?.Invoke();
        }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (HintPasswordBox)d;
            if (box._isSyncing)
            {
                return;
            }
            box._isSyncing = true;
            // A null bound value becomes an empty password. Assigning the inner Password raises
            // PasswordChanged, which returns early because of the flag.
            box._passwordBox.Password = e.NewValue as string ?? string.Empty;
            box._isSyncing = false;
            box.PasswordCharChangedAction?.Invoke();
        }

        /// <summary>
        /// 焦点交给内部的密码框
        /// </summary>
        public new bool Focus()
        {
            // Being declared with new, this only hides UIElement.Focus. A call through a UIElement
            // reference focuses the wrapper, and the GotFocus handler then forwards focus inward.
            return _passwordBox.Focus();
        }
    }
}
