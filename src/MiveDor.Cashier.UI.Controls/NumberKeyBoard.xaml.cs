/*
 * A numeric keypad whose buttons carry a key code in their Tag. The decimal point is handled here
 * by inserting it at the caret of the focused TextBox. Enter runs EnterCommand with
 * EnterCommandParameter, or simulates an Enter keystroke when no command is bound, and every other
 * code goes to CustomKeyboardHelper.HandleInput. ConfirmButtonContent, EnterCommand,
 * EnterCommandParameter and ShowDecimalPoint are dependency properties, so they can be set through
 * bindings or styles.
 */
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.UI.Resource.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
 

namespace MiveDor.Cashier.UI.Controls
{
    public partial class NumberKeyBoard : UserControl
    {
        /// <summary>
        /// The default label is 确定; as a dependency property it can be bound or changed at runtime.
        /// </summary>
        public static readonly DependencyProperty ConfirmButtonContentProperty =
            DependencyProperty.Register("ConfirmButtonContent", typeof(string), typeof(NumberKeyBoard),
                new PropertyMetadata("确定"));
        public string ConfirmButtonContent
        {
            get => (string)GetValue(ConfirmButtonContentProperty);
            set => SetValue(ConfirmButtonContentProperty, value);
        }

        /// <summary>是否禁用数字键盘</summary>
        public bool IsDisable { get; set; }

        public static readonly DependencyProperty EnterCommandProperty =
            DependencyProperty.Register("EnterCommand", typeof(ICommand), typeof(NumberKeyBoard),
                new PropertyMetadata(null));

        public ICommand EnterCommand
        {
            get => (ICommand)GetValue(EnterCommandProperty);
            set => SetValue(EnterCommandProperty, value);
        }

        /// <summary>
        /// This value is passed to EnterCommand.Execute and is null by default.
        /// </summary>
        public static readonly DependencyProperty EnterCommandParameterProperty =
            DependencyProperty.Register(
                nameof(EnterCommandParameter),
                typeof(object),
                typeof(NumberKeyBoard),
                new PropertyMetadata(null));

        public object EnterCommandParameter
        {
            get => GetValue(EnterCommandParameterProperty);
            set => SetValue(EnterCommandParameterProperty, value);
        }

        public static readonly DependencyProperty ShowDecimalPointProperty =
            DependencyProperty.Register("ShowDecimalPoint", typeof(bool), typeof(NumberKeyBoard),
                new PropertyMetadata(true));

        public bool ShowDecimalPoint
        {
            get => (bool)GetValue(ShowDecimalPointProperty);
            set => SetValue(ShowDecimalPointProperty, value);
        }

        public NumberKeyBoard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 按键事件
        /// </summary>
        /// <param name="sender">按键按钮</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string key = (sender as Button).Tag.ToString();
          
                 // A second point is refused, so "12.5" stays unchanged; the method returns even
                 // when nothing is inserted or no TextBox has focus.
                 if (key == ".")
                {
                    if (Keyboard.FocusedElement is TextBox textBox)
                    {
                        // 只有在文本框没有小数点时才添加
                        if (textBox.IsEnabled && !textBox.Text.Contains("."))
                        {
                            // The point goes in at the caret rather than at the end, so "125" with
                            // the caret at 2 becomes "12.5".
                            int cursorPosition = textBox.CaretIndex;
                            textBox.Text = textBox.Text.Insert(cursorPosition, ".");
                            // 将光标移回插入的位置之后
                            textBox.CaretIndex = cursorPosition + 1;
                        }
                    }
                    return;
                }

                #region 特殊操作-回车
                // Both the decimal point and Enter return before reaching HandleInput.
                if (key == KeyBoard_Event.KeyEnter)
                {
                    if (EnterCommand == null)
                    {
                        //按下回车键
                        KeyBoard_Event.keybd_event(13, 0, KeyBoard_Event.KeyDown, 0);
                        //抬起回车键
                        KeyBoard_Event.keybd_event(13, 0, KeyBoard_Event.KeyUp, 0);
                        return;
                    }

                    // Unlike KeyBoard, this passes EnterCommandParameter to the command;
                    // CanExecute is not checked first.
                    EnterCommand.Execute(EnterCommandParameter);
                    return;
                }
                #endregion

                // All remaining codes, including delete and clear, are handed to the helper
                // unchanged.
                CustomKeyboardHelper.HandleInput(key);
         

        }
    }
}
