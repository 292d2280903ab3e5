namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 次卡购买订单
    /// </summary>
    public class PosMemberOncecardOrder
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
        /// memberMobile is stored as text with no format check in this class. The punch-card
        /// purchase declares its own id, tenantId and storeId. valid, tradeStatus, onceCardType and
        /// limitedCardType are plain ints, so their allowed values are not checked here.
        /// limitedCardTypeStr is a stored string rather than a computed property, so it can
        /// disagree with limitedCardType unless the writer sets both. buyDate and endDate are
        /// strings with no format enforced, and limitedCardId is a string although the other ids in
        /// this class are longs.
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
        public long payMethodId { get; set; }
        /// <summary>
        /// 支付方式编码
        /// </summary>
        public string payMethodSign { get; set; }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string payMethodName { get; set; }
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
        /// 次卡类型
        /// </summary>
        public int onceCardType { get; set; }

        /// <summary>
        /// 购买次卡有效期类型
        /// </summary>
        public int limitedCardType { get; set; }
        /// <summary>
        /// 购买次卡有效期类型
        /// </summary>
        public string limitedCardTypeStr { get; set; }
        /// <summary>
        /// 次卡名称
        /// </summary>
        public string limitedCardName { get; set; }

        /// <summary>
        /// 次卡卡号
        /// </summary>
        public string limitedCardNo { get; set; }

        /// <summary>
        /// 次卡有效期
        /// </summary>
        public int limited { get; set; }

        /// <summary>
        /// 剩余次数
        /// </summary>
        public int surplusNumber { get; set; }

        /// <summary>
        /// 使用次数
        /// </summary>
        public int useNumber { get; set; }


       
      
        /// <summary>
        /// 次卡Id
        /// </summary>
        public string limitedCardId { get; set; }

        /// <summary>
        /// 批量操作流水号
        /// </summary>
        public string totalOrderNo { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string buyDate { get; set; }
        /// <summary>
        /// 终止时间
        /// </summary>
        public string endDate { get; set; }

    }
}
