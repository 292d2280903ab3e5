using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.Enums;
using System;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// One payment line of an order. An order paid with cash and card has two rows sharing OrderId.
    /// A refund line points back to its payment through OriginalPayItemId.
    /// </summary>
    public class GenericOrderPay : TenantStoreEntityBase
    {
        /// <summary>
        /// Store fields are copied here as on the order, so each payment row can be uploaded on its
        /// own.
        /// </summary>
        public string StoreNo { get; set; }
        public string StoreName { get; set; }

        /// <summary>
        /// Shift of the payment, which is not necessarily the shift of its order, for example a
        /// refund taken in a later shift.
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
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 订单单号
        /// </summary>
        public string OrderNo { get; set; }


        /// <summary>
        /// 交易方向
        /// </summary>
        public SaleOrderType DirectionType { get; set; }
        /// <summary>
        /// 交易类型
        /// </summary>
        public TradeOrderType BusinessType { get; set; }


        /// <summary>
        /// 票面金额
        /// </summary>
        public decimal FaceAmount { get; set; }

        /// <summary>
        /// 实收金额,应收金额
        /// 若本笔支付方式发生了抹零，则实收不等于票面
        /// </summary>
        public decimal PaidAmount { get; set; }
        /// <summary>
        /// 找零
        /// </summary>
        public decimal ChangeAmount { get; set; }


        /// <summary>
        /// 支付方式ID
        /// </summary>
        public long PayMethodId { get; set; }
        /// <summary>
        /// 支付方式类型
        /// </summary>
        public MiveDorPaymentMethod PayMethodType { get; set; }
        /// <summary>
        /// 支付方式标识
        /// 平台标准
        /// </summary>
        public string PayMethodSign { get; set; }
        /// <summary>
        /// 支付方式名称
        /// 各租户自行命名
        /// </summary>
        public string PayMethodName { get; set; }


        /// <summary>
        /// 交易状态
        /// </summary>
        public TradeStatus PayStatus { get; set; }


        /// <summary>
        /// 付款成功
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// 付款时间
        /// </summary>
        public DateTime PayTime { get; set; }


        /// <summary>
        /// 找零前
        /// </summary>
        public decimal PreAmount { get; set; }

        /// <summary>
        /// 找零后
        /// </summary>
        public decimal PostAmount { get; set; }

        /// <summary>
        /// 专门用于存储HS的支付流水号
        /// </summary>
        public string OrderPayNo { get; set; }
        /// <summary>
        /// 专门用于存储第三方渠道的支付流水号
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
        /// 第三方支付渠道
        /// </summary>
        public string PayChannelSign { get; set; }
        /// <summary>
        /// 第三方支付渠道账号
        /// </summary>
        public string PayChannelAccount { get; set; }

        /// <summary>
        /// 原支付流水记录ID
        /// </summary>
        public long OriginalPayItemId { get; set; }

        /// <summary>
        /// 累计已退款金额
        /// </summary>
        public decimal RefundedAmount { get; set; }

        /// <summary>
        /// 可退款金额
        /// </summary>
        public decimal RefundableAmount { get; set; }

        /// <summary>
        /// Free-form note on the payment line.
        /// </summary>
        public string Remark { get; set; }




        /// <summary>
        /// Creator snapshot; payment lines have no modifier fields, since a line is created once
        /// and then refunded through new lines.
        /// </summary>
        public long CreateUserId { get; set; }
        public string CreateUserNo { get; set; }
        public string CreateUserName { get; set; }
        public DateTime CreateTime { get; set; }

    }
}
