using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Serialization.Converter;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 要货(入库/配送)单据主表
    /// </summary>
    public class DispatchInOrder
    {
        /// <summary>
        /// ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 商户Id
        /// </summary> 
        public string tenantId { get; set; }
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
        /// 要货单号
        /// </summary> 
        public string orderNo { get; set; }
        /// <summary>
        /// 要货单ID
        /// </summary> 
        public string preOrderId { get; set; }
        /// <summary>
        /// 要货单号
        /// </summary> 
        public string preOrderNo { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary> 
        public string storeId { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary> 
        public string storeNo { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary> 
        public string storeName { get; set; }
        /// <summary>
        /// 库房ID
        /// </summary> 
        public string warehouseId { get; set; }
        /// <summary>
        /// 库房编码
        /// </summary> 
        public string warehouseNo { get; set; }
        /// <summary>
        /// 库房名称
        /// </summary> 
        public string warehouseName { get; set; }
        /// <summary>
        /// 发货门店ID
        /// </summary> 
        public string deliveryStoreId { get; set; }
        /// <summary>
        /// 发货门店编码
        /// </summary> 
        public string deliveryStoreNo { get; set; }
        /// <summary>
        /// 发货门店名称
        /// </summary> 
        public string deliveryStoreName { get; set; }
        /// <summary>
        /// 发货库房ID
        /// </summary> 
        public string deliveryWarehouseId { get; set; }
        /// <summary>
        /// 发货库房编码
        /// </summary> 
        public string deliveryWarehouseNo { get; set; }
        /// <summary>
        /// 发货库房名称
        /// </summary> 
        public string deliveryWarehouseName { get; set; }
        /// <summary>
        /// 总金额
        /// </summary> 
        [JsonConverter(typeof(AmountConverter))]
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 状态
        /// </summary> 
        public int doStatus { get; set; }
        /// <summary>
        /// 要货单状态
        /// </summary> 
        public int refStatus { get; set; }
        /// <summary>
        /// 付款状态
        /// </summary> 
        public int payStatus { get; set; }
        /// <summary>
        /// 需付金额
        /// </summary> 
        public decimal paidAmount { get; set; }
        /// <summary>
        /// 实付金额
        /// </summary> 
        public decimal actualAmount { get; set; }
        /// <summary>
        /// 已退款金额
        /// </summary> 
        public decimal payedAmount { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary> 
        public decimal giftAmount { get; set; }
        /// <summary>
        /// 订单所属门店地址
        /// </summary> 
        public string address { get; set; }
        /// <summary>
        /// 打印次数
        /// </summary> 
        public int printNum { get; set; } 
    }
}
