using System;
using MiveDor.Cashier.Model.Enums;
using System.Collections.ObjectModel;
using System.Windows;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// Holds an order that has been put aside before payment finished. PayTypeInfoStr keeps the
    /// payment split as JSON text, and PayTypeInfoList holds the same data as a bindable
    /// collection. Nothing in this class keeps the two in step, so whoever saves or restores the
    /// order must convert one into the other. GoodsInfoList and CurrentEntireOrder are collection
    /// and object references and stay null until they are assigned.
    /// </summary>
    public class PendingOrder : TenantStoreEntityBase
    {
        /// <summary>
        /// 订单Id
        /// </summary>
        public long OrderId { get; set; }
       
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 班次
        /// </summary>
        public long ShiftId { get; set; }

        /// <summary>
        /// 类业务型
        /// </summary>
        public TradeOrderType BusinessType { get; set; }

        /// <summary>
        /// 付款方式Info-json数据Info
        /// </summary>
        public string PayTypeInfoStr { get; set; }

        /// <summary>
        /// 订单原本金额
        /// </summary>
        public decimal OrderAmount { get; set; }

        /// <summary>
        /// 前台设备创建时间【YYYY-MM-DD hh:mm:ss】
        /// </summary>
        public string OrderCreateTime { get; set; }

        /// <summary>
        /// 支付码
        /// </summary>
        public string PayCode { get; set; }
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

        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal ReceivableAmount { get; set; }

        /// <summary>
        /// 付款方式List
        /// </summary>
        public ObservableCollection<PayTypeInfo> PayTypeInfoList { get; set; }
        /// <summary>
        /// 商品列表
        /// </summary>
        public ObservableCollection<GoodsInfo> GoodsInfoList { get; set; }
        /// <summary>
        /// 总订单Model
        /// </summary>
        public EntireOrder CurrentEntireOrder { get; set; }
    }

    /// <summary>
    /// One line of a pending order's payment split: the payment type and the amount paid that way.
    /// </summary>
    public class PayTypeInfo
    {
        public MiveDorPaymentMethod PaymentType { get; set; }

        public decimal Amount { get; set; }
    }

    /// <summary>
    /// A display row for a pending order's goods. TemplateMargin is a WPF Thickness, which ties
    /// this model to the WPF assembly for layout only.
    /// </summary>
    public class GoodsInfo
    {
        public string GoodsName { get; set; }
        public int GoodsQuantity { get; set; }
        public string UnitName { get; set; }
        public Thickness TemplateMargin { get; set; }
    }
}
