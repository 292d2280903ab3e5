/*
 * Bindable display row for a payment entry with an id, a name and a decimal amount. Each setter
 * returns early on an equal value; otherwise it stores the value and raises PropertyChanged with a
 * ProductDisplayFiled args object. The event's backing field is marked NonSerialized, so binary
 * serialization of an item skips its subscribers.
 */
using System;
using System.ComponentModel;

namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    /// 显示支付项
    /// </summary>
    public class PayDisplayItem : INotifyPropertyChanged
    {
        long id;
        /// <summary>
        /// Id
        /// </summary>
        public long Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged(ProductDisplayFiled.Id);
            }
        }

        string displayName;
        /// <summary>
        /// 名称
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set
            {
                if (displayName == value) return;
                displayName = value;
                OnPropertyChanged(ProductDisplayFiled.DisplayName);
            }
        }
        decimal amount;
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount
        {
            get { return amount; }
            set
            {
                // Decimal equality ignores trailing zeros, so changing 5.0 to 5.00 stores nothing
                // and raises no event.
                if (amount == value) return;
                amount = value;
                OnPropertyChanged(ProductDisplayFiled.Amount);
            }
        }

        /// <summary>
        /// 属性变换事件
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

    }
}
