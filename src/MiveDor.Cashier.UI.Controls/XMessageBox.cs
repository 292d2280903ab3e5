/*
 * Builds modal message dialogs. Every public Show method except ShowIconic fixes a mix of buttons,
 * warning mode, No-button visibility, size and message type, then calls one of two ShowInternal
 * overloads. Those overloads fill a MessageBoxViewModel, create the window through
 * InvocationHelper, apply any positive width or height, and show it with ShowDialogTopmostMask.
 * The answer comes from the window's DialogResult when messageType is Notice, and from the view
 * model's YesNoCancelResult otherwise. ShowIconic takes a separate path: it builds an
 * IconMessageWindow, shrinks it when no title bar is shown, and can close it on a timer.
 */
using System;
using System.Windows;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.UI.View.Extensions;
using MiveDor.Cashier.UI.ViewModel;
using System.Windows.Threading;

namespace MiveDor.Cashier.UI.Controls
{
    public class XMessageBox
    {
        /// <summary>
        /// Default size of the iconic window. ShowIconicInternal treats exactly this pair as "no
        /// size given" and shrinks windows that have no title bar.
        /// </summary>
        private const int DefaultIconicWindowWidth = 460;
        private const int DefaultIconicWindowHeight = 360;
        /// <summary>
        /// messageType stays NotKnown, so this shows a MessageBoxWindow and returns the view
        /// model's YesNoCancelResult.
        /// </summary>
        public static bool? Show(string message, string caption = "操作提示", MessageBoxButton button = MessageBoxButton.OKCancel, bool warningMode = false)
        {
            return ShowInternal(message, caption, button, warningMode, trimming: TextTrimming.None);
        }

        public static bool? ShowOkCancelWarning(string message, string caption = "操作提示", int windowWidth = 0, int windowHeight = 0)
        {
            return ShowInternal(message, caption, MessageBoxButton.OKCancel, warningMode: true, windowWidth: windowWidth, windowHeight: windowHeight);
        }

        /// <summary>
        /// Lets the caller choose warning mode, unlike ShowOkCancelWarning. The 00 default is plain
        /// zero, and a width or height of 0 leaves the window's own size in place.
        /// </summary>
        public static bool? ShowOkCancel(string message, string caption = "操作提示", bool warningMode = false, int windowWidth = 00, int windowHeight = 0)
        {
            return ShowInternal(message, caption, MessageBoxButton.OKCancel, warningMode: warningMode, windowWidth: windowWidth, windowHeight: windowHeight);
        }

        /// <summary>
        /// Always uses a width of 680. Only the height is left to the caller, and 0 keeps the
        /// window's own height.
        /// </summary>
        public static bool? ShowYesNoCancel(string message, string caption = "操作提示", int windowHeight = 0)
        {
            return ShowInternal(message, caption, MessageBoxButton.YesNoCancel, warningMode: false, windowWidth: 680, windowHeight: windowHeight);
        }

        /// <summary>
        /// The only shortcut that lets the caller choose text trimming and the message image.
        /// </summary>
        public static bool? ShowOK(string message, string caption = "操作提示", TextTrimming trimming = TextTrimming.None, int windowHeight = 0, MessageImageType messageImageType = MessageImageType.None)
        {
            return ShowInternal(message, caption, MessageBoxButton.OK, trimming: trimming, windowHeight: windowHeight, messageImage: messageImageType);
        }

        /// <summary>
        /// Passes YesNo as the button set with NoButtonVisible false, so the view model is told to
        /// hide the No button.
        /// </summary>
        public static bool? ShowYes(string message, string caption = "操作提示")
        {
            return ShowInternal(message, caption, MessageBoxButton.YesNo, isShowNoButton: false);
        }

        /// <summary>
        /// Passes OKCancel with NoButtonVisible false. ShowYesCancel sends the same request with
        /// warning mode added.
        /// </summary>
        public static bool? ShowYesNo(string message, string caption = "操作提示")
        {
            return ShowInternal(message, caption, MessageBoxButton.OKCancel, isShowNoButton: false);
        }

        public static bool? ShowYesCancel(string message, string caption = "操作提示")
        {
            return ShowInternal(message, caption, MessageBoxButton.OKCancel, warningMode: true, isShowNoButton: false);
        }

