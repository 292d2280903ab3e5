/*
 * A member recharge flow record: who recharged, the amounts and gifts, the payment method, the
 * store, shift and worker, and refund links to an original trade. It also tracks upload state with
 * a status, message, try count and time. The only logic is the read-only TotalRecharge sum, and
 * every other member is a plain property set by callers.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;

namespace MiveDor.Cashier.Model.DbEntity
{
    public class pos_member_recharge_flow
    {
        public long id { get; set; }
        public string rechargeNo { get; set; }
        public string rechargeDate { get; set; }
        public string memberName { get; set; }
        public string memberMobile { get; set; }
        public string memberNo { get; set; }
        public long memberId { get; set; }
        public string memberCardNo { get; set; }
        public decimal rechargeAmount { get; set; }
        public decimal receiableAmount { get; set; }
        public decimal sendAmount { get; set; }
        public decimal handleGiveAmount { get; set; }
        /// <summary>
        /// handleTime and totalTime are ints, and no relation between them is enforced.
        /// </summary>
        public int handleTime { get; set; }
        /// <summary>
        /// 临时钱包ID
        /// </summary>
        public long masterId { get; set; }
        /// <summary>
        /// orderSource is a raw int code, unlike OrderType, which is an enum.
        /// </summary>
        public int orderSource { get; set; }
        public string memo { get; set; }
        public long payMethodId { get; set; }
        public string payMethodName { get; set; }
        public string payMethodSign { get; set; }
        public string posNo { get; set; }
        public long rechargeSchemeId { get; set; }
        public long storeId { get; set; }
        public long tenantId { get; set; }
        public int totalTime { get; set; }
        /// <summary>
        /// tradeStatus is a string, so checks on it are text comparisons.
        /// </summary>
        public string tradeStatus { get; set; }
        public int valid { get; set; }
        public string workerId { get; set; }
        public string workerName { get; set; }

        /// <summary>
        /// 员工编号
        /// </summary>
        public string workerNo { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public string modifyDate { get; set; }
        public string modifyUser { get; set; }
        public long shiftId { get; set; }
        public decimal totalBalanceAmount { get; set; }


        public decimal beforeAmount { get; set; }


        /// <summary>
        /// 充值前总积分
        /// </summary>
        public decimal totalPoint { get; set; }

        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal sendPoint { get; set; }

        /// <summary>
        /// TotalRecharge is computed on every read and has no setter. For example, a rechargeAmount
        /// of 100 with a sendAmount of 20 gives 120. handleGiveAmount is not included in the sum.
        /// </summary>
        public decimal TotalRecharge
        {
            get
            {
                return rechargeAmount + sendAmount;
            }
        }

        /// <summary>
        /// 赠送优惠券
        /// </summary>
        public string giveCoupon { get; set; }

        /// <summary>
        /// 自身单号
        /// </summary>
        public string OrderPayNo { get; set; }

        /// <summary>
        /// 收款机构单号
        /// </summary>

        public string ChannelPayNo { get; set; }

        /// <summary>
        /// 原交易号
        /// </summary>
        public string orgTradeNo { get; set; }
        /// <summary>
        /// orgTradeId and orgTradeNo both point at the original trade and are set independently.
        /// </summary>
        public long orgTradeId { get; set; }
        /// <summary>
        /// 退款标识
        /// 0不是退货 1是退货
        /// </summary>
        public int refundFlag { get; set; }
        /// <summary>
        /// 整单退标示
        /// </summary>
        public int isAllReturn { get; set; }

        /// <summary>
        /// 的会员业务单，是否拒绝进行上传
        /// 1： 已上传成功
        /// 0： 等待上传或者已经上传失败
        /// 2： 已经拒绝上传
        /// </summary>
        public TaskHandleStatus UploadStatus { get; set; }

        //上传完成或者拒绝上传后的响应内容
        public string UploadMessage { get; set; }

        /// <summary>
        /// TryCount starts at 0. Nothing in this class increments it or caps it.
        /// </summary>
        public int TryCount { get; set; }

        /// <summary>
        /// 上传成功后的时间
        /// </summary>
        public string UploadTime { get; set; }

        /// <summary>
        /// OrderType uses RechargeOrderType, whereas PosOrderPay uses SaleOrderType for its own
        /// OrderType.
        /// </summary>
        public RechargeOrderType OrderType{ get; set; }
        /// <summary>
        /// 支付方式代码
        /// </summary>
        public string PaymentTypeCode { get; set; } 

        /// <summary>
        /// 付款方式类型名称
        /// </summary>
        public string PaymentType { get; set; }
        /// <summary>
        /// 终端跟踪号
        /// </summary>
        public string TerminalTrace { get; set; }

        /// <summary>
        /// 终端交易时间
        /// </summary>
        public string TerminalTime { get; set; }
    }
}
