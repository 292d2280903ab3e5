using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Serialization.Converter;
using System;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 入库/配送/出库单据基类
    /// </summary>
    public class DispatchOrderDetailBase
    {
        /// <summary>
        /// 实值金额
        /// </summary>
        public decimal actualAmount { get; set; }
        /// <summary>
        /// 实际数量
        /// </summary>
        [JsonConverter(typeof(QuantityConverter))] 
        public decimal quantity { get; set; }
        /// <summary>
        /// 省市区
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 结算日期
        /// </summary>
        public string balanceDate { get; set; }
        /// <summary>
        /// 入库日期
        /// </summary>
        public string confirmDate { get; set; }
        /// <summary>
        /// 入库人
        /// </summary>
        public string confirmUser { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }
        /// <summary>
        /// 提货时间
        /// </summary>
        public string deliveryDate { get; set; }
        /// <summary>
        /// 提货门店ID
        /// </summary>
        public long deliveryStoreId { get; set; }
        /// <summary>
        /// 提货门店名称
        /// </summary>
        public string deliveryStoreName { get; set; }
        /// <summary>
        /// 提货门店编码
        /// </summary>
        public string deliveryStoreNo { get; set; }
        /// <summary>
        /// 提货库房ID
        /// </summary>
        public long deliveryWarehouseId { get; set; }
        /// <summary>
        /// 提货库房名称
        /// </summary>
        public string deliveryWarehouseName { get; set; }
        /// <summary>
        /// 提货库房编码
        /// </summary>
        public string deliveryWarehouseNo { get; set; }
        /// <summary>
        /// 单据状态 未使用
        /// </summary> 
        public string doStatus { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal giftAmount { get; set; }
        /// <summary>
        /// Id
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 送货人
        /// </summary>
        public string linkMan { get; set; }
        /// <summary>
        /// 送货人电话
        /// </summary>
        public string linkPhone { get; set; }
        /// <summary>
        /// 物流名称
        /// </summary>
        public string logisticsName { get; set; }
        /// <summary>
        /// 物流单号
        /// </summary>
        public string logisticsNo { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyDate { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 已付金额
        /// </summary>
        public decimal paidAmount { get; set; }
        /// <summary>
        /// 付款时间
        /// </summary>
        public string payDate { get; set; }
        /// <summary>
        /// 付款状态
        /// </summary>
        public string payStatus { get; set; }
        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal payedAmount { get; set; }
        /// <summary>
        /// 要货ID
        /// </summary>
        public long preOrderId { get; set; }
        /// <summary>
        /// 要货单号
        /// </summary>
        public string preOrderNo { get; set; }
        /// <summary>
        /// 打印次数
        /// </summary>
        public int printNum { get; set; }
        /// <summary>
        /// 要货单状态
        /// </summary>
        public string refStatus { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public long storeId { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string storeName { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>
        public string storeNo { get; set; }
        /// <summary>
        /// 商户ID
        /// </summary> 
        public long tenantId { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        [JsonConverter(typeof(AmountConverter))]
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 库房ID
        /// </summary>
        public long warehouseId { get; set; }
        /// <summary>
        /// 库房名称
        /// </summary>
        public string warehouseName { get; set; }
        /// <summary>
        /// 库房编码
        /// </summary>
        public string warehouseNo { get; set; }
        /// <summary>
        /// 要货单验收状态 未使用
        /// </summary>
        [Obsolete("未使用")]
        public int receiptStatus { get; set; }
    }
}
