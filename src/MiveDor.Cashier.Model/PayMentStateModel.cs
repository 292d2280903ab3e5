/*
 * Describes one payment record with change-notifying properties for ids, order numbers, amount,
 * times and four enum-typed states. Each enum setter stores the value, then raises notifications
 * for read-only companion properties whose getters turn the current enum into text with
 * GetDescription. VerificationStatus also announces HasVerified. The companions have no fields and
 * are recomputed on every read, so they refresh only because the enum setters announce them. All
 * setters skip notification when the incoming value equals the stored one.
 */
namespace MiveDor.Cashier.Model
{
    using System;

    using MiveDor.Cashier.Infrastructure.Model;
    using MiveDor.Cashier.Model.Enums;

    /// <summary>
    ///     支付状态模型
    /// </summary>
    public class PayMentStateModel : BaseModel
    {
        private long _id;

        private long _orderId;

        private string _orderNo;

        /// <summary>
        /// Enum fields hold each enum's zero value until a setter runs; what that zero member means
        /// is defined by the enum, not here.
        /// </summary>
        private MiveDor.Cashier.Model.Enums.TradeOrderType _businessType;

        private decimal _amount;

        private string _orderCreateTime;

        private MiveDor.Cashier.Model.Enums.MiveDorPaymentMethod _paymentMethod;

        private MiveDor.Cashier.Model.Enums.TradeStatus _paymentstatus;

        private MiveDor.Cashier.Model.Enums.OrderVerificationStatus _verificationStatus;

        private string _verifiedTime;

        private string _orderPayNo;

        private string _channelPayNo;

        private long paymentId;

        private string _terminalTrace;

        private string _terminalTime;

        private string _outTradeNo;

