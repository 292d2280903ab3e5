/*
 * Holds one row of a receive-order list as a bindable object. Every property stores into its own
 * private field and announces a change under its own property name through OnPropertyChanged,
 * inherited from BaseModel. Each setter first compares the new value with the stored one and
 * returns early when they are equal, so reassigning the same value raises nothing. Text fields
 * compare ordinally, so a difference only in case counts as a change. PostAmount also carries a
 * Json.NET converter attribute.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Serialization.Converter;
using System;


namespace MiveDor.Cashier.Model
{
    public class ListReceiveOrder : BaseModel
    {
        private string _id;

        public string Id
        {
            get { return _id; }
            set
            {
                // Ordinal equality treats two nulls as equal but null and an empty string as
                // different, so changing a null Id to an empty string still raises a notification.
                if (string.Equals(_id, value, StringComparison.Ordinal))
                {
                    return;
                }
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }


        private string _orderNo;

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo
        {
            get { return _orderNo; }
            set
            {
                if (string.Equals(_orderNo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _orderNo = value;
                OnPropertyChanged(nameof(OrderNo));
            }
        }


        /// <summary>
        /// StrReceiptStatus stores the status as text in _receiptStatus; the notification uses the
        /// property name, not the field name, so bindings must target StrReceiptStatus.
        /// </summary>
        private string _receiptStatus;

        /// <summary>
        /// 订单状态
        /// </summary>
        public string StrReceiptStatus
        {
            get { return _receiptStatus; }
            set
            {
                if (string.Equals(_receiptStatus, value, StringComparison.Ordinal))
                {
                    return;
                }
                _receiptStatus = value;
                OnPropertyChanged(nameof(StrReceiptStatus));
            }
        }

        private string _deliverStoreName;

        /// <summary>
        /// 配送门店
        /// </summary>
        public string DeliverStoreName
        {
            get { return _deliverStoreName; }
            set
            {
                if (string.Equals(_deliverStoreName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _deliverStoreName = value;
                OnPropertyChanged(nameof(DeliverStoreName));
            }
        }

        /// <summary>
        /// DeliverStoreId pairs with DeliverStoreName, but the two setters are independent, so
        /// updating one never refreshes the other.
        /// </summary>
        private string _deliverStoreId;

        public string DeliverStoreId
        {
            get { return _deliverStoreId; }
            set
            {
                if (string.Equals(_deliverStoreId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _deliverStoreId = value;
                OnPropertyChanged(nameof(DeliverStoreId));
            }
        }

        private string _storeName;

        /// <summary>
        /// 收货门店
        /// </summary>
        public string StoreName
        {
            get { return _storeName; }
            set
            {
                if (string.Equals(_storeName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _storeName = value;
                OnPropertyChanged(nameof(StoreName));
            }
        }

        /// <summary>
        /// Json.NET reads and writes this property through AmountConverter instead of its default
        /// decimal handling; the same property in RefDeliveryOrder has no such attribute.
        /// </summary>
        private decimal _postAmount;

        /// <summary>
        /// 金额
        /// </summary>
        [JsonConverter(typeof(AmountConverter))]
        public decimal PostAmount
        {
            get { return _postAmount; }
            set
            {
                // Decimal.Equals compares value, not scale. With 1.0 stored, assigning 1.00
                // returns early, raises nothing and leaves 1.0 in the field, so trailing zeros
                // shown through bindings follow the first value set.
                if (Decimal.Equals(_postAmount, value))
                {
                    return;
                }
                _postAmount = value;
                OnPropertyChanged(nameof(PostAmount));
            }
        }

        private string _refOrderNo;

        /// <summary>
        /// 发货订单号
        /// </summary>
        public string RefOrderNo
        {
            get { return _refOrderNo; }
            set
            {
                if (string.Equals(_refOrderNo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _refOrderNo = value;
                OnPropertyChanged(nameof(RefOrderNo));
            }
        }

        private string _creatUser;

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreatUser
        {
            get { return _creatUser; }
            set
            {
                if (string.Equals(_creatUser, value, StringComparison.Ordinal))
                {
                    return;
                }
                _creatUser = value;
                OnPropertyChanged(nameof(CreatUser));
            }
        }

        private string _receiveUser;

        /// <summary>
        /// 收货人
        /// </summary>
        public string ReceiveUser
        {
            get { return _receiveUser; }
            set
            {
                if (string.Equals(_receiveUser, value, StringComparison.Ordinal))
                {
                    return;
                }
                _receiveUser = value;
                OnPropertyChanged(nameof(ReceiveUser));
            }
        }

        /// <summary>
        /// Dates are kept as text, so a change in format alone, such as a different separator,
        /// counts as a new value and is announced.
        /// </summary>
        private string _receiveDate;

        /// <summary>
        /// 收货日期
        /// </summary>
        public string ReceiveDate
        {
            get { return _receiveDate; }
            set
            {
                if (string.Equals(_receiveDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                _receiveDate = value;
                OnPropertyChanged(nameof(ReceiveDate));
            }
        }

        /// <summary>
        /// This property is named Meno here, while RefDeliveryOrder uses Memo, so code copying
        /// remarks between the two types must map the names by hand.
        /// </summary>
        private string _meno;

        /// <summary>
        /// 备注
        /// </summary>
        public string Meno
        {
            get { return _meno; }
            set
            {
                if (string.Equals(_meno, value, StringComparison.Ordinal))
                {
                    return;
                }
                _meno = value;
                OnPropertyChanged(nameof(Meno));
            }
        }
        /// <summary>
        /// IsChecked starts false, and it notifies only on a real change, so each flip of a row's
        /// selection raises exactly one notification.
        /// </summary>
        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;
                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }
        private string _creatdate;

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreatDate
        {
            get { return _creatdate; }
            set
            {
                if (string.Equals(_creatdate, value, StringComparison.Ordinal))
                {
                    return;
                }
                _creatdate = value;
                OnPropertyChanged(nameof(CreatDate));
            }
        }

        /// <summary>
        /// doStatus keeps its lower-case name, and nameof passes that exact spelling to
        /// OnPropertyChanged, so bindings and handlers must match it case for case.
        /// </summary>
        private int _doStatus;

        /// <summary>
        /// 操作状态
        /// </summary>
        public int doStatus
        {
            get { return _doStatus; }
            set
            {
                if (_doStatus == value)
                    return;
                _doStatus = value;
                OnPropertyChanged(nameof(doStatus));
            }
        }
    }
}
