using System;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 错误的订单表
    /// </summary>
    public class ErrorOrderModel : TenantStoreEntityBase
    {
        /// <summary>
        /// 主键唯一
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 班次ID
        /// </summary>
        public long ShiftId { get; set; }

        /// <summary>
        /// PosId
        /// </summary>
        public long PosId { get; set; }

        /// <summary>
        /// 设备Id
        /// </summary>
        public string DeviceId { get; set; }
        /// <summary>
        /// 类业务型
        /// </summary>
        public TradeOrderType BusinessType { get; set; }

        /// <summary>
        /// 订单总支付金额=》最大支付总金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 订单原本金额
        /// </summary>
        public decimal OrderAmount { get; set; }

        /// <summary>
        /// 前台设备创建时间【YYYY-MM-DD hh:mm:ss】
        /// </summary>
        public string OrderCreateTime { get; set; }
        /// <summary>
        /// 付款方式
        /// </summary>
        public MiveDorPaymentMethod PaymentMethod { get; set; }
        /// <summary>
        /// 付款状态
        /// </summary>
        public TradeStatus PaymentStatus { get; set; }

        /// <summary>
        /// 付款Id
        /// </summary>
        public long PaymentId { get; set; }

        /// <summary>
        /// 核销状态
        /// </summary>
        public OrderVerificationStatus VerificationStatus { get; set; }

        /// <summary>
        /// 核销时间
        /// </summary>
        public string VerifiedTime { get; set; }

        /// <summary>
        /// 核销人ID
        /// </summary>
        public long VerifierId { get; set; }

        /// <summary>
        /// 核销人名称
        /// </summary>
        public string VerifierName { get; set; }

        /// <summary>
        /// 核销班次ID
        /// </summary>
        public long VerifiedShiftId { get; set; }
        /// <summary>
        /// 支付单号
        /// </summary>
        public string OrderPayNo { get; set; }
        /// <summary>
        /// 渠道平台单号
        /// </summary>
        public string ChannelPayNo { get; set; }
        /// <summary>
        /// 销售备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 操作员ID
        /// </summary>
        public long CreateUserId { get; set; }
        /// <summary>
        /// 操作员名称
        /// </summary>
        public string CreateUserName { get; set; }
        /// <summary>
        /// 数据创建日期
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 数据更新操作员Id
        /// </summary>
        public long ModifyUserId { get; set; }
        /// <summary>
        /// 数据更新操作员
        /// </summary>
        public string ModifyUserName { get; set; }
        /// <summary>
        /// 数据更新日期
        /// </summary>
        public DateTime ModifyTime { get; set; }

        /// <summary>
        /// 终端交易时间
        /// </summary>
        public string TerminalTime { get; set; }

        /// <summary>
        /// 支付流水
        /// </summary>
        public string TerminalTrace { get; set; }

        /// <summary>
        /// 外部订单号
        /// </summary>
        public string OutTradeNo { get; set; }


    }
}
