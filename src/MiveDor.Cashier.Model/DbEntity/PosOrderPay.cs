/*
 * Holds one payment line of a POS order as a flat record: the order, tenant and store it belongs
 * to, the payment method, the amounts taken, and the coupon, member card, gift card and
 * third-party channel details, plus refund trace fields. It has no behaviour. Every member is a
 * public auto-property that callers fill and read, and the class checks no relation between any of
 * them. Dates and times are kept as strings, so their format is whatever the writer used. Tag and
 * CardDeductResult let callers carry extra objects along with the row.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.Member.Pay;
using System.ComponentModel.DataAnnotations.Schema;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// A row is keyed by Id and tied to its order through both OrderID and OrderNo. Nothing here
    /// links the two, so whoever writes the row must set them so they agree.
    /// </summary>
    public class PosOrderPay
    {

        public long Id { get; set; }

        /// <summary>
        /// TenantId and StoreId are longs here, while PosPayMode keeps StoreID and TenantID as
        /// strings. Comparing values across the two classes therefore needs a conversion.
        /// </summary>
        public long TenantId { get; set; }

        public long StoreId { get; set; }

        public long OrderID { get; set; }

        //订单号
        public string OrderNo { get; set; }

        /// <summary>
        /// 原始支付ID
        /// </summary>
        public long OrgpayID { get; set; }

        /// <summary>
        /// 支付方式ID
        /// </summary>
        public long PaymentMethodId { get; set; }

        /// <summary>
        /// The object form of the payment method is set separately from PaymentMethodId, and the
        /// class does nothing to keep the id and this object in agreement.
        /// </summary>
        public MiveDorPaymentMethod PaymentMethod { get; set; }

        //收款单号
        public string No { get; set; }

        //付款方式
        public string Name { get; set; }

        //上游交易流水
        public string PayNo { get; set; }

        //货款状态
        public int Status { get; set; }


        /// <summary>
        /// 订单类型
        /// <para>Normal 普通</para>
        /// <para>Recharge 充值</para>
        /// <para>Reservation 预约</para>
        /// </summary>
        public SaleOrderType OrderType { get; set; }

        //主表优惠券ID
        public long MasterCouponId { get; set; }

        //优惠券ID
        public long CouponId { get; set; }

        //优惠券编号
        public string CouponNo { get; set; }

        //优惠券名称
        public string CouponName { get; set; }

        /// <summary>
        /// The coupon source is an enum. When no coupon is used it stays at the enum's zero value,
        /// like the numeric coupon ids, which stay at 0.
        /// </summary>
        public CouponChannel CouponChannel { get; set; }

        /// <summary>
        /// This is a plain int next to the two stacking flags below, and no limit or sign is
        /// enforced here.
        /// </summary>
        public int SuperpositionQuantity { get; set; }

        //自身可叠加
        public bool SelfSuperposition { get; set; }

        //外部可叠加
        public bool OuterSuperposition { get; set; }

        //面额
        public decimal FaceAmount { get; set; }

        //买券金额 
        public decimal Amount { get; set; }

        //实收（前台收银）
        public decimal PaidAmount { get; set; }

        //扣前金额 
        public decimal PreAmount { get; set; }

        //扣后金额
        public decimal PostAmount { get; set; }

        //扣减金额
        public decimal Ramount { get; set; }

        //找零
        public decimal ChangeAmount { get; set; }

        //扣余额（余额支付）
        public decimal WalletAmount { get; set; }

        /// <summary>
        /// Memo is free text that stays null unless a caller sets it.
        /// </summary>
        public string Memo { get; set; }

        //第三方支付时间
        public string PayTime { get; set; }

        /// <summary>
        /// FinishDate, PayTime and the audit dates below are strings. Sorting or comparing them
        /// only works if every writer uses the same text format.
        /// </summary>
        public string FinishDate { get; set; }

        //不参与积分计算
        public bool PointFlag { get; set; }

        /// <summary>
        /// 自身单号
        /// </summary>
        public string OrderPayNo { get; set; }

        /// <summary>
        /// 收款机构单号
        /// </summary>

        public string ChannelPayNo { get; set; }

        /// <summary>
        /// 机构收款订单号
        /// </summary>

        public string ChannelOrderNo { get; set; }

        /// <summary>
        /// 退款自身单号
        /// </summary>
        public string OrderRefundNo { get; set; }

        /// <summary>
        /// 机构退款流水号
        /// </summary>
        public string ChannelRefundNo { get; set; }

        /// <summary>
        /// 支付机构标识
        /// </summary>
        public string PayChannelSign { get; set; }

        /// <summary>
        /// 支付机构分配商户号
        /// </summary>
        public string PayChannelAccount { get; set; }

        /// <summary>
        /// AppId and OpenId are stored as given with the third-party payment fields and stay null
        /// when that kind of payment is not used.
        /// </summary>
        public string AppId { get; set; }

        public string OpenId { get; set; }


        //会员卡号
        public string CardNo { get; set; }

        //扣减前余额"
        public decimal CardPreAmount { get; set; }

        //扣减后余额"
        public decimal CardAftAmount { get; set; }

        //积分前
        public decimal Cardprepoint { get; set; }

        //积分到账
        public decimal CardChangePoint { get; set; }

        //实际积分
        public decimal CardAftPoint { get; set; }

        /// <summary>
        /// The exchange rule is kept as free text. Nothing in this class parses it, so any
        /// structure inside it belongs to the code that writes and reads it.
        /// </summary>
        public string PointExchangeRule { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        public string MemberNo { get; set; }

        //会员电话
        public string MemberMobileNo { get; set; }

        //会员名字
        public string MemberName { get; set; }

        //会员ID
        public long MemberId { get; set; }

        //会员卡等级
        public long MemberLevelId { get; set; }

        /// <summary>
        /// The shift is stored three ways, as an id, a number and a name. These are independent
        /// copies that the writer must set together.
        /// </summary>
        public long ShiftId { get; set; }

        public string ShiftNo { get; set; }

        public string ShiftName { get; set; }

        /// <summary>
        /// The audit user and date fields are all strings with no default value.
        /// </summary>
        public string Createuser { get; set; }

        public string Createdate { get; set; }

        public string Modifyuser { get; set; }

        public string Modifydate { get; set; }

        //排序
        public int SortOrder { get; set; }

        /// <summary>
        /// 会员卡密码
        /// </summary>

        public string MemberCardPassword { get; set; }

        /// <summary>
        /// Nothing in this class compares MaxAmount with Amount, PaidAmount or WalletAmount.
        /// </summary>
        public decimal MaxAmount { get; set; }

        /// <summary>
        /// 礼品卡订单ID
        /// </summary>
        public long GiftCardId { get; set; }

        /// <summary>
        /// 礼品卡名称
        /// </summary>

        public string GiftCardName { get; set; }

        //礼品卡编号
        public string GiftCardNo { get; set; }

        //礼品卡芯片号
        public string GiftCardChipNo { get; set; }

        /// <summary>
        /// This flag defaults to false unless it is set explicitly.
        /// </summary>
        public bool pmIntegral { get; set; }

        /// <summary>
        /// An untyped slot that starts as null. Whatever a caller stores here must be cast back to
        /// its own type when it is read.
        /// </summary>
        public object Tag { get; set; } = null;

        /// <summary>
        /// 比如会员卡付款，需要记录它的操作。
        /// 否则如果付款失败需要抛出异常，会让事务失败不执行
        /// </summary>
        public BalanceDeductResult CardDeductResult { get; set; }

        /// <summary>
        /// 支付方式代码
        /// </summary>
        public string PayCode { get; set; }

        /// <summary>
        /// 终端跟踪号
        /// </summary>
        public string TerminalTrace { get; set; }

        /// <summary>
        /// 终端交易时间
        /// </summary>
        public string TerminalTime { get; set; }

        /// <summary>
        /// 机构交易单号
        /// </summary>
        public string OutTradeNo { get; set; }

        /// <summary>
        /// 付款方式类型
        /// </summary>
        public string PaymentTypeCode { get; set; }

        /// <summary>
        /// 付款方式类型名称
        /// </summary>
        public string PaymentType { get; set; }

        /// <summary>
        /// ThridPayContent is a single string, and nothing here parses its contents.
        /// </summary>
        public string ThridPayContent { get; set; }


        /// <summary>
        /// These are refund counterparts of TerminalTrace and TerminalTime. Because they are
        /// separate fields, writing refund values leaves the original payment's trace and time
        /// untouched.
        /// </summary>
        public string RefundTerminalTrace { get; set; }

        public string RefundTerminalTime { get; set; }
    }
}
