/*
 * Builds its content in code: a 54-high DockPanel with the close button docked right and the title
 * filling the rest. The title text and the button command are bound to this control's own
 * dependency properties, so later changes to Title or SubTitleBarCloseCommand update the visuals.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MiveDor.Cashier.Assests
{
    /// <summary>
    /// 子页面标题栏：标题与关闭按钮，关闭按钮执行 SubTitleBarCloseCommand
    /// </summary>
    public class SubTitleBar : UserControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(SubTitleBar), new PropertyMetadata(string.Empty));

        /// <summary>
        /// With the default null command the button stays enabled, but clicking it does nothing.
        /// </summary>
        public static readonly DependencyProperty SubTitleBarCloseCommandProperty =
            DependencyProperty.Register(nameof(SubTitleBarCloseCommand), typeof(ICommand), typeof(SubTitleBar), new PropertyMetadata(null));

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand SubTitleBarCloseCommand
        {
            get { return (ICommand)GetValue(SubTitleBarCloseCommandProperty); }
            set { SetValue(SubTitleBarCloseCommandProperty, value); }
        }

        public SubTitleBar()
        {
            var title = new TextBlock { VerticalAlignment = VerticalAlignment.Center, FontSize = 18, Margin = new Thickness(10, 0, 0, 0) };
            // Source = this makes the binding resolve against this control rather than the
            // inherited DataContext.
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(Title)) { Source = this });

            // Not focusable, so clicking close does not take keyboard focus from the page's
            // inputs.
            var closeButton = new Button { Content = "关闭", Focusable = false, Margin = new Thickness(0, 0, 10, 0), Padding = new Thickness(10, 4, 10, 4) };
            closeButton.SetBinding(ButtonBase.CommandProperty, new Binding(nameof(SubTitleBarCloseCommand)) { Source = this });
            // Add order matters: with LastChildFill the last added child fills the space. Adding
            // the button before the title lets the title fill, while the button keeps its docked
            // side.
            DockPanel.SetDock(closeButton, Dock.Right);

            var panel = new DockPanel { Height = 54, LastChildFill = true };
            panel.Children.Add(closeButton);
            panel.Children.Add(title);
            Content = panel;
        }
    }
}
