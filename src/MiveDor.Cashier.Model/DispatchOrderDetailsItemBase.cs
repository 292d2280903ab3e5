using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Serialization.Converter;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 要货出库单和入库单、配送单的商品部分基类
    /// </summary>
    public class DispatchOrderDetailsItemBase
    {
        /// <summary>
        /// 要货金额
        /// </summary>
        [JsonConverter(typeof(AmountConverter))]
        public decimal amount { get; set; }
        /// <summary>
        /// 申报金额
        /// </summary>
        [JsonConverter(typeof(AmountConverter))]
        public decimal askAmount { get; set; }
        /// <summary>
        /// 申报价格
        /// </summary>
        [JsonConverter(typeof(PriceConverter))]
        public decimal askPrice { get; set; }
        /// <summary>
        /// 申报数量
        /// </summary>
        [JsonConverter(typeof(QuantityConverter))]
        public decimal askQty { get; set; }
        /// <summary>
        /// 申报数量
        /// </summary>
        [JsonConverter(typeof(QuantityConverter))] 
        public decimal askQuantity { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string barCode { get; set; }
        /// <summary>
        /// 分类路径
        /// </summary>
        public string categoryPath { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }
        /// <summary>
        /// 出库数量；配送数量，入库数量
        /// </summary>
        [JsonConverter(typeof(QuantityConverter))]
        public decimal dispatchQuantity { get; set; }
        /// <summary>
        /// 保质期时间
        /// </summary>
        public string expiryTime { get; set; }
        /// <summary>
        /// Id
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 主Id
        /// </summary>
        public long masterId { get; set; }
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
        /// 出库数量
        /// </summary>
        [JsonConverter(typeof(QuantityConverter))]
        public decimal outQty { get; set; }
        /// <summary>
        /// 出库数量
        /// </summary>
        [JsonConverter(typeof(QuantityConverter))]
        public decimal outQuantity { get; set; } = 0.000M;
        /// <summary>
        /// 要货价格
        /// </summary>
        [JsonConverter(typeof(PriceConverter))]
        public decimal price { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public long productId { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public string productionDate { get; set; }
        /// <summary>
        /// 要货规格
        /// </summary>
        public decimal purchaseSpec { get; set; }
        /// <summary>
        /// 要货数量
        /// </summary>
        [JsonConverter(typeof(QuantityConverter))]
        public decimal qty { get; set; }
        /// <summary>
        /// 要货数量
        /// </summary>
        [JsonConverter(typeof(QuantityConverter))]
        public decimal quantity { get; set; }
        /// <summary>
        /// 配送明细ID;出库单明细ID;关联出库单/配送单单生成入库单
        /// </summary>
        public long refDetailId { get; set; }
        /// <summary>
        /// 订单状态:0.未完成,1.已完成
        /// </summary>
        public string refStatus { get; set; }
        /// <summary>
        /// 根分类ID
        /// </summary>
        public long rootCategoryId { get; set; }
        /// <summary>
        /// 零售价
        /// </summary>
        [JsonConverter(typeof(PriceConverter))]
        public decimal salePrice { get; set; }
        /// <summary>
        ///  零售金额
        /// </summary>
        [JsonConverter(typeof(AmountConverter))]
        public decimal salePriceAmount { get; set; }
        /// <summary>
        /// 商品规格
        /// </summary>
        public long specId { get; set; }
        /// <summary>
        /// 商品规格名称
        /// </summary>
        public string specName { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        public string subNo { get; set; }
        /// <summary>
        /// 商户Id
        /// </summary>
        public long tenantId { get; set; }
        /// <summary>
        /// 计量单位ID
        /// </summary>
        public long unitId { get; set; }
        /// <summary>
        /// 计量单位名称
        /// </summary>
        public string unitName { get; set; }
        /// <summary>
        /// 有效期天数
        /// </summary>
        public int validDays { get; set; }
    }
}
