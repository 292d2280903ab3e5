using MiveDor.Cashier.Infrastructure;
using System;
using System.ComponentModel;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// A keyboard shortcut entry shown in the UI. Here only showKey raises PropertyChanged by hand.
    /// keyValue is text, unlike the numeric key in pos_hotkey_new.
    /// </summary>
    public class pos_hotkey: INotifyPropertyChanged
    {
        public long id { get; set; }
        public string keyValue { get; set; }
        /// <summary>
        /// 快捷按钮名称
        /// </summary>
        public string keyName { get; set; }
        /// <summary>
        /// 业务类型
        /// 1 商品功能
        /// 2 收银功能
        /// 3 功能键
        /// 4 数字键
        /// 5 符号键
        /// 6 其他功能键
        /// 7 数量快捷键
        /// 8 小键盘
        /// </summary>
        public int businessType { get; set; }
        /// <summary>
        /// 快捷键功能实现
        /// </summary>
        public string keyFunc { get; set; }

        /// <summary>
        /// 按键文本
        /// </summary>
        private string _showKey;

        public string showKey
        {
            get => _showKey;
            set
            {
                // The comparison is ordinal, so a change in case alone still notifies. An equal
                // value, including null to null, raises nothing.
                if (string.Equals(_showKey, value, StringComparison.Ordinal)) return;
                _showKey = value;
                // nameof keeps the event's property name in step if the property is renamed.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(showKey)));
            }
        }
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool isUsable { get; set; }

        /// <summary>
        ///  快捷键设置 0： 系统快捷键， 1： 自定义快捷键
        /// </summary>
        public int hotKeySetting { get; set; }
        /// <summary>
        /// 是否是快捷键
        /// 0 不是
        /// 1 是
        /// </summary>
        public int eKey { get; set; }

        /// <summary>
        /// 快捷键类型
        /// 0:全局快捷键
        /// 1:小键盘快捷键(数字键盘，运算符键盘 不要全局快捷键)
        /// </summary>
        public int hotkeyType { get; set; }
        /// <summary>
        /// ViewModel
        /// </summary>
        public string viewModel { get; set; }

        /// <summary>
        /// 是否常用
        /// </summary>
        public bool isCommonUse { get; set; }
        /// <summary>
        /// 排序 
        /// </summary>
        public int sortNum { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
