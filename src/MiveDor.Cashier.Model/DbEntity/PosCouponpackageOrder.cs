namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// Coupon-package purchase row, with lower-case members named after the fields it is exchanged
    /// with. Unlike the TenantStoreEntityBase entities, it declares id, tenantId and storeId
    /// itself. valid and tradeStatus are plain ints instead of the enums used by PlusPurchaseOrder,
    /// so their allowed values are not enforced here. quantity is an int here but a decimal in
    /// PosCouponPackageOrderDetail, so moving values between the two needs an explicit conversion.
    /// </summary>
    public class PosCouponPackageOrder
    {
        /// <summary>
        /// Id(主表ID)
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 应用租户Id
        /// </summary>
        public long tenantId { get; set; }
        /// <summary>
        /// 门店Id
        /// </summary>
        public long storeId { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 员工Id
        /// </summary>
        public long workerId { get; set; }

        /// <summary>
        /// 员工名称
        /// </summary>
        public string workerName { get; set; }
        /// <summary>
        /// 会员Id
        /// </summary>
        public long memberId { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string memberCardNo { get; set; }

        /// <summary>
        /// 班次Id
        /// </summary>
        public long shiftId { get; set; }
        /// <summary>
        /// memberMobile has no summary. It is the member's mobile number, stored as text.
        /// </summary>
        public string memberMobile { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string memberName { get; set; }

        /// <summary>
        /// 会员号
        /// </summary>
        public string memberNo { get; set; }
        /// <summary>
        /// 收银机编码
        /// </summary>
        public string posNo { get; set; }
        /// <summary>
        /// 支付方式ID
        /// </summary>
        public long pmId { get; set; }
        /// <summary>
        /// 支付方式编码
        /// </summary>
        public string pmSign { get; set; }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string pmName { get; set; }
        /// <summary>
        /// 是否有效
        /// </summary>
        public int valid { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyDate { get; set; }

        /// <summary>
        /// 消费金额（储值卡充值/扣减金额)
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 交易流水号（sys生成)
        /// </summary>
        public string orderPayNo { get; set; }
        /// <summary>
        /// 渠道平台交易号
        /// </summary>
        public string channelPayNo { get; set; }

        /// <summary>
        /// 支付渠道标识编码
        /// </summary>
        public string payChannelSign { get; set; }
        /// <summary>
        /// 支付渠道账户
        /// </summary>
        public string payChannelAccount { get; set; }

        /// <summary>
        /// 交易状态
        /// </summary>
        public int tradeStatus { get; set; }

        /// <summary>
        /// 订单时间
        /// </summary>
        public string orderTime { get; set; }


        /// <summary>
        /// 优惠劵包名称
        /// </summary>
        public string couponpackageName { get; set; }

        /// <summary>
        /// 充值次数
        /// </summary>
        public int quantity { get; set; }

        /// <summary>
        /// 优惠劵包Id
        /// </summary>
        public long couponPackageId { get; set; } 
       
        /// <summary>
        /// 批量操作订单号
        /// </summary>
        public string totalOrderNo { get; set; }
    }
}
