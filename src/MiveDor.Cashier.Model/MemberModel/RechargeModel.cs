/*
 * Record of one member top-up order. It holds the amounts paid and given, balance and points
 * before and after, member and operator details, store, payment method, and payment and refund
 * trade numbers. Status lives in three typed fields: tradeStatus, UploadStatus and OrderType.
 * refundFlag defaults to 0. The class does no calculation, so PostBalance and PostPoint are stored
 * as given rather than derived from PreBalance, amount and giveAmount.
 */
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Model.MemberModel
{    
    public class RechargeModel
    {
        public long id { get; set; }

        public decimal amount { get; set; }

        public decimal giveAmount { get; set; }

        /// <summary>
        /// Stored alongside PostBalance; nothing here checks that their difference equals amount
        /// plus giveAmount.
        /// </summary>
        public decimal PreBalance { get; set; }

        public decimal PostBalance { get; set; }
        //赠予积分            
        public int GiftPoint { get; set; }
        //赠予后积分
        public int PostPoint { get; set; }

        public string createDate { get; set; }

        public long memberId { get; set; }

        public string memberName { get; set; }

        public string memberMobile { get; set; }
        /// <summary>
        /// 会员编号
        /// </summary>
        public string memberNo { get; set; }

        /// <summary>
        /// 定制新增
        /// </summary>
        public string memberCardNo { get; set; }

        public string createUser { get; set; }

        public long createUserId { get; set; }

        /// <summary>
        /// Separate from giveAmount; the two are not linked in this class.
        /// </summary>
        public decimal handleGiveAmount { get; set; }

        public long masterId { get; set; }

        public string memo { get; set; }

        public string orderNo { get; set; }

        /// <summary>
        /// Plain int code with no enum here.
        /// </summary>
        public int orderSource { get; set; }

        public long payMethodId { get; set; }

        public string payMethodName { get; set; }

        public string payMethodSign { get; set; }

        public string posNo { get; set; }

        public long rechargeSchemeId { get; set; }

        public long storeId { get; set; }

        public long tenantId { get; set; }

        public int totalTime { get; set; }

        /// <summary>
        /// A new instance starts at the enum's zero value until set.
        /// </summary>
        public TradeStatus tradeStatus { get; set; }

        /// <summary>
        /// Int code with no enum, distinct from tradeStatus.
        /// </summary>
        public int valid { get; set; }

        //订单交易流水号
        public string orderPayNo { get; set; }
        //渠道交易号
        public string channelPayNo { get; set; }
        //订单退款流水号
        public string orderRefundNo { get; set; }
        //渠道退款交易号
        public string channelRefundNo { get; set; }

        //赠送优惠券
        public string giveCoupon { get; set; }

        /// <summary>
        /// Starts at TaskHandleStatus's zero value, like the other enum fields.
        /// </summary>
        public TaskHandleStatus UploadStatus { get; set; }

        /// <summary>
        /// Order type as a RechargeOrderType; its zero value applies until set.
        /// </summary>
        public RechargeOrderType OrderType { get; set; }
        /// <summary>
        /// 是否支持退款
        /// </summary>
        public int refundFlag { get; set; } = 0;

        //作为展示使用的交易方式。可能会和交易方式存在差异。如余额支付时，会为CashPassPay， 
        //积分支付时，会为CASH
        public string payTypeConvert { get; set; }

        /// <summary>
        /// 交易流水号
        /// </summary>
        public string terminalTrace { get; set; }
        /// <summary>
        /// 交易日期
        /// </summary>
        public string terminalTime { get; set; }

    }
}
