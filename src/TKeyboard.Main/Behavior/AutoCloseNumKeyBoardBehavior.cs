/*
 * Closes an on-screen number keyboard when the user works with the host window outside the
 * attached element. After the element loads, the behavior hooks the window's preview mouse-down,
 * key-down and wheel events. Each event is first checked against IgnoreControl. Mouse-down events
 * are also hit-tested against the element, and any event that passes these checks runs Command.
 * OnDetaching removes the same handlers from the same window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;

namespace TKeyboard.Main.Behavior
{
    public class AutoCloseNumKeyBoardBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Holds the window found at Loaded so OnDetaching can unhook that exact instance; it stays
        /// null when the element has no window, and then no events are hooked.
        /// </summary>
        Window _window;

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command",
            typeof(ICommand), typeof(AutoCloseNumKeyBoardBehavior));
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public static readonly DependencyProperty IgnoreControlProperty = DependencyProperty.Register("IgnoreControl",
         typeof(System.Windows.Controls.Control), typeof(AutoCloseNumKeyBoardBehavior));
        public System.Windows.Controls.Control IgnoreControl
        {
            get => (System.Windows.Controls.Control)GetValue(IgnoreControlProperty);
            set => SetValue(IgnoreControlProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            //首先得等界面加载完成，找到父窗口
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            _window = Window.GetWindow(AssociatedObject);
            if (_window != null)
            {
                // Preview (tunneling) events reach this handler before any child control can
                // handle or mark the input.
                _window.PreviewMouseDown += Window_PreviewInputEvent;
                _window.PreviewKeyDown += Window_PreviewInputEvent;
                _window.PreviewMouseWheel += Window_PreviewInputEvent;
            }
        }

        protected override void OnDetaching()
        {
            if (_window != null)
            {
                _window.PreviewMouseDown -= Window_PreviewInputEvent;
                _window.PreviewKeyDown -= Window_PreviewInputEvent;
                _window.PreviewMouseWheel -= Window_PreviewInputEvent;
            }
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            base.OnDetaching();
        }

        /// <summary>
        /// One handler serves all three events, so it takes EventArgs and reads OriginalSource from
        /// whichever concrete type arrives.
        /// </summary>
        private void Window_PreviewInputEvent(object sender, System.EventArgs e)
        {
            DependencyObject clickedObject = null;

            if (e is MouseButtonEventArgs mouseArgs)
            {
                clickedObject = mouseArgs.OriginalSource as DependencyObject;
            }
            else if (e is MouseWheelEventArgs wheelArgs)
            {
                clickedObject = wheelArgs.OriginalSource as DependencyObject;
            }
            else if (e is KeyEventArgs keyArgs)
            {
                clickedObject = keyArgs.OriginalSource as DependencyObject;
            }

            //仍然不隐藏数字键盘
            if (IgnoreControl != null && clickedObject == IgnoreControl)
            {
                return;
            }
            // For key presses, any focus inside IgnoreControl keeps the keyboard open, not only a
            // key whose source is the control itself.
            if (e is KeyEventArgs && IgnoreControl != null && IgnoreControl.IsKeyboardFocusWithin)
            {
                return;
            }

            // 如果点击的是AssociatedObject或其子元素，则不隐藏键盘
            HitTestResult hitTestResult = null;
            // Only mouse-button events are hit-tested, so key and wheel events leave hitTestResult
            // null and run the command unless an IgnoreControl check returned first.
            if (e is MouseButtonEventArgs)
            {
                var args = e as MouseButtonEventArgs;
                // The position is taken relative to AssociatedObject, so HitTest is non-null only
                // when the press lands on the element or one of its visible descendants.
                hitTestResult = VisualTreeHelper.HitTest(AssociatedObject, args.GetPosition(AssociatedObject));
            }

            if (hitTestResult == null && Command != null && Command.CanExecute(null))
            {
                //移动到尾部
                if (IgnoreControl is TextBox tb)
                {
                    // This applies only when IgnoreControl is a TextBox; other control types are
                    // left untouched before the command runs.
                    tb.CaretIndex = tb.Text.Length;
                    tb.SelectionLength = 0;
                }

                // 点击其他区域时执行命令
                Command.Execute(null);
            }
        }
    }
}
