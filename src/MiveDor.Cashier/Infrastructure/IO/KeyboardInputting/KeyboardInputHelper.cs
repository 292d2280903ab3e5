/*
 * Converts between WPF key presses and hotkey text such as "Ctrl+Shift+A". Modifier flags become
 * names in a fixed order and digit keys become bare digits. SplitConbinKeys parses that same text
 * back, so ConbinKeysConvertString and SplitConbinKeys round-trip. The checks decide which keys
 * and modifier sets may form a hotkey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace MiveDor.Cashier.Infrastructure.IO.KeyboardInputting
{
    /// <summary>
    /// 快捷键输入：按键与组合键文本("Ctrl+Shift+A")之间的转换
    /// </summary>
    public static class KeyboardInputHelper
    {
        private const string Separator = "+";

        /// <summary>
        /// 修饰键的显示名，按组合键文本里的先后顺序
        /// </summary>
        private static readonly List<KeyValuePair<ModifierKeys, string>> ModifierNames = new List<KeyValuePair<ModifierKeys, string>>
        {
            new KeyValuePair<ModifierKeys, string>(ModifierKeys.Control, "Ctrl"),
            new KeyValuePair<ModifierKeys, string>(ModifierKeys.Shift, "Shift"),
            new KeyValuePair<ModifierKeys, string>(ModifierKeys.Alt, "Alt"),
            new KeyValuePair<ModifierKeys, string>(ModifierKeys.Windows, "Win")
        };

        /// <summary>
        /// 修饰键本身，不能单独作为快捷键的主键
        /// </summary>
        private static readonly HashSet<Key> ModifierOnlyKeys = new HashSet<Key>
        {
            Key.None, Key.System, Key.LeftCtrl, Key.RightCtrl, Key.LeftShift, Key.RightShift,
            Key.LeftAlt, Key.RightAlt, Key.LWin, Key.RWin, Key.ImeProcessed, Key.DeadCharProcessed
        };

        /// <summary>
        /// 修饰键转为文本，如 Ctrl+Alt
        /// </summary>
        public static string ModifierKeysConvertToString(ModifierKeys modifierKeys)
        {
            // Each flag fully present in modifierKeys contributes its name, e.g. Control|Alt gives
            // "Ctrl+Alt"; None gives an empty string.
            return string.Join(Separator, ModifierNames.Where(o => (modifierKeys & o.Key) == o.Key).Select(o => o.Value));
        }

        /// <summary>
        /// 是否F1-F24功能键(不按修饰键也可作快捷键)
        /// </summary>
        public static bool IsFNumberHotKey(Key key)
        {
            // Relies on F1 to F24 being consecutive values of the Key enum.
            return key >= Key.F1 && key <= Key.F24;
        }

        /// <summary>
        /// 是否可作为快捷键的主键(修饰键本身不可)
        /// </summary>
        public static bool IsCanUsableHotKey(Key key)
        {
            return !ModifierOnlyKeys.Contains(key);
        }

        /// <summary>
        /// 是否按下了可组合的修饰键(Ctrl、Shift、Alt)
        /// </summary>
        public static bool IsCanUseModifierKeys(ModifierKeys modifierKeys)
        {
            // None is rejected, and so is any set containing the Windows key, e.g.
            // Control|Windows.
            return modifierKeys != ModifierKeys.None && (modifierKeys & ModifierKeys.Windows) == 0;
        }

        /// <summary>
        /// 按键的显示名；数字键D0-D9显示为0-9，其余为按键名
        /// </summary>
        public static string GetKeyName(Key key)
        {
            if (key >= Key.D0 && key <= Key.D9)
            {
                // D0 to D9 are consecutive, so D5 minus D0 gives 5 and the name "5"; number-pad
                // keys keep names like NumPad5.
                return (key - Key.D0).ToString();
            }
            return key.ToString();
        }

        /// <summary>
        /// 修饰键与主键组合成文本，如 Ctrl+F1；都没有时为空文本
        /// </summary>
        public static string ConbinKeysConvertString(ModifierKeys modifierKeys, Key key)
        {
            var parts = new List<string>();
            string modifiers = ModifierKeysConvertToString(modifierKeys);
            if (!string.IsNullOrEmpty(modifiers))
            {
                parts.Add(modifiers);
            }
            // The key is not checked against modifier-only keys here; only Key.None is left out,
            // so Control with None gives "Ctrl".
            if (key != Key.None)
            {
                parts.Add(GetKeyName(key));
            }
            return string.Join(Separator, parts);
        }

        /// <summary>
        /// 快捷键框里删除：去掉组合键的最后一节，如 Ctrl+Shift+A 变为 Ctrl+Shift
        /// </summary>
        public static string FastDeleteKey(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            // Empty segments are dropped and each is trimmed, so "Ctrl + A" gives "Ctrl"; a single
            // remaining segment clears the text.
            var parts = text.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Trim()).ToList();
            if (parts.Count <= 1)
            {
                return string.Empty;
            }
            parts.RemoveAt(parts.Count - 1);
            return string.Join(Separator, parts);
        }

        /// <summary>
        /// 组合键文本拆回修饰键与主键；认不出的部分忽略
        /// </summary>
        public static ConbinKeys SplitConbinKeys(string text)
        {
            var result = new ConbinKeys();
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            ModifierKeys modifierKeys = ModifierKeys.None;
            foreach (var part in text.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Trim()))
            {
                // A default KeyValuePair has a null Value, which marks a part that is not a
                // modifier name; matching ignores case, so "ctrl" works.
                var modifier = ModifierNames.FirstOrDefault(o => string.Equals(o.Value, part, StringComparison.OrdinalIgnoreCase));
                if (modifier.Value != null)
                {
                    modifierKeys |= modifier.Key;
                }
                else if (part.Length == 1 && char.IsDigit(part[0]))
                {
                    // A single digit maps back to D0 to D9, e.g. "5" to Key.D5, matching
                    // GetKeyName.
                    result.singleKey = Key.D0 + (part[0] - '0');
                }
                else if (Enum.TryParse(part, true, out Key key))
                {
                    // Each later main-key part overwrites an earlier one, so the last recognised
                    // key wins; without any, singleKey stays Key.None.
                    result.singleKey = key;
                }
            }
            result.modifierKeys = modifierKeys;
            return result;
        }
    }

    /// <summary>
    /// 拆开的组合键
    /// </summary>
    public class ConbinKeys
    {
        public ModifierKeys modifierKeys { get; set; }

        public Key singleKey { get; set; }

        public int singleKeyInt => (int)singleKey;

        public int modifierKeysInt => (int)modifierKeys;
    }
}
