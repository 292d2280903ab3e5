/*
 * Opens an on-screen number keyboard for text boxes and user controls. Setting the attached
 * OpenKeyBoard flag on a TextBox adds or removes a preview left-click handler, and each click
 * calls ShowNumKeyBoard. That method navigates the "Keyboard" region to NumberKeyBoardView through
 * the INavRegionManager stored by Init, passing the target control and an Action that moves focus
 * afterwards. ShowNumKeyBoardWithOutFocus does the same for a UserControl, and its Action
 * refocuses that control. The manager field is assigned only in Init, so Init has to run before
 * any keyboard is shown.
 */
using Product.Core.Interfaces;
using Prism.Regions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Main.Behavior
{
    /// <summary>
    /// 数字键盘行为注册
    /// </summary>
    public static  class NumberKeyBoardBehavior
    {
        /// <summary>
        /// The callback ignores any element that is not a TextBox.
        /// </summary>
        public static readonly DependencyProperty OpenKeyBoardProperty =
                 DependencyProperty.RegisterAttached("OpenKeyBoard",
                     typeof(bool),
                     typeof(NumberKeyBoardBehavior),
                     new UIPropertyMetadata(false, OnOpenKeyBoardChanged));

        /// <summary>
        /// Shared by every keyboard opened from this class.
        /// </summary>
        private static INavRegionManager _navRegionManager;
        public static void Init(INavRegionManager navRegionManager)
        {
            _navRegionManager = navRegionManager;
        }

        public static bool GetOpenKeyBoard(DependencyObject obj)
        {
            return (bool)obj.GetValue(OpenKeyBoardProperty);
        }

        public static void SetOpenKeyBoard(DependencyObject obj, bool value)
        {
            obj.SetValue(OpenKeyBoardProperty, value);
        }

        private static void OnOpenKeyBoardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;
            if (textBox == null)
                return;


            if ((bool)e.NewValue == true)
            {
                // The preview event lets the keyboard open before the TextBox handles the click
                // itself.
                textBox.PreviewMouseLeftButtonDown += TextBox_MouseLeftButtonDown;
            }
            else
            {
                textBox.PreviewMouseLeftButtonDown -= TextBox_MouseLeftButtonDown;
            }
        }

        private static void TextBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowNumKeyBoard(sender);
        }

        /// <summary>
        /// 显示数字键盘
        /// </summary>
        public static void ShowNumKeyBoard(object sender)
        {
            if (sender is TextBox textBox)
            {
                // Selects all text once the box has focus, so typed digits replace the current
                // value.
                textBox.GotFocus += TextBox_GotFocus;
                NavigationParameters navigationParameters = new NavigationParameters();
                // The target element and the callback reach NumberKeyBoardView as navigation
                // parameters under the keys "Control" and "Action".
                navigationParameters.Add("Control", textBox);
                navigationParameters.Add("Action", new Action(() =>
                {
                    // Queued at ContextIdle and then delayed 30 ms so it runs after pending input
                    // work. Focus moves to the parent only when the parent is a Grid, which takes
                    // focus off the TextBox.
                    textBox.Parent.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(async () =>
                    {
                        //防止抖动
                        await System.Threading.Tasks.Task.Delay(30);
                        
                        if (textBox.Parent is Grid dragGird)
                        {
                            dragGird.Focus();
                        }
                    }));
                }));

                // The title is empty and there is no content region, so only the Keyboard region
                // navigates. NavProductRegion also adds the empty Title to these parameters.
                _navRegionManager.NavProductRegion("Keyboard", "", "NumberKeyBoardView", null, null,
                    navigationParameters);
            }
        }
        
        public static void ShowNumKeyBoardWithOutFocus(object sender)
        {
            if (sender is UserControl usercontrol)
            {
                NavigationParameters navigationParameters = new NavigationParameters();
                navigationParameters.Add("Control", usercontrol);
                navigationParameters.Add("Action", new Action(() =>
                {
                    // Uses the parent's dispatcher, so the control must have a parent when the
                    // Action runs.
                    usercontrol.Parent.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(async () =>
                    {
                        //防止抖动
                        await System.Threading.Tasks.Task.Delay(30);
                        
                        usercontrol.Focus();
                    }));
                }));

                // Same navigation as ShowNumKeyBoard, but nothing here hooks GotFocus or selects
                // text.
                _navRegionManager.NavProductRegion("Keyboard", "", "NumberKeyBoardView", null, null,
                    navigationParameters);
            }
        }
        
        private static void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox txt)
            {
                // Deferred so SelectAll runs after the click that gave focus has been processed.
                txt.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(async () =>
                {
                    //防止抖动
                    await System.Threading.Tasks.Task.Delay(30);
                    
                    //此时文本框已经获得焦点，可以从容的选中全部文本
                    txt.SelectAll();
                }));
            }
        }
    }
}
