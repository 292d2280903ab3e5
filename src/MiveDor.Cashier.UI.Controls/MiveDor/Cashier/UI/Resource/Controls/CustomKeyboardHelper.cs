/*
 * Applies on-screen keyboard presses to the control that has keyboard focus. HandleInput branches
 * on the focused element's type and on the key. TextBox edits respect the selection, the caret and
 * MaxLength through RemoveCursorChar and InsertTextToTextBox. PasswordBox edits always act at the
 * end of the password.
 */
using System.Windows.Controls;
using System.Windows.Input;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.UI.Resource.Controls
{
    /// <summary>
    /// 屏幕键盘的按键输入：把按键写入当前获得焦点的文本框或密码框
    /// </summary>
    public static class CustomKeyboardHelper
    {
        /// <summary>
        /// 处理一个按键：KeyBoard_Event.KeyDelete 删除，KeyBoard_Event.KeyClear 清空，其余按键作为文字输入。
        /// 焦点不在文本框或密码框上时不做任何事
        /// </summary>
        public static void HandleInput(string key)
        {
            if (key == null)
            {
                return;
            }

            var focusedElement = Keyboard.FocusedElement;
            if (focusedElement is TextBox textBox)
            {
                // Disabled or read-only text boxes ignore keys; the PasswordBox branch has no such
                // check.
                if (!textBox.IsEnabled || textBox.IsReadOnly)
                {
                    return;
                }

                // Keys are compared as strings with the KeyBoard_Event constants; any other
                // string, even several characters, is inserted as text.
                if (key == KeyBoard_Event.KeyDelete)
                {
                    RemoveCursorChar(textBox);
                }
                else if (key == KeyBoard_Event.KeyClear)
                {
                    textBox.Clear();
                }
                else
                {
                    InsertTextToTextBox(textBox, key);
                }
            }
            else if (focusedElement is PasswordBox passwordBox)
            {
                if (key == KeyBoard_Event.KeyDelete)
                {
                    if (passwordBox.Password.Length > 0)
                    {
                        // Removes the last character wherever the caret is. The append branch
                        // below ignores MaxLength.
                        passwordBox.Password = passwordBox.Password.Remove(passwordBox.Password.Length - 1, 1);
                    }
                }
                else if (key == KeyBoard_Event.KeyClear)
                {
                    passwordBox.Clear();
                }
                else
                {
                    passwordBox.Password += key;
                }
            }
        }

        /// <summary>
        /// 删除光标前的一个字符；有选中文字时删除选中的文字
        /// </summary>
        public static void RemoveCursorChar(TextBox textBox)
        {
            var text = textBox.Text ?? string.Empty;
            var start = textBox.SelectionStart;
            var length = textBox.SelectionLength;
            // Example: text "abcd" with the caret at 2 and no selection gives start 1 and length
            // 1, so the result is "acd" with the caret at 1. Selecting "bc" (start 1, length 2)
            // gives "ad".
            if (length == 0)
            {
                if (start == 0)
                {
                    return;
                }
                start -= 1;
                length = 1;
            }

            textBox.Text = text.Remove(start, length);
            // The caret is set explicitly, so it stays where the deletion happened and not
            // wherever assigning Text leaves it.
            textBox.CaretIndex = start;
        }

        /// <summary>
        /// 在光标处插入文字，替换选中的文字；超过 MaxLength 时不插入
        /// </summary>
        public static void InsertTextToTextBox(TextBox textBox, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            var text = textBox.Text ?? string.Empty;
            var start = textBox.SelectionStart;
            // Example: "1234" with the selection at start 1 and length 2 ("23") and value "9":
            // Remove gives "14", Insert gives "194", and the caret moves to 2.
            var newText = text.Remove(start, textBox.SelectionLength).Insert(start, value);
            // MaxLength 0 means no limit. An insert that would exceed the limit is dropped whole,
            // not cut short; for example, MaxLength 4 with "1234" rejects "5".
            if (textBox.MaxLength > 0 && newText.Length > textBox.MaxLength)
            {
                return;
            }

            textBox.Text = newText;
            textBox.CaretIndex = start + value.Length;
        }
    }
}
