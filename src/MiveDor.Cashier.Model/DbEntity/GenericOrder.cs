using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.Enums;
using System;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// Sales order header, kept per tenant and store. Refund and reversal orders are rows of this
    /// same type, linked back through OriginalOrderId and OriginalOrderNo.
    /// </summary>
    public class GenericOrder : TenantStoreEntityBase
    {
        /// <summary>
        /// Store number and name are copied onto the row so uploaded orders stay readable without a
        /// store lookup.
        /// </summary>
        public string StoreNo { get; set; }
        public string StoreName { get; set; }


        /// <summary>
        /// Shift the order was rung up in; HasShifted marks whether that shift has been closed for
        /// the day.
        /// </summary>
        public long ShiftId { get; set; }

        /// <summary>
        /// 标记日结
        /// </summary>
        public bool HasShifted { get; set; }

        /// <summary>
        /// 机器ID
        /// </summary>
        public long PosId { get; set; }
        /// <summary>
        /// 机器号
        /// </summary>
        public string PosNo { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 设备号（窗口号）
        /// </summary>
        public string DeviceId { get; set; }
        /// <summary>
        /// 物理地址（MAC地址)
        /// </summary>
        public string MacAddress { get; set; }


        /// <summary>
        /// 交易类型
        /// </summary>
        public TradeOrderType BusinessType { get; set; }

        /// <summary>
        /// 交易方向
        /// </summary>
        public SaleOrderType DirectionType { get; set; }

        /// <summary>
        /// 业务状态，存储销售数据，
        /// </summary>
        public OrderBusinessStatus BusinessStatus { get; set; }

        /// <summary>
        /// 交易状态，存储和支付服务器的通信状态
        /// </summary>
        public TradeStatus PayStatus { get; set; }

        /// <summary>
        /// 有效性
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// 单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 交易被冲正时所在交易单
        /// </summary>
        public string ReversedOrderNo { get; set; }


        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime OrderTime { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public decimal OriginalAmount { get; set; }

        /// <summary>
        /// 折扣额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 实收额
        /// </summary>
        public decimal ReceivableAmount { get; set; }

        /// <summary>
        /// 取消时间
        /// </summary>
        public DateTime CancelTime { get; set; }

        /// <summary>
        /// 取消理由
        /// </summary>
        public string CancelReason { get; set; }


        /// <summary>
        /// 会员
        /// </summary>
        public long MemberId { get; set; }
        /// <summary>
        /// Member snapshot copied onto the order at sale time, so later edits to the member record
        /// do not change stored orders. MemberId left at zero means no member.
        /// </summary>
        public string MemberNo { get; set; }
        public string MemberName { get; set; }
        public string MemberMobile { get; set; }
        public string MemberCardNo { get; set; }

        /// <summary>
        /// 销售员
        /// </summary>
        public long SalesmanId { get; set; }
        /// <summary>
        /// Salesman snapshot taken at sale time, on the same pattern as the member fields.
        /// </summary>
        public string SalesmanNo { get; set; }
        public string SalesmanName { get; set; }

        /// <summary>
        /// 上传状态
        /// </summary>
        public int UploadStatus { get; set; }

        /// <summary>
        /// 上传的信息
        /// </summary>
        public string UploadMessage { get; set; }

        /// <summary>
        /// 上传次数
        /// </summary>
        public int RetryCount { get; set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        public DateTime UploadTime { get; set; }


        /// <summary>
        /// 对应的原订单ID
        /// </summary>
        public long OriginalOrderId { get; set; }
        /// <summary>
        /// 对应的原订单号
        /// </summary>
        public string OriginalOrderNo { get; set; }

        /// <summary>
        /// 累计已退款金额
        /// </summary>
        public decimal RefundedAmount { get; set; }

        /// <summary>
        /// 可退款金额
        /// </summary>
        public decimal RefundableAmount { get; set; }

        /// <summary>
        /// 核销状态
        /// </summary>
        public OrderVerificationStatus VerifyStatus { get; set; }


        /// <summary>
        /// 本单是否有手机付款方式
        /// </summary>
        public bool HasMobilePay { get; set; }
        /// <summary>
        /// HS的流水号
        /// </summary>
        public string OrderPayNo { get; set; }
        /// <summary>
        /// 渠道流水号
        /// </summary>
        public string ChannelPayNo { get; set; }
        /// <summary>
        /// HS的退款流水号
        /// </summary>
        public string OrderRefundNo { get; set; }
        /// <summary>
        /// 渠道退款流水号
        /// </summary>
        public string ChannelRefundNo { get; set; }

        /// <summary>
        /// Free-form note on the order.
        /// </summary>
        public string Remark { get; set; }


        /// <summary>
        /// Creator snapshot. The creator can be the UserNone placeholder with ID -1 when no cashier
        /// applies.
        /// </summary>
        public long CreateUserId { get; set; }
        public string CreateUserNo { get; set; }
        public string CreateUserName { get; set; }
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Last modifier snapshot; this stays separate from the creator so later edits do not
        /// overwrite who rang up the order.
        /// </summary>
        public long ModifyUserId { get; set; }
        public string ModifyUserNo { get; set; }
        public string ModifyUserName { get; set; }
        public DateTime ModifyTime { get; set; }

    }
}