        /// <summary>
        /// The only entry point with custom button captions, so it routes to the second
        /// ShowInternal overload. With the default Notice type the answer is the window's
        /// DialogResult; any other type except NotKnown returns YesNoCancelResult.
        /// </summary>
        public static bool? ShowMiveDorYesCancel(string message, string caption = "操作提示", string yesButtonContent = "确定", string noButtonContent = "取消", MessageType messageType = MessageType.Notice)
        {
            return ShowInternal(message, caption, yesButtonContent, noButtonContent, MessageBoxButton.OKCancel, warningMode: true, windowWidth: 0, windowHeight: 0, isShowNoButton: true, trimming: TextTrimming.None, messageImage: MessageImageType.None, messageType: messageType);
        }

        /// <summary>
        /// Sends the same warning OK/Cancel request as ShowMiveDorYesCancel, but with the No button
        /// hidden and no captions set on the view model.
        /// </summary>
        public static bool? ShowMiveDorDelCancel(string message, string caption = "操作提示", MessageType messageType = MessageType.Notice)
        {
            return ShowInternal(message, caption, MessageBoxButton.OKCancel, warningMode: true, windowWidth: 0, windowHeight: 0, isShowNoButton: false, trimming: TextTrimming.None, messageImage: MessageImageType.None, messageType: messageType);
        }

        /// <summary>
        /// A messageType of NotKnown shows MessageBoxWindow; any other value shows
        /// MiveDorMessageBoxWindow.
        /// </summary>
        private static bool? ShowInternal(string message, string caption = "操作提示", MessageBoxButton button = MessageBoxButton.OKCancel, bool warningMode = false, int windowWidth = 0, int windowHeight = 0, bool isShowNoButton = true, TextTrimming trimming = TextTrimming.None, MessageImageType messageImage = MessageImageType.None, MessageType messageType = MessageType.NotKnown)
        {
            // Both window kinds get this view model as DataContext, and it is read back after the
            // dialog for every non-Notice result.
            var vm = new MessageBoxViewModel
            {
                NoButtonVisible = isShowNoButton, // 显示按钮
                WarningMode = warningMode,
                ButtonType = button,
                Message = message,
                Title = caption,
                Trimming = trimming,
                MessageImageType = messageImage
            };
            // Assigned inside the dispatched delegate and read after DispatchInUiThread returns,
            // so the result lines below depend on the delegate having run by then.
            Window result = null;
            // WPF windows must be created and shown on the thread that owns their dispatcher,
            // hence this marshalling.
            InvocationHelper.DispatchInUiThread(() =>
            {
                if (messageType == MessageType.NotKnown)
                {
                    result = new MessageBoxWindow
                    {
                        DataContext = vm
                    };
                }
                else
                {
                    result = new MiveDorMessageBoxWindow
                    {
                        DataContext = vm
                    };
                }
                
                // Zero or negative sizes are ignored, so the window keeps the size from its XAML
                // or style. ShowYesNoCancel, for example, always arrives here with a width of 680.
                if (windowWidth > 0)
                {
                    result.Width = windowWidth;
                }

                if (windowHeight > 0)
                {
                    result.Height = windowHeight;
                }

                result.ShowDialogTopmostMask();
            });

            // Notice reads the window's DialogResult. Every other type, including the default
            // NotKnown, reads YesNoCancelResult from the view model.
            if (messageType == MessageType.Notice)
            {
                return result.DialogResult;
            }
            else
            {
                return vm.YesNoCancelResult;
            }

        }
        
        /// <summary>
        /// Same flow as the overload above, except that it also sets YesButtonContent and
        /// NoButtonContent. Any change to window choice, sizing or result reading has to be made in
        /// both overloads.
        /// </summary>
        private static bool? ShowInternal(string message, string caption = "操作提示", string yesButtonContent = "确定", string noButtonContent = "取消",MessageBoxButton button = MessageBoxButton.OKCancel, bool warningMode = false, int windowWidth = 0, int windowHeight = 0, bool isShowNoButton = true, TextTrimming trimming = TextTrimming.None, MessageImageType messageImage = MessageImageType.None, MessageType messageType = MessageType.NotKnown)
        {
            var vm = new MessageBoxViewModel
            {
                NoButtonVisible = isShowNoButton, // 显示按钮
                WarningMode = warningMode,
                ButtonType = button,
                Message = message,
                Title = caption,
                Trimming = trimming,
                YesButtonContent = yesButtonContent,
                NoButtonContent = noButtonContent,
                MessageImageType = messageImage
            };
            Window result = null;
            InvocationHelper.DispatchInUiThread(() =>
            {
                if (messageType == MessageType.NotKnown)
                {
                    result = new MessageBoxWindow
                    {
                        DataContext = vm
                    };
                }
                else
                {
                    result = new MiveDorMessageBoxWindow
                    {
                        DataContext = vm
                    };
                }
                
                if (windowWidth > 0)
                {
                    result.Width = windowWidth;
                }

                if (windowHeight > 0)
                {
                    result.Height = windowHeight;
                }

                result.ShowDialogTopmostMask();
            });
            if (messageType == MessageType.Notice)
            {
                return result.DialogResult;
            }
            else
            {
                return vm.YesNoCancelResult;
            }

        }

