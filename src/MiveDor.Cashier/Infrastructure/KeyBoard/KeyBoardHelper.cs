/*
 * Static helpers for key input and text boxes. A table maps key labels to byte codes and has a
 * case-insensitive lookup. One helper puts the caret after the last character, and another defers
 * keyboard focus through the WPF dispatcher.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MiveDor.Cashier.Infrastructure.KeyBoard
{
    public class KeyBoardHelper
    {
        /// <summary>
        /// Keys are the labels the lookup matches against, compared case-insensitively, so 'space'
        /// finds the 'Space' entry. No entry holds 0, so 0 can stand for no match.
        /// </summary>
        private static Dictionary<string, byte> KeyValuePairs = new Dictionary<string, byte> {
            { "0", 0x30 },
            { "1", 0x31 },
            { "2", 0x32 },
            { "3", 0x33 },
            { "4", 0x34 },
            { "5", 0x35 },
            { "6", 0x36 },
            { "7", 0x37 },
            { "8", 0x38 },
            { "9", 0x39 },
            { "a", 0x41 },
            { "b", 0x42 },
            { "c", 0x43 },
            { "d", 0x44 },
            { "e", 0x45 },
            { "f", 0x46 },
            { "g", 0x47 },
            { "h", 0x48 },
            { "i", 0x49 },
            { "j", 0x4A },
            { "k", 0x4B },
            { "l", 0x4C },
            { "m", 0x4D },
            { "n", 0x4E },
            { "o", 0x4F },
            { "p", 0x50 },
            { "q", 0x51 },
            { "r", 0x52 },
            { "s", 0x53 },
            { "t", 0x54 },
            { "u", 0x55 },
            { "v", 0x56 },
            { "w", 0x57 },
            { "x", 0x58 },
            { "y", 0x59 },
            { "z", 0x5A },
            { "`", 0xC0 },
            { "Space", 0x20 },
            { "Backspace", 0x08 },
            { "Tab", 0x09 },
            { "[", 0xDB },
            { "]", 0xDD },
            { "\\", 0xDC },
            { "拼音", 0x14},
        { ";", 0xBA },
            { "'", 0xDE },
            { "Shift", 0x10 },
            { ",", 0xBC },
            { ".", 0xBE },
            { "/", 0xBF },
            { "确定", 0x0D },
            { "Ctrl", 0x11 },
            { "Alt", 0x12 },
            { "=", 0xBB },
            { "-", 0xBD }
        };

        public static byte GetKeyValue(string key)
        {
            // Scans every pair and lowers both sides each time. With no match, FirstOrDefault
            // yields a default pair whose Value is 0, so 'F1' returns 0. A null key throws on
            // ToLower.
            return KeyValuePairs.FirstOrDefault(x => x.Key.ToLower() == key.ToLower()).Value;
        }

        /// <summary>
        /// 将TextBox的文本光标移动到末尾
        /// </summary>
        /// <param name="textBox"></param>
        public static void MoveCursorToEnd(TextBox textBox)
        {
            if (textBox == null) return;
            // For the text 'apple' the caret index becomes 5, just past the last character.
            textBox.CaretIndex = textBox.Text.Length; // 光标移到末尾
        }
        /// <summary>
        /// 将输入框聚焦方法统一，优化输入框聚焦效果
        /// </summary>
        /// <param name="textBox"></param>
        public static void SetFocus(TextBox textBox)
        {
            if (textBox == null || !textBox.IsVisible || !textBox.IsEnabled) return;
            // Null, hidden or disabled boxes are skipped, judged at call time. Focus is queued at
            // ContextIdle, after pending layout, render and input work, so it runs after this
            // method returns.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                textBox.Focus();
            }), DispatcherPriority.ContextIdle);
        }
    }
}
