/*
 * Shows short messages in a small borderless, topmost window that closes itself after two seconds,
 * with at most one such window tracked at a time. Show and Success pick a prefix sign and hand off
 * to ShowText, which queues the window on the UI dispatcher and returns at once; ShowLegacy
 * instead opens a message box that waits for the user. Blank messages and calls made with no
 * running Application are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Common.Toast
{
    /// <summary>
    /// 轻提示：在主窗口中央显示一段文字，数秒后自动消失
    /// </summary>
    public static class Toast
    {
        /// <summary>
        /// 提示显示时长
        /// </summary>
        private static readonly TimeSpan Duration = TimeSpan.FromSeconds(2);

        /// <summary>
        /// 当前显示的提示，新提示会替换它
        /// </summary>
        private static Window _current;

        /// <summary>
        /// 显示提示
        /// </summary>
        /// <param name="message">提示内容，为空时不显示</param>
        /// <param name="image">图标：Warning、Error显示警示样式，其余只显示文字</param>
        public static void Show(string message, MessageBoxImage image = MessageBoxImage.None)
        {
            string prefix;
            switch (image)
            {
                case MessageBoxImage.Warning:
                case MessageBoxImage.Error:
                    prefix = "⚠ ";
                    break;
                default:
                    prefix = string.Empty;
                    break;
            }
            // The bare message is passed too so the blank check looks at it and not at the
            // prefixed text, which would never be blank.
            ShowText(prefix + message, message);
        }

        /// <summary>
        /// 显示异常的用户消息
        /// </summary>
        public static void Show(Exception exception)
        {
            // The friendly text comes from ExceptionHandler and is shown with the warning sign.
            Show(ExceptionHandler.GetFriendlyMessage(exception), MessageBoxImage.Error);
        }

        /// <summary>
        /// 显示成功提示
        /// </summary>
        public static void Success(string message)
        {
            ShowText("✔ " + message, message);
        }

        /// <summary>
        /// 以需要确认的消息框显示（用于异常等需要用户确认的提示）
        /// </summary>
        public static void ShowLegacy(string message)
        {
            if (string.IsNullOrWhiteSpace(message) || Application.Current == null)
            {
                return;
            }
            // Invoke waits until the user closes the box, so this call blocks its caller.
            Application.Current.Dispatcher.Invoke(() => XMessageBox.ShowOK(message));
        }

        private static void ShowText(string text, string message)
        {
            if (string.IsNullOrWhiteSpace(message) || Application.Current == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Closing the previous toast first keeps only the newest on screen; its Closed
                // handler clears _current before the new toast is stored.
                _current?.Close();

                var owner = Application.Current.MainWindow;
                // ShowActivated false leaves keyboard focus where it was, and the 0xCC alpha gives
                // a partly see-through black backing.
                var toast = new Window
                {
                    WindowStyle = WindowStyle.None,
                    AllowsTransparency = true,
                    Background = Brushes.Transparent,
                    ShowInTaskbar = false,
                    ShowActivated = false,
                    Topmost = true,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = owner != null && owner.IsVisible ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                    Content = new Border
                    {
                        Background = new SolidColorBrush(Color.FromArgb(0xCC, 0, 0, 0)),
                        CornerRadius = new CornerRadius(6),
                        Padding = new Thickness(24, 14, 24, 14),
                        Child = new TextBlock
                        {
                            Text = text,
                            Foreground = Brushes.White,
                            FontSize = 18,
                            TextWrapping = TextWrapping.Wrap,
                            MaxWidth = 600
                        }
                    }
                };
                if (owner != null && owner.IsVisible)
                {
                    toast.Owner = owner;
                }

                // One timer per toast, created on the UI thread, so its Tick runs there and may
                // close the window directly.
                var timer = new DispatcherTimer { Interval = Duration };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    toast.Close();
                };
                toast.Closed += (s, e) =>
                {
                    timer.Stop();
                    // Cleared only if this toast is still the current one, so a late close of an
                    // older toast can't drop the reference to a newer one.
                    if (_current == toast)
                    {
                        _current = null;
                    }
                };
                _current = toast;
                toast.Show();
                timer.Start();
            }));
        }
    }
}
