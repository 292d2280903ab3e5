/*
 * A hotkey row that notifies listeners when its displayed keyName changes. keyValue and modifiers
 * are ints, and businessType and hotkeyType are int codes listed in the comments. Only keyName
 * raises PropertyChanged, so bindings to any other property will not see updates.
 */
using System.ComponentModel;
using System;
using MiveDor.Cashier.Infrastructure;

namespace MiveDor.Cashier.Model.DbEntity
{
    public class pos_hotkey_new: INotifyPropertyChanged
    {
        public long id { get; set; }
        public int keyValue { get; set; }
        public int modifiers { get; set; }
        /// <summary>
        /// 按键文本
        /// </summary>
        private string _keyName;
        /// <summary>
        /// The setter compares with an ordinal comparison and returns early when the value is
        /// equal. Setting "F1" twice raises the event once, while changing "f1" to "F1" raises it
        /// because case counts.
        /// </summary>
        public string keyName
        {
            get => _keyName;
            set
            {
                if (string.Equals(_keyName, value, StringComparison.Ordinal)) return;
                _keyName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(keyName)));
            }
        }
        /// <summary>
        /// 业务类型
        /// 1:小键盘快捷键
        /// 2:函数类型
        /// 3:扩展快捷键
        /// 4:全局快捷键
        /// </summary>
        public int businessType { get; set; }
        /// <summary>
        /// 调用类或方法ViewModel
        /// </summary>
        public string funcName { get; set; }
        /// <summary>
        /// 快捷键类型
        /// 0:关键字
        /// 1:字母数字
        /// 2:运算符
        /// 3:控制类型
        /// 4:系统
        /// </summary>
        public int hotkeyType { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
