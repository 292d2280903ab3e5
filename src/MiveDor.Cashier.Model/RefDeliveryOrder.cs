/*
 * Holds one delivery order as a bindable object. Each property keeps a private field and announces
 * a change under its own name through OnPropertyChanged, inherited from BaseModel. Every setter
 * returns early when the new value equals the stored one: it uses == for the long Id,
 * Decimal.Equals for PostAmount and ordinal comparison for all text fields. Status and date values
 * are kept as text, not as enums or DateTime.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Serialization.Converter;
using System;

namespace MiveDor.Cashier.Model
{
    public class RefDeliveryOrder : BaseModel
    {
        private long _id;

        /// <summary>
        /// Id is a long here but a string in ListReceiveOrder, so linking the two needs a
        /// conversion. Because the comparison uses ==, resetting Id to 0 is announced only if the
        /// stored Id was non-zero.
        /// </summary>
        public long Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        private string _deliverNo;

        /// <summary>
        /// 发货单号
        /// </summary>
        public string DeliverNo
        {
            get { return _deliverNo; }
            set
            {
                if (string.Equals(_deliverNo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _deliverNo = value;
                OnPropertyChanged(nameof(DeliverNo));
            }
        }

        /// <summary>
        /// _orderStatus backs StrOrderStatus and is separate from _receiveStatus below. The two
        /// status strings notify independently, so a view showing both sees two events when both
        /// change.
        /// </summary>
        private string _orderStatus;

        /// <summary>
        /// 发货单状态
        /// </summary>
        public string StrOrderStatus
        {
            get { return _orderStatus; }
            set
            {
                if (string.Equals(_orderStatus, value, StringComparison.Ordinal))
                {
                    return;
                }
                _orderStatus = value;
                OnPropertyChanged(nameof(StrOrderStatus));
            }
        }
        private string _receiveStatus;

        /// <summary>
        /// 收货状态
        /// </summary>
        public string StrReceiveStatus
        {
            get { return _receiveStatus; }
            set
            {
                if (string.Equals(_receiveStatus, value, StringComparison.Ordinal))
                {
                    return;
                }
                _receiveStatus = value;
                OnPropertyChanged(nameof(StrReceiveStatus));
            }
        }

        /// <summary>
        /// ReceiveStoreName and ReceiveWorseName have separate fields; changing one never clears or
        /// refreshes the other.
        /// </summary>
        private string _receiveStoreName;

        /// <summary>
        /// 收货单位
        /// </summary>
        public string ReceiveStoreName
        {
            get { return _receiveStoreName; }
            set
            {
                if (string.Equals(_receiveStoreName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _receiveStoreName = value;
                OnPropertyChanged(nameof(ReceiveStoreName));
            }
        }

        private string _receiveWorseName;

        /// <summary>
        /// 收货仓位
        /// </summary>
        public string ReceiveWorseName
        {
            get { return _receiveWorseName; }
            set
            {
                if (string.Equals(_receiveWorseName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _receiveWorseName = value;
                OnPropertyChanged(nameof(ReceiveWorseName));
            }
        }

        /// <summary>
        /// Unlike ListReceiveOrder.PostAmount, this property has no converter attribute, so
        /// Json.NET uses its default decimal handling here. Decimal.Equals ignores scale, so
        /// assigning 5.00 over a stored 5.0 returns early and keeps 5.0.
        /// </summary>
        private decimal _postAmount;

        /// <summary>
        /// 金额
        /// </summary>
        public decimal PostAmount
        {
            get { return _postAmount; }
            set
            {
                if (Decimal.Equals(_postAmount, value))
                {
                    return;
                }
                _postAmount = value;
                OnPropertyChanged(nameof(PostAmount));
            }
        }

        private string _createUser;

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUser
        {
            get { return _createUser; }
            set
            {
                if (string.Equals(_createUser, value, StringComparison.Ordinal))
                {
                    return;
                }
                _createUser = value;
                OnPropertyChanged(nameof(CreateUser));
            }
        }

        /// <summary>
        /// CreateDate and DeliverDate are text, and ordinal comparison means the same moment
        /// written in two formats counts as a change and is announced.
        /// </summary>
        private string _createDate;

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate
        {
            get { return _createDate; }
            set
            {
                if (string.Equals(_createDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                _createDate = value;
                OnPropertyChanged(nameof(CreateDate));
            }
        }

        /// <summary>
        /// DeliverUser and DeliverDate are set independently; nothing here ties a delivery date to
        /// the presence of a deliverer.
        /// </summary>
        private string _deliverUser;

        /// <summary>
        /// 发货人
        /// </summary>
        public string DeliverUser
        {
            get { return _deliverUser; }
            set
            {
                if (string.Equals(_deliverUser, value, StringComparison.Ordinal))
                {
                    return;
                }
                _deliverUser = value;
                OnPropertyChanged(nameof(DeliverUser));
            }
        }

        private string _deliverDate;

        /// <summary>
        /// 发货时间
        /// </summary>
        public string DeliverDate
        {
            get { return _deliverDate; }
            set
            {
                if (string.Equals(_deliverDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                _deliverDate = value;
                OnPropertyChanged(nameof(DeliverDate));
            }
        }

        /// <summary>
        /// Memo is compared ordinally, so null and an empty string differ, and switching between
        /// them raises a notification.
        /// </summary>
        private string _memo;

        /// <summary>
        /// 备注
        /// </summary>
        public string Memo
        {
            get { return _memo; }
            set
            {
                if (string.Equals(_memo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _memo = value;
                OnPropertyChanged(nameof(Memo));
            }
        }
        /// <summary>
        /// DeliverStoreId is spelt without a y while DeliveryStoreName below has one, and each
        /// notifies under that exact name, so bindings must use the same spellings.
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

        /// <summary>
        /// The field follows the property's DeliveryStoreName spelling, and nameof keeps the
        /// notification name in step if the property is renamed.
        /// </summary>
        private string _deliveryStoreName;

        /// <summary>
        /// 发货单位
        /// </summary>
        public string DeliveryStoreName
        {
            get { return _deliveryStoreName; }
            set
            {
                if (string.Equals(_deliveryStoreName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _deliveryStoreName = value;
                OnPropertyChanged(nameof(DeliveryStoreName));
            }
        }

    }
}
