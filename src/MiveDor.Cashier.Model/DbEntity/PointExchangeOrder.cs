using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 积分兑换订单
    /// </summary>
    public class PointExchangeOrder : TenantStoreEntityBase
    {
        /// <summary>
        /// 班次Id
        /// </summary>
        public long ShiftId { get; set; }

        /// <summary>
        /// 收银机
        /// </summary>
        public long PosId { get; set; }

        /// <summary>
        /// 收银机Code
        /// </summary>
        public string PosNo { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 积分兑换商品类型
        /// </summary>
        public PointExchangeGoodsType ExchangeGoodsType { get; set; }

        /// <summary>
        /// 积分兑换方案ID
        /// </summary>
        public long ExchangeSchemeId { get; set; }
        /// <summary>
        /// 兑换金额
        /// </summary>
        public decimal ExchangedAmount { get; set; }
        /// <summary>
        /// 会员Id
        /// </summary>
        public long MemberId { get; set; }

        /// <summary>
        /// 会员名称
        /// </summary>
        public string MemberName { get; set; }
        /// <summary>
        /// 会员手机
        /// </summary>
        public string MemberMobile { get; set; }
        /// <summary>
        /// 会员号
        /// </summary>
        public string MemberNo { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string MemberCardNo { get; set; }
        /// <summary>
        /// 积分消耗
        /// </summary>
        public int PointSpent { get; set; }

        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal ReceivableAmount { get; set; }
        /// <summary>
        /// 会员交易之前积分
        /// </summary>
        public int PrePoint { get; set; }

        /// <summary>
        /// 会员交易之后积分
        /// </summary>
        public int PostPoint { get; set; }

        /// <summary>
        /// 会员交易之前金额
        /// </summary>
        public decimal PreCardAmount { get; set; }

        /// <summary>
        /// 会员交易之后金额
        /// </summary>
        public decimal PostCardAmount { get; set; }

        /// <summary>
        /// 销售时间
        /// </summary>
        public string SaleTime { get; set; }
      
        /// <summary>
        /// 支付方式ID
        /// </summary>
        public long PayMethodId { get; set; }
        /// <summary>
        /// 支付方式编码
        /// </summary>
        public string PayMethodSign { get; set; }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string PayMethodName { get; set; }
        /// <summary>
        /// 支付方式类型
        /// </summary>
        public MiveDorPaymentMethod PayMethodType { get; set; }
        /// <summary>
        /// 交易状态
        /// </summary>
        public TradeStatus TradeStatus { get; set; }
        /// <summary>
        /// 是否有效
        /// </summary>
        public bool Valid { get; set; }
        /// <summary>
        /// 交易时间
        /// </summary>
        public string TradeTime { get; set; }
        /// <summary>
        /// 交易单号
        /// </summary>
        public string OrderPayNo { get; set; }

        /// <summary>
        /// 支付渠道单号
        /// </summary>
        public string ChannelPayNo { get; set; }
        /// <summary>
        /// 支付渠道编码
        /// </summary>
        public string PayChannelSign { get; set; }
        /// <summary>
        /// 支付渠道账户
        /// </summary>
        public string PayChannelAccount { get; set; }
        /// <summary>
        /// 上传状态
        /// </summary>
        public TaskHandleStatus UploadStatus { get; set; }
        /// <summary>
        /// 上传消息
        /// </summary>
        public string UploadMessage { get; set; }
        /// <summary>
        /// 尝试次数
        /// </summary>
        public int TryCount { get; set; }
        /// <summary>
        /// 上传时间
        /// </summary>
        public string UploadTime { get; set; }
        /// <summary>
        /// 创建用户Id
        /// </summary>
        public long CreateUserId { get; set; }
        /// <summary>
        /// 创建用户编号
        /// </summary>
        public string CreateUserNo { get; set; }
        /// <summary>
        /// 创建用户名称
        /// </summary>
        public string CreateUserName { get; set; }
        /// <summary>
        /// 修改用户Id
        /// </summary>
        public long ModifyUserId { get; set; }
        /// <summary>
        /// 修改用户编号
        /// </summary>
        public string ModifyUserNo { get; set; }
        /// <summary>
        /// 修改用户名称
        /// </summary>
        public string ModifyUserName { get; set; }
    }
}
