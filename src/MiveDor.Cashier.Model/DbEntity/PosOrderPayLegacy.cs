using System;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 门店订单支付表
    /// </summary>
    public class PosOrderPayLegacy
    {
        /// <summary>
        /// 交易编号,由渠道平台返回
        /// </summary>
        [Obsolete("暂不使用")]
        public string TradeNo { get; set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        public long OrderID { get; set; }

        /// <summary>
        /// 原票据ID
        /// </summary>
        public long OrgpayID { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 支付编码
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 优惠劵Id
        /// </summary>
        public string CouponID { get; set; }

        /// <summary>
        /// 优惠劵号
        /// </summary>
        public string CouponNo { get; set; }

        /// <summary>
        /// 来源标识
        /// </summary>
        [Obsolete("暂不使用")]
        public string SourceSign { get; set; }

        /// <summary>
        /// 优惠劵名称
        /// </summary>
        [Obsolete("暂不使用")]
        public string CouponName { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 用户输入金额
        /// </summary>
        [Obsolete("暂不使用")]
        public decimal InputAmount { get; set; }

        /// <summary>
        /// 优惠券面额
        /// </summary>
        [Obsolete("暂不使用")]
        public decimal FaceAmount { get; set; }

        /// <summary>
        /// 已支付金额
        /// </summary>
        public decimal PaidAmount { get; set; }

        /// <summary>
        /// 优惠劵抵扣金额
        /// </summary>
        public decimal Ramount { get; set; }

        /// <summary>
        /// 溢额
        /// </summary>
        [Obsolete("暂不使用")]
        public decimal OverAmount { get; set; }

        /// <summary>
        /// 找零金额
        /// </summary>
        public decimal ChangeAmount { get; set; }

        /// <summary>
        /// 使用优惠劵最低消费
        /// </summary>
        [Obsolete("暂不使用")]
        public decimal CouponLeastCost { get; set; }

        /// <summary>
        /// 平台优惠
        /// </summary>
        [Obsolete("暂不使用")]
        public decimal PlatformDiscount { get; set; }

        /// <summary>
        /// 平台实际支付金额
        /// </summary>
        [Obsolete("暂不使用")]
        public decimal PlatformPaid { get; set; }

        /// <summary>
        /// 支付号码
        /// </summary>
        public string PayNo { get; set; }

        /// <summary>
        /// 会员储值卡，预支付单号
        /// </summary>
        [Obsolete("暂不使用")]
        public string PrepayNo { get; set; }

        /// <summary>
        /// 渠道商户号
        /// </summary>
        [Obsolete("暂不使用")]
        public string ChannelNo { get; set; }

        /// <summary>
        /// 优惠券码
        /// </summary>
        [Obsolete("暂不使用")]
        public string VoucherNo { get; set; }

        /// <summary>
        /// 支付状态：0待支付，1已支付，2已退款
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 支付状态：0待支付，1已支付，2已退款
        /// </summary>
        [Obsolete("暂不使用")]
        public string StatusDesc { get; set; }

        /// <summary>
        /// 标准券订阅标识
        /// </summary>
        [Obsolete("暂不使用")]
        public string Subscribe { get; set; }

        /// <summary>
        /// 优惠劵使用是否已验证：0未验证、1已验证
        /// </summary>
        [Obsolete("暂不使用")]
        public int UseConfirmed { get; set; }

        /// <summary>
        /// 银行账户名
        /// </summary>
        [Obsolete("暂不使用")]
        public string AccountName { get; set; }

        /// <summary>
        /// 银行类型
        /// </summary>
        public string BankType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        public string PayTime { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public string FinishDate { get; set; }

        /// <summary>
        /// 支付渠道,现金=0,第三方支付=1,台账支付=2,代金券支付=3,会员积分=4,微信=8,支付宝=9,刷卡（银联、信用卡）=1001,会员储值卡=1002
        /// </summary>
        [Obsolete("暂不使用")]
        public int PayChannel { get; set; }

        /// <summary>
        /// 是否使用积分 PointUsedFlag
        /// </summary>
        public int PointFlag { get; set; }

        /// <summary>
        /// 是否赠送积分
        /// </summary>
        public int IncomeFlag { get; set; }

        /// <summary>
        /// 渠道平台会员号
        /// </summary>
        public string CardNo { get; set; }

        /// <summary>
        /// 会员储值消费之前金额
        /// </summary>
        [Obsolete("暂不使用")]
        public decimal CardPreAmount { get; set; }

        /// <summary>
        /// 会员储值消费之后金额
        /// </summary>
        public decimal CardAftAmount { get; set; }

        /// <summary>
        /// 会员储值消费变动金额
        /// </summary>
        [Obsolete("暂不使用")]
        public decimal CardChangeAmount { get; set; }

        /// <summary>
        /// 会员储值消费之前积分
        /// </summary>
        [Obsolete("暂不使用")]
        public decimal Cardprepoint { get; set; }

        /// <summary>
        /// 会员储值消费使用了积分
        /// </summary>
        public decimal CardChangePoint { get; set; }

        /// <summary>
        /// 会员储值消费之后积分
        /// </summary>
        public decimal CardAftPoint { get; set; }

        /// <summary>
        /// 会员手机号
        /// </summary>
        public string MemberMobileNo { get; set; }

        /// <summary>
        /// 会员姓名
        /// </summary>
        public string MemberName { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public string MemberId { get; set; }

        /// <summary>
        /// 渠道平台会员号
        /// </summary>
        [Obsolete("暂不使用")]
        public string CardFaceNo { get; set; }

        /// <summary>
        /// 积分兑现比例金额
        /// </summary>
        [Obsolete("暂不使用")]
        public decimal PointAmountRate { get; set; }

        /// <summary>
        /// 班次ID
        /// </summary>
        public string ShiftId { get; set; }

        /// <summary>
        /// 班次号
        /// </summary>
        public string ShiftNo { get; set; }

        /// <summary>
        /// 班次名称
        /// </summary>
        public string ShiftName { get; set; }

        /// <summary>
        /// Id, TenantId and the Ext, create and modify columns carry no summaries. Nothing shown
        /// sets or reads them, so their meaning is fixed only by the table they are mapped to.
        /// Unlike the entities that derive from TenantStoreEntityBase, this class declares its own
        /// key and tenant columns. Here the tenant is held as a string, while the coupon-package
        /// and punch-card orders use a long, so values copied between these tables need a
        /// conversion.
        /// </summary>
        public long Id { get; set; }
        public string TenantId { get; set; }
        public string Ext1 { get; set; }
        public string Ext2 { get; set; }
        public string Ext3 { get; set; }
        public string Createuser { get; set; }
        /// <summary>
        /// Createdate and Modifydate are strings, like PayTime and FinishDate above. Nothing in
        /// this class checks their format, so sorting or comparing them works only when every
        /// writer uses the same fixed-width layout.
        /// </summary>
        public string Createdate { get; set; }
        public string Modifyuser { get; set; }
        public string Modifydate { get; set; }
        /// <summary>
        /// WalletAmount is a decimal, so a row that never set it reads back as 0, not as absent. A
        /// zero here cannot tell "no wallet used" apart from "not recorded".
        /// </summary>
        public decimal WalletAmount { get; set; }
    }

}