        /// <summary>
        /// 显示图标模式的消息对话框
        /// </summary>
        public static void ShowIconic(string messageTitle, string messageDetail = "", string windowTitle = "操作提示", int windowWidth = DefaultIconicWindowWidth, int windowHeight = DefaultIconicWindowHeight, bool async = false, bool showTitleBar = true, int autoCloseSeconds = -1)
        {
            // async picks DispatchInUiThreadAsync instead of DispatchInUiThread. Both run
            // ShowIconicInternal with the same arguments, and neither returns an answer to the
            // caller.
            if (async)
            {
                InvocationHelper.DispatchInUiThreadAsync(() =>
                {
                    ShowIconicInternal(messageTitle, messageDetail, windowTitle, windowWidth, windowHeight, showTitleBar, autoCloseSeconds);
                });
            }
            else
            {
                InvocationHelper.DispatchInUiThread(() =>
                {
                    ShowIconicInternal(messageTitle, messageDetail, windowTitle, windowWidth, windowHeight, showTitleBar, autoCloseSeconds);
                });
            }
        }

        /// <summary>
        /// Runs through ShowIconic's dispatch. It builds the window, settles its size, arms the
        /// optional auto-close timer, then shows the window.
        /// </summary>
        private static void ShowIconicInternal(string messageTitle, string messageDetail, string windowTitle, int windowWidth, int windowHeight, bool showTitleBar = true, int autoCloseSeconds = -1)
        {
            var window = new IconMessageWindow
            {
                Title = windowTitle,
                MessageTitle = messageTitle,
                MessageDetail = messageDetail,
                ShowTitleBar = showTitleBar
            };

            // 没有标题栏时，应用无标题栏样式以去掉原生阴影
            if (!showTitleBar)
            {
                // 如果存在无标题栏弹窗样式，则应用
                var noTitleStyle = Application.Current.TryFindResource("NoTitlePopupWindow") as Style;
                // If the NoTitlePopupWindow resource is missing, the window keeps its default
                // style and corner radius, but the size shrink below still applies.
                if (noTitleStyle != null)
                {
                    window.Style = noTitleStyle;
                    // 给一个较小的圆角，保持现代风格且避免硬边
                    window.CornerRadius = new CornerRadius(4);
                }
                // 对于无标题栏的弹窗，尝试缩小默认尺寸但允许用户指定更大尺寸
                if (windowWidth == DefaultIconicWindowWidth && windowHeight == DefaultIconicWindowHeight)
                {
                    // Only the untouched default pair of 460 by 360 becomes 260 by 230. A call
                    // with 500 by 360 keeps 500 by 360, because both values must match the
                    // defaults.
                    windowWidth = 260;
                    windowHeight = 230;
                }
            }
            window.Width = windowWidth;
            window.Height = windowHeight;

            // 如果需要自动关闭，启动定时器
            if (autoCloseSeconds > 0)
            {
                // A DispatcherTimer ticks on the dispatcher of the thread that creates it, which
                // is the UI thread here, so Close runs on the thread that owns the window.
                var timer = new DispatcherTimer
                {
                    Interval = TimeSpan.FromSeconds(autoCloseSeconds)
                };

                // The handler stops the timer before closing, so it fires only once. The default
                // autoCloseSeconds of -1, or any value of 0 or less, creates no timer.
                timer.Tick += (sender, e) =>
                {
                    if (sender is DispatcherTimer t)
                    {
                        t.Stop();
                        window?.Close();
                    }
                };
                timer.Start();
            }

            window.ShowDialogTopmostMask();
        }
    }
}
