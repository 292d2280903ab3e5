/*
 * Turns stored hotkey records into display text and WPF key bindings on the main window. Records
 * are looked up by hotkey type, and the first match wins. Stored integers are cast straight to WPF
 * Key and ModifierKeys values. Binding adds to MainWindow.InputBindings. Unregistering reads the
 * records again from the database and removes the bindings whose key and modifiers match.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;

namespace MiveDor.Cashier.Client.Business.HotKey
{
    public class HotKeyManager
    {
        private static readonly DictionaryService _dictionaryService = new DictionaryService();

        /// <summary>
        /// 获取热键map字符
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="hotKeyType"></param>
        /// <returns></returns>
        public static string GetHotKeyStr(List<pos_hotkey_new> lst, MivedorHotKeyType hotKeyType)
        {
            // An empty or null list, no record of the type, or a blank key name all yield an empty
            // string. Otherwise the name is wrapped in parentheses; for example "F2" becomes
            // "(F2)".
            if (lst == null || lst.Count == LocalConstant.NUMBER_ZERO)
            {
                return string.Empty;
            }

            var model = lst.Where(t => t.hotkeyType == (int)hotKeyType).FirstOrDefault();
            if (model == null || String.IsNullOrWhiteSpace(model.keyName))
            {
                return string.Empty;
            }

            return $@"({model.keyName})";
        }

        /// <summary>
        /// 是否启用热键
        /// </summary>
        /// <returns></returns>
        public static bool IsEnableHotKey()
        {
            // Reads the HOTKEY_ENABLE configuration value and converts it with ToBoolean(false).
            return _dictionaryService.GetConfigValue(ConfigureKeyConfig.HOTKEY_ENABLE).ToBoolean(false);
        }

        /// <summary>
        /// 获取热键信息
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="hotKeyType"></param>
        /// <returns></returns>
        public static Tuple<Key, ModifierKeys> GetKey(List<pos_hotkey_new> lst, MivedorHotKeyType hotKeyType)
        {
            // A missing list or record yields (Key.None, ModifierKeys.None) rather than null.
            if (lst == null || lst.Count == LocalConstant.NUMBER_ZERO)
            {
                return Tuple.Create(Key.None, ModifierKeys.None);
            }

            var model = lst.Where(t => t.hotkeyType == (int)hotKeyType).FirstOrDefault();
            if (model == null)
            {
                return Tuple.Create(Key.None, ModifierKeys.None);
            }

            // Stored numbers must use WPF's enum values. For example, modifiers 2 casts to
            // ModifierKeys.Control, and 6 to Control plus Shift.
            var modifier = (ModifierKeys)model.modifiers;
            return Tuple.Create((Key)model.keyValue, modifier);
        }

        /// <summary>
        /// 绑定main热键
        /// </summary>
        /// <param name="pos_Hotkeys">热键列表</param>
        /// <param name="hotKeyType">热键类型</param>
        /// <param name="command"></param>
        public static void BindMainHotKey(List<pos_hotkey_new> pos_Hotkeys, MivedorHotKeyType hotKeyType, ICommand command)
        {
            var tuple = GetKey(pos_Hotkeys, hotKeyType);
            KeyGesture gesture = new KeyGesture(tuple.Item1, tuple.Item2);
            KeyBinding keyBinging = new KeyBinding(command, gesture);
            // Each call adds a new binding and never replaces an existing one, so binding the same
            // type twice leaves two bindings.
            Application.Current.MainWindow.InputBindings.Add(keyBinging);
        }

        /// <summary>
        /// 绑定main热键
        /// </summary>
        /// <param name="pos_Hotkeys">热键列表</param>
        /// <param name="hotKeyType">热键类型</param>
        /// <param name="action"></param>
        /// <param name="CanExecuteCurrentCmd"></param>
        public static void BindMainHotKey(List<pos_hotkey_new> pos_Hotkeys, MivedorHotKeyType hotKeyType, Action action, Func<bool> CanExecuteCurrentCmd)
        {
            var tuple = GetKey(pos_Hotkeys, hotKeyType);
            KeyGesture gesture = new KeyGesture(tuple.Item1, tuple.Item2);
            // The action is wrapped in a DelegateCommand, so the key does nothing while
            // CanExecuteCurrentCmd returns false.
            KeyBinding keyBinging = new KeyBinding(new DelegateCommand(action, CanExecuteCurrentCmd), gesture);
            Application.Current.MainWindow.InputBindings.Add(keyBinging);
        }

        /// <summary>
        /// 注销热键
        /// </summary>
        public static void UnRegisterMainHotHey(List<MivedorHotKeyType> hotKeyTypes)
        {
            // With no bindings there is nothing to remove, so the database read is skipped.
            if (Application.Current.MainWindow.InputBindings.Count == LocalConstant.NUMBER_ZERO)
            {
                return;
            }

            EntityBaseDAL<pos_hotkey_new> entityBaseServer = new EntityBaseDAL<pos_hotkey_new>();
            // Matching uses the records now in the database, not the list used when binding. A
            // binding is removed only if its key and modifiers equal a current record.
            var allHotKey = entityBaseServer.GetAll().Where(a => hotKeyTypes.Contains((MivedorHotKeyType)a.hotkeyType)).ToList();
            foreach (var item in allHotKey)
            {
                // At most one binding is removed for each record.
                KeyBinding key = Application.Current.MainWindow.InputBindings.OfType<KeyBinding>().FirstOrDefault(a => (int)a.Key == item.keyValue && (int)a.Modifiers == item.modifiers);
                if (key != null)
                {
                    Application.Current.MainWindow.InputBindings.Remove(key);
                }
            }
        }
    }
}