        public long Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                this.OnPropertyChanged(nameof(Id));
            }
        }

        public long OrderId
        {
            get { return _orderId; }
            set
            {
                if (_orderId == value)
                    return;
                _orderId = value;
                this.OnPropertyChanged(nameof(OrderId));
            }
        }

        public string OrderNo
        {
            get { return _orderNo; }
            set
            {
                if (string.Equals(_orderNo, value, System.StringComparison.Ordinal))
                    return;
                _orderNo = value;
                this.OnPropertyChanged(nameof(OrderNo));
            }
        }

        public MiveDor.Cashier.Model.Enums.TradeOrderType BusinessType
        {
            get { return _businessType; }
            set
            {
                // Enum == compares underlying values, so assigning the current member returns here
                // without announcing either the type or its description.
                if (_businessType == value)
                    return;
                _businessType = value;
                // The companion is announced before BusinessType itself, but both come after the
                // field is written, so a handler for either name reads the new description.
                OnPropertyChanged(nameof(BusinessTypeDescription));
                this.OnPropertyChanged(nameof(BusinessType));
            }
        }

        /// <summary>
        /// There is no backing field: each read calls GetDescription on the current BusinessType,
        /// and notification comes only from the BusinessType setter.
        /// </summary>
        public string BusinessTypeDescription
        {
            get
            {
                return this.BusinessType.GetDescription();
            }
        }

        public decimal Amount
        {
            get { return _amount; }
            set
            {
                // decimal.Equals ignores scale, so assigning 20.0 when 20.00 is stored counts as
                // unchanged and keeps the earlier representation.
                if (decimal.Equals(_amount, value))
                    return;
                _amount = value;
                this.OnPropertyChanged(nameof(Amount));
            }
        }

        public string OrderCreateTime
        {
            get { return _orderCreateTime; }
            set
            {
                if (string.Equals(_orderCreateTime, value, System.StringComparison.Ordinal))
                    return;
                _orderCreateTime = value;
                this.OnPropertyChanged(nameof(OrderCreateTime));
            }
        }

        public MiveDor.Cashier.Model.Enums.MiveDorPaymentMethod PaymentMethod
        {
            get { return _paymentMethod; }
            set
            {
                if (_paymentMethod == value)
                    return;
                _paymentMethod = value;
                // PaymentMethodName is raised first, so text bound to it refreshes together with
                // PaymentMethod.
                this.OnPropertyChanged(nameof(PaymentMethodName));
                this.OnPropertyChanged(nameof(PaymentMethod));
            }
        }

        public string PaymentMethodName
        {
            get
            {
                return this.PaymentMethod.GetDescription();
            }
        }

        public MiveDor.Cashier.Model.Enums.TradeStatus Paymentstatus
        {
            get { return _paymentstatus; }
            set
            {
                if (_paymentstatus == value)
                    return;
                _paymentstatus = value;
                // The property is spelled Paymentstatus while its companion is
                // PaymentStatusDescription; bindings must use the names exactly as declared.
                OnPropertyChanged(nameof(PaymentStatusDescription));
                this.OnPropertyChanged(nameof(Paymentstatus));
            }
        }
        public string PaymentStatusDescription
        {
            get
            {
                return this.Paymentstatus.GetDescription();
            }
        }

        public MiveDor.Cashier.Model.Enums.OrderVerificationStatus VerificationStatus
        {
            get { return _verificationStatus; }
            set
            {
                if (_verificationStatus == value)
                    return;
                _verificationStatus = value;
                // One state change raises three notifications in order: the description text,
                // HasVerified, then VerificationStatus; all of them read the already stored value.
                this.OnPropertyChanged(nameof(VerificationStatusDescription));
                OnPropertyChanged(nameof(HasVerified));
                this.OnPropertyChanged(nameof(VerificationStatus));
            }
        }

        public string VerificationStatusDescription
        {
            get
            {
                return this.VerificationStatus.GetDescription();
            }
        }

        public bool HasVerified
        {
            get
            {
                // This is true only for OrderVerificationStatus.Verified; every other member gives
                // false.
                return this.VerificationStatus == OrderVerificationStatus.Verified;
            }
        }

        /// <summary>
        /// 核销日期
        /// </summary>
        public string VerifiedTime
        {
            get { return _verifiedTime; }
            set
            {
                // Ordinal comparison means null to null is silent, while null to an empty string,
                // or a change in letter case, raises.
                if (string.Equals(_verifiedTime, value, System.StringComparison.Ordinal))
                    return;
                _verifiedTime = value;
                this.OnPropertyChanged(nameof(VerifiedTime));
            }
        }

        /// <summary>
        /// 收银支付单号
        /// </summary>
        public string OrderPayNo
        {
            get { return _orderPayNo; }
            set
            {
                if (string.Equals(_orderPayNo, value, System.StringComparison.Ordinal))
                    return;
                _orderPayNo = value;
                this.OnPropertyChanged(nameof(OrderPayNo));
            }
        }

        /// <summary>
        /// 渠道支付单号
        /// </summary>
        public string ChannelPayNo
        {
            get { return _channelPayNo; }
            set
            {
                if (string.Equals(_channelPayNo, value, System.StringComparison.Ordinal))
                    return;
                _channelPayNo = value;
                this.OnPropertyChanged(nameof(ChannelPayNo));
            }
        }

        /// <summary>
        /// 支付记录ID
        /// </summary>
        public long PaymentId
        {
            get { return paymentId; }
            set
            {
                // PaymentId, OrderId and Id are three separate longs; setting one never updates or
                // announces another.
                if (paymentId == value)
                    return;
                paymentId = value;
                this.OnPropertyChanged(nameof(PaymentId));
            }
        }

        /// <summary>
        ///     传递到客户端的流水号
        /// </summary>
        public string terminal_trace
        {
            get { return _terminalTrace; }
            set
            {
                if (string.Equals(_terminalTrace, value, System.StringComparison.Ordinal))
                    return;
                _terminalTrace = value;
                // nameof(terminal_trace) produces the snake_case name, so bindings must use
                // terminal_trace rather than a Pascal-case form.
                this.OnPropertyChanged(nameof(terminal_trace));
            }
        }

        /// <summary>
        ///     传递到客户端的订单日期
        /// </summary>
        public string terminal_time
        {
            get { return _terminalTime; }
            set
            {
                if (string.Equals(_terminalTime, value, System.StringComparison.Ordinal))
                    return;
                _terminalTime = value;
                this.OnPropertyChanged(nameof(terminal_time));
            }
        }

        /// <summary>
        ///     商户系统内部的订单号,32个字符内、可包含字母, 确保在商户系统唯一合同id
        /// </summary>
        public string out_trade_no
        {
            get { return _outTradeNo; }
            set
            {
                // Any string is stored as given, with no length or character check here; only an
                // ordinal change triggers notification.
                if (string.Equals(_outTradeNo, value, System.StringComparison.Ordinal))
                    return;
                _outTradeNo = value;
                this.OnPropertyChanged(nameof(out_trade_no));
            }
        }
    }

}
