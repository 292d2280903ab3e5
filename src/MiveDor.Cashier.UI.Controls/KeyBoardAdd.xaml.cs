/*
 * A numeric keypad that writes straight into whichever TextBox or PasswordBox has keyboard focus
 * when a button is clicked. Each button's Tag holds either a character to insert or one of the
 * delete, clear and Enter codes defined in KeyBoard_Event. Enter is intercepted first: it calls
 * EnterAction if one is assigned, and otherwise simulates a full Enter keystroke. Other keys are
 * applied to the focused box, and a click does nothing while focus is on any other kind of
 * element.
 */
using MiveDor.Cashier.UI.Resource.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public partial class KeyBoardAdd : UserControl
    {
        /// <summary>
        /// This is a plain public field rather than an event, so assigning it replaces any handler
        /// set earlier.
        /// </summary>
        public Action EnterAction;

        /// <summary>是否禁用数字键盘</summary>
        public bool IsDisable { get; set; }

        public string ConfirmButtonContent { get; set; } = "确定";

        public KeyBoardAdd()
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
           

            #region 特殊操作-回车
            if (key == KeyBoard_Event.KeyEnter)
            {
                if (this.EnterAction == null)
                {
                    //按下回车键
                    KeyBoard_Event.keybd_event(13, 0, KeyBoard_Event.KeyDown, 0);
                    //抬起回车键
                    KeyBoard_Event.keybd_event(13, 0, KeyBoard_Event.KeyUp, 0);
                    return;
                }

                this.EnterAction?.Invoke();
                return;
            }
            #endregion
        



            // Focus is read at click time; if a keypad button holds keyboard focus at that moment,
            // neither branch below matches and the click has no effect.
            var outputElement = Keyboard.FocusedElement;
            TextBox textBox = null;
            PasswordBox passwordBox = null;

            if (outputElement is TextBox)
            {
                textBox = outputElement as TextBox;
                // Because Enter has already returned above, only the clear code gets past this
                // check while IsDisable is set; the PasswordBox branch does not look at IsDisable.
                if (this.IsDisable && key != KeyBoard_Event.KeyClear && key != KeyBoard_Event.KeyEnter)
                    return;
                // Any selection wipes the whole text, not just the selected part, before the key
                // is applied; for example, with "123" and "2" selected, pressing 5 starts from an
                // empty box.
                if (textBox.SelectedText != "")
                {
                    textBox.SelectedText = "";
                    textBox.Text = "";
                }

                if (key == KeyBoard_Event.KeyDelete)
                {
                   

                    // Deleting at the caret is left to the helper, unlike the PasswordBox branch.
                    CustomKeyboardHelper.RemoveCursorChar(textBox);
                }
                else if (key == KeyBoard_Event.KeyClear)
                    textBox.Text = "";
                else if (key == KeyBoard_Event.KeyEnter)
                    KeyBoard_Event.keybd_event(13, 0, KeyBoard_Event.KeyDown, 0);
                else
                    CustomKeyboardHelper.InsertTextToTextBox(textBox, key);
         
            }
            else if (outputElement is PasswordBox)
            {
                passwordBox = outputElement as PasswordBox;

                if (key == KeyBoard_Event.KeyDelete)
                {
                    // Delete always removes the last character, for example "1234" becomes "123";
                    // the length check stops Remove from being called with index -1 on an empty
                    // password.
                    if (passwordBox.Password.Length > 0)
                        passwordBox.Password = passwordBox.Password.Remove(passwordBox.Password.Length - 1, 1);
                }
                else if (key == KeyBoard_Event.KeyClear)
                    passwordBox.Password = "";
                else if (key == KeyBoard_Event.KeyEnter)
                {
                    //按下回车键
                    KeyBoard_Event.keybd_event(13, 0, KeyBoard_Event.KeyDown, 0);
                    //抬起回车键
                    KeyBoard_Event.keybd_event(13, 0, KeyBoard_Event.KeyUp, 0);
                }
                else
                    passwordBox.Password += key;
            }
         
           
        }
    }
}
