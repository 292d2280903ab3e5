using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using System;
using Member = MiveDor.Cashier.Model.Member;
using MiveDor.Cashier.Model.Member.Pay;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    /// 支付明细
    /// </summary>
    public class PayDetail
    {
        /// <summary>
        /// 实体对应的数据的数据库存储Id
        /// </summary>
        public long PaymentMethodId { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public MiveDorPaymentMethod PaymentMethod { get; set; }
        /// <summary>
        /// 收款码  会员支付时的会员no
        /// </summary>
        public string PayCode { get; set; }
        /// <summary>
        /// 支付类型
        /// </summary>
        public PaymentType PaymentType { get; set; }

        /// <summary>
        /// 是否混合支付
        /// </summary>
        public bool IsMergePay { get; set; }

        /// <summary>
        /// 支付方式标识
        /// </summary>
        public string PmSign { get; set; }

        /// <summary>
        /// 支付方式名
        /// </summary>
        public string PmName { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 票面金额
        /// </summary>
        public decimal FaceAmount { get; set; }
        /// <summary>
        /// 支付前余额
        /// </summary>
        public decimal PreAmount { get; set; }
        /// <summary>
        /// 支付后余额
        /// </summary>
        public decimal PostAmount { get; set; }

        /// <summary>
        /// 找零
        /// </summary>
        public decimal ChangeAmount { get; set; }

        /// <summary>
        /// 现金抹零
        /// </summary>
        public decimal WalletAmount { get; set; }

        /// <summary>
        /// 现金自动完全支付
        /// </summary>
        public bool IsCashAutoFullyPaid { get; set; }

        /// <summary>
        /// 订单支付订单号
        /// </summary>
        [Obsolete("不使用这个，改为out_trade_no")]
        public string OrderPayNo { get; set; }

        /// <summary>
        /// 渠道支付订单号
        /// </summary>
        public string ChannelPayNo { get; set; }

        /// <summary>
        /// 订单退款订单号
        /// </summary>
        public string OrderRefundNo { get; set; }

        /// <summary>
        /// 渠道退款订单号
        /// </summary>
        public string ChannelRefundNo { get; set; }

        /// <summary>
        /// 支付渠道标识
        /// </summary>
        public string PayChannelSign { get; set; }

        /// <summary>
        /// 支付渠道账户
        /// </summary>
        public string PayChannelAccount { get; set; }


        /// <summary>
        /// 微信小程序/公众号APPID
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// OpenId
        /// </summary>
        public string OpenId { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string MemberNo { get; set; }

        /// <summary>
        /// 会员手机号
        /// </summary>
        public string MemberMobileNo { get; set; }

        /// <summary>
        /// 会员姓名
        /// </summary>
        public string MemberName { get; set; }

        /// <summary>
        /// 会员Id
        /// </summary>
        public long MemberId { get; set; }

        /// <summary>
        /// 会员等级Id
        /// </summary>
        public long MemberLevelId { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNo { get; set; }

        /// <summary>
        /// 支付前积分
        /// </summary>
        public decimal Cardprepoint { get; set; }
        /// <summary>
        /// 变动积分
        /// </summary>
        public decimal CardChangePoint { get; set; }

        /// <summary>
        /// 支付后积分
        /// </summary>
        public decimal CardAftPoint { get; set; }

        /// <summary>
        /// 积分兑换规则
        /// </summary>
        public string PointExchangeRule { get; set; }

        /// <summary>
        /// 优惠券Id
        /// </summary>
        public long CouponId { get; set; }

        /// <summary>
        /// 优惠券编号
        /// </summary>
        public string CouponNo { get; set; }

        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string CouponName { get; set; }

        /// <summary>
        /// 优惠券核销渠道
        /// </summary>
        public CouponChannel CouponChannel { get; set; }

        /// <summary>
        /// 支付时使用的会员卡
        /// </summary>
        public QueryMemberModel PayMember { get; set; }

        /// <summary>
        /// 会员卡验密时的密码
        /// </summary>
        public string MemberCardPassword { get; set; }

        /// <summary>
        /// 优惠券的叠加次数
        /// </summary>
        public int SuperpositionQuantity { get; set; }

        /// <summary>
        /// 优惠券的自身叠加形式
        /// </summary>
        public bool SelfSuperposition { get; set; }

        /// <summary>
        /// 优惠券的叠加模式
        /// </summary>
        public bool OuterSuperposition { get; set; }

        /// <summary>
        /// 单张优惠券最大抵扣金额 后台返回时，null/负数 => 不限制 0 => 禁止抵扣 正数 => 限制上限
        /// </summary>
        public decimal MaxAmount { get; set; }

        /// <summary>
        /// 主优惠券Id
        /// </summary>
        public long MasterCouponId { get; set; }

        /// <summary>
        /// 储值卡Id
        /// </summary>
        public long GiftCardId { get; set; }

        /// <summary>
        /// 储值卡名称
        /// </summary>
        public string GiftCardName { get; set; }

        /// <summary>
        /// 储值卡号
        /// </summary>
        public string GiftCardNo { get; set; }

        /// <summary>
        /// 储值卡芯片号
        /// </summary>
        public string GiftCardChipNo { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public bool pmIntegral { get; set; }

        /// <summary>
        /// 标识
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 储值扣减结果
        /// </summary>
        public BalanceDeductResult CardDeductResult { get; set; }

        /// <summary>
        /// 终端交易流水号
        /// </summary>
        public string TerminalTrace { get; set; }

        /// <summary>
        /// 终端交易时间
        /// </summary>
        public string TerminalTime { get; set; }


    }
}
