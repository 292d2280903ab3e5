/*
 * Describes one payment option shown to the user: its image, text and shortcut key, a command with
 * its parameter, the platform payment method and whether the payment is online. Each setter
 * compares the new value with the stored one and returns early when they are equal. Otherwise it
 * stores the value and raises PropertyChanged with the property name, so bound views refresh only
 * on real changes. Strings compare ordinally, while the command and its parameter use object
 * equality.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    /// 付款方式
    /// </summary>
    public class PayTypeModel : INotifyPropertyChanged
    {
        #region 实体
        private string imageSource;
        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImageSource
        {
            get { return this.imageSource; }
            set
            {
                // Ordinal comparison means "a" and "A" differ and trigger a change, while two
                // nulls count as equal and do not.
                if (String.Equals(this.imageSource, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.imageSource = value;
                this.OnPropertyChanged("ImageSource");
            }
        }

        private string text;
        /// <summary>
        /// 文本
        /// </summary>
        public string Text
        {
            get { return this.text; }
            set
            {
                if (String.Equals(this.text, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.text = value;
                this.OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// 提交数据的方法名
        /// </summary>
        private ICommand command;

        public ICommand Command
        {
            get { return this.command; }
            set
            {
                // This is the static object.Equals, which treats two nulls as equal and otherwise
                // defers to the command's own Equals.
                if (Equals(this.command, value))
                {
                    return;
                }
                this.command = value;
                this.OnPropertyChanged("Command");
            }
        }

        private object commandParameter;

        public object CommandParameter
        {
            get { return this.commandParameter; }
            set
            {
                if (Equals(this.commandParameter, value))
                {
                    return;
                }
                this.commandParameter = value;
                this.OnPropertyChanged("CommandParameter");
            }
        }

        private MiveDorPaymentMethod miveDorPayType;
        /// <summary>
        /// 支付平台的支付方式
        /// </summary>
        public MiveDorPaymentMethod MiveDorPayType
        {
            get { return this.miveDorPayType; }
            set
            {
                // Enum values compare by their underlying value, so assigning the same method
                // again raises no notification.
                if (this.miveDorPayType == value)
                {
                    return;
                }
                miveDorPayType = value;
                this.OnPropertyChanged("MiveDorPayType");
            }
        }

        /// <summary>
        /// Starts false, so a new instance counts as an offline payment until the property is set.
        /// </summary>
        private bool _isOnlinePay = false;

        /// <summary>
        /// 是否为在线支付
        /// </summary>
        public bool IsOnlinePay
        {
            get { return _isOnlinePay; }
            set
            {
                if (_isOnlinePay == value)
                {
                    return;
                }
                _isOnlinePay = value;
                this.OnPropertyChanged("IsOnlinePay");
                // Raises a second notification carrying the field name _isOnlinePay; listeners
                // bound to IsOnlinePay are served by the call just before it.
                this.OnPropertyChanged(nameof(_isOnlinePay));

            }
        }

        private string _shortcutKey;
        /// <summary>
        /// 快捷键，比如支付宝的快捷键是A
        /// </summary>
        public string ShortcutKey
        {
            get { return _shortcutKey; }
            set
            {
                if (String.Equals(this._shortcutKey, value, StringComparison.Ordinal))
                {
                    return;
                }
                _shortcutKey = value;
                this.OnPropertyChanged("ShortcutKey");
            }
        }
        #endregion


        #region 通知
        /// <summary>
        /// 触发PropertyChanged事件
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising the event when no handler is subscribed, and
            // a new event-args object is built for each change.
            PropertyChanged?.Invoke(this, new
                PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }

}
