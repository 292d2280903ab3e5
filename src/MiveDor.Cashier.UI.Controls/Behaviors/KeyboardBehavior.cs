/*
 * A behavior for any Control that shows a SoftKeyBoard in one reused Popup. Focus, mouse-down and
 * touch-down open it, and losing focus or, optionally, pressing Enter closes it. To show the
 * keyboard, the behavior puts the popup into the nearest ancestor Panel and places it below a
 * Border named PARM_KeyboardRegion, looked up in the containing Window. To close it, the behavior
 * shuts the popup and takes it out of that Panel again. The Panel property is refreshed on every
 * show attempt, so it always refers to the panel used last.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls.Behaviors
{
    /// <summary>
    /// 输入行为
    /// 1.弹出输入键盘
    /// 2.关闭输入键盘
    /// 3.输入键盘下面新增UI显示
    /// </summary>
    [Obsolete("已弃用，应用内输入键盘统一使用SoftKeyBoard")]
    public class KeyboardBehavior : Behavior<Control>
    {
        /// <summary>
        /// 键盘区域控件名称
        /// </summary>
        private const string PARM_KeyboardRegion = "PARM_KeyboardRegion";

        /// <summary>
        /// 放置键盘的容器
        /// </summary>
        public Panel Panel { get; set; }

        /// <summary>
        /// 自定义输入UC背景 默认透明
        /// </summary>
        public Brush UCBackground { get; set; }

        /// <summary>
        /// 自定义输入UC字体大小 默认两个色块大小
        /// </summary>
        public double UCFontSize { get; set; } = 15D;

        /// <summary>
        /// 是否点击弹出软键盘 默认都弹出
        /// </summary>
        public bool IsClickShowKeyBoard { get; set; } = true;

        /// <summary>
        /// 是否按Enter回车关闭软件盘
        /// </summary>
        public bool IsEnterClose { get; set; }

        /// <summary>
        /// 键盘实例
        /// </summary>
        private Popup popup = new Popup();

        /// <summary>
        /// 构造函数
        /// </summary>
        public KeyboardBehavior()
        {
            // Transparency lets the keyboard's own background, including a transparent
            // UCBackground, show through instead of rendering as black.
            popup.AllowsTransparency = true;
            popup.AllowDrop = true;
        }

        /// <summary>
        /// 焦点注册
        /// </summary>
        protected override void OnAttached()
        {
            // Subscriptions made here must be mirrored in OnDetaching. Otherwise the control keeps
            // a reference to this behavior after it is detached.
            AssociatedObject.GotFocus += AssociatedObject_GotFocus;
            AssociatedObject.LostFocus += AssociatedObject_LostFocus;
            // The Preview event sees Enter before the control handles it, so closing works even
            // when the control handles the key itself.
            AssociatedObject.PreviewKeyDown += AssociatedObject_KeyDown;
            AssociatedObject.PreviewMouseDown += AssociatedObject_MouseDown;
            // Mouse and touch both reopen the keyboard while the control already has focus,
            // because GotFocus does not fire again in that case.
            AssociatedObject.TouchDown += AssociatedObject_TouchDown;
            base.OnAttached();
        }

        /// <summary>
        /// 焦点销毁
        /// </summary>
        protected override void OnDetaching()
        {
            // Unsubscribes the same five handlers that OnAttached added.
            AssociatedObject.GotFocus -= AssociatedObject_GotFocus;
            AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
            AssociatedObject.PreviewKeyDown -= AssociatedObject_KeyDown;
            AssociatedObject.PreviewMouseDown -= AssociatedObject_MouseDown;
            AssociatedObject.TouchDown -= AssociatedObject_TouchDown;

            base.OnDetaching();
        }

        /// <summary>
        /// 失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
        {
            // Any loss of focus closes the keyboard and removes the popup from its panel.
            CloseKeyBoard();
        }

        /// <summary>
        /// 获取焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
        {
            // Receiving focus opens the keyboard whatever the value of IsClickShowKeyBoard, which
            // only gates mouse and touch.
            CreateAndShowKeyBoard();
        }

        /// <summary>
        /// 键盘弹出后回车关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            // Closes only when IsEnterClose is true, which is off by default. Other keys and the
            // default setting leave the keyboard open.
            if (IsEnterClose && e.Key == Key.Return)
            {
                CloseKeyBoard();
            }
        }

        /// <summary>
        ///  鼠标点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Repeated clicks are harmless because CreateAndShowKeyBoard returns early while the
            // popup is still in the panel.
            if (IsClickShowKeyBoard)
            {
                CreateAndShowKeyBoard();
            }
        }

        /// <summary>
        /// 触摸屏点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_TouchDown(object sender, TouchEventArgs e)
        {
            // The touch path is gated by the same IsClickShowKeyBoard flag as the mouse path.
            if (IsClickShowKeyBoard)
            {
                CreateAndShowKeyBoard();
            }
        }

        /// <summary>
        /// 键盘关闭事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Keyboard_ClosedEvent(object sender, EventArgs e)
        {
            CloseKeyBoard();
        }

        private void CreateAndShowKeyBoard()
        {
            // Looked up again on every call, so the behavior follows the control if it moves to a
            // different panel.
            Panel = GetPanel(AssociatedObject);
            // Returns null when the control is not yet in a window's visual tree, for example
            // before it has loaded.
            var window = GetWindow(AssociatedObject);

            // The popup is already shown in this panel, so showing it again would add the same
            // child twice.
            if (popup != null && Panel != null && Panel.Children.Contains(popup))
            {
                return;
            }

            // Nothing can host or place the keyboard without both a panel and a window, so the
            // call quietly does nothing.
            if (Panel == null || window == null)
            {
                return;
            }

            // An element can have only one visual parent, so the popup is skipped while another
            // panel still holds it.
            if (VisualTreeHelper.GetParent(popup) != null)
            {
                return;
            }

            // Looked up by name in the window's namescope. The result is null if nothing has that
            // name or if the named element is not a Border.
            Border keyboardRegion = window.FindName(PARM_KeyboardRegion) as Border;
            // Adding the popup to the panel is what the earlier guards check on later calls.
            Panel.Children.Add(popup);

            // A new keyboard instance is created on every show and replaces the previous popup
            // child.
            SoftKeyBoard kb = new SoftKeyBoard();
            // The background is applied only when one was supplied, so otherwise the keyboard
            // keeps its own default.
            if (UCBackground != null)
            {
                kb.SetValue(KeyBoardAttachProperties.UCBackgroundProperty, UCBackground);
            }
            // The font size is always applied, at 15 unless it was changed.
            kb.SetValue(KeyBoardAttachProperties.UCFontSizeProperty, UCFontSize);
            popup.Child = kb;
            popup.IsOpen = true;
            // With StaysOpen set to true, clicks elsewhere do not close the popup, so closing
            // depends on LostFocus or Enter.
            popup.StaysOpen = true;//点击鼠标不会关闭输入键盘
            // The keyboard is anchored under the named region rather than under the input control
            // itself.
            popup.PlacementTarget = keyboardRegion;
            popup.Placement = PlacementMode.Bottom;
            popup.PopupAnimation = PopupAnimation.Fade;
        }

        /// <summary>
        /// 关闭键盘
        /// </summary>
        private void CloseKeyBoard()
        {
            // Safe to call before any show, because the popup is created together with the
            // behavior.
            if (popup != null)
            {
                popup.IsOpen = false;
            }

            // Panel is null if no show attempt has run yet. Removing a popup that is not a child
            // does nothing.
            if (Panel != null)
            {
                Panel.Children.Remove(popup);
            }
        }

        /// <summary>
        /// 获取Panel控件
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <returns></returns>
        private Panel GetPanel(DependencyObject dependencyObject)
        {
            // The search starts at the parent, so the control itself is never returned.
            dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            // Reaching the root without finding a Panel returns null, and that stops the show.
            if (dependencyObject == null)
            {
                return null;
            }

            if (dependencyObject is Panel)
            {
                return dependencyObject as Panel;
            }

            // Walks one level up per call until a Panel or the root is reached.
            return GetPanel(dependencyObject);
        }

        /// <summary>
        /// 获取Window控件
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <returns></returns>
        private Window GetWindow(DependencyObject dependencyObject)
        {
            // Uses the visual tree, so this returns null for a control that is not connected to a
            // window.
            dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            if (dependencyObject == null)
            {
                return null;
            }

            // A Window is the root of its visual tree, so finding one ends the walk.
            if (dependencyObject is Window)
            {
                return dependencyObject as Window;
            }

            return GetWindow(dependencyObject);
        }
    }
}
