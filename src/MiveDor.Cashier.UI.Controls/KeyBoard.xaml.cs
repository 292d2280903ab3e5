/*
 * A WPF on-screen keypad whose buttons each carry a key code in their Tag. A click either handles
 * the Enter code itself or passes the code on to CustomKeyboardHelper.HandleInput. Enter runs
 * EnterCommand when one is bound. Otherwise it simulates a real Enter press and release through
 * keybd_event, so the focused control receives it as ordinary keyboard input.
 */
using MiveDor.Cashier.UI.Resource.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public partial class KeyBoard : UserControl
    {
        /// <summary>是否禁用数字键盘</summary>
        public bool IsDisable { get; set; }

        public string ConfirmButtonContent { get; set; } = "确定";

        /// <summary>
        /// A dependency property, so XAML can bind a view-model command to it; its null default
        /// makes the Enter key fall back to a simulated keystroke.
        /// </summary>
        public static readonly DependencyProperty EnterCommandProperty = DependencyProperty.Register(
            "EnterCommand", typeof(ICommand), typeof(KeyBoard), new PropertyMetadata(default(ICommand)));

        public ICommand EnterCommand
        {
            get { return (ICommand)GetValue(EnterCommandProperty); }
            set { SetValue(EnterCommandProperty, value); }
        }

        public static readonly DependencyProperty BorderPaddingProperty = DependencyProperty.Register(
            "BorderPadding", typeof(Thickness), typeof(KeyBoard), new PropertyMetadata(new Thickness(10)));

        public Thickness BorderPadding
        {
            get { return (Thickness)GetValue(BorderPaddingProperty); }
            set { SetValue(BorderPaddingProperty, value); }
        }

        public KeyBoard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 按键事件
        /// </summary>
        /// <param name="sender">按键按钮</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Every button wired to this handler needs a Tag, because a button without one would
            // throw on ToString.
            string key = (sender as Button).Tag.ToString();
          
            

            #region 特殊操作-回车
            if (key == KeyBoard_Event.KeyEnter)
            {
                // Both the down and the up event are sent so the system sees a complete keystroke;
                // returning afterwards keeps the Enter code out of HandleInput.
                if (EnterCommand == null)
                {
                    //按下回车键
                    KeyBoard_Event.keybd_event(13, 0, KeyBoard_Event.KeyDown, 0);
                    //抬起回车键
                    KeyBoard_Event.keybd_event(13, 0, KeyBoard_Event.KeyUp, 0);
                    return;
                }

                // The command is executed with a null parameter, and CanExecute is not consulted
                // first.
                EnterCommand.Execute(null);
                return;
            }
            #endregion
       



            // Every non-Enter key code, including the delete and clear codes, goes to the shared
            // helper unchanged.
            CustomKeyboardHelper.HandleInput(key);
        }
    }
}
