namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 要货商品单据商品明细（已作废，请使用DispatchInOrderDetail、DispatchOutOrderDetail、Product替代）
    /// </summary>
    public class AskGoodsOrderDetailsItem
    { 
        /// <summary>
        /// 金额
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string barCode { get; set; }
        /// <summary>
        /// 分类ID
        /// </summary>
        public long categoryId { get; set; }
        /// <summary>
        /// 分类名称
        /// </summary>
        public string categoryName { get; set; }
        /// <summary>
        /// 分类路径
        /// </summary>
        public string categoryPath { get; set; }
        /// <summary>
        /// 成本价
        /// </summary>
        public decimal costPrice { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }
        /// <summary>
        /// 发货门店
        /// </summary>
        public string deliveryStoreName { get; set; }
        /// <summary>
        /// 差异金额;计算公式：差异数量*成本价
        /// </summary>
        public decimal diffAmount { get; set; }
        /// <summary>
        /// 差异数量;计算公式：要货数量-出库数量
        /// </summary>
        public decimal diffQuantity { get; set; }
        /// <summary>
        /// 发货金额
        /// </summary>
        public decimal dispatchAmount { get; set; }
        /// <summary>
        /// 发货数量
        /// </summary>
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
        /// 主表Id
        /// </summary>
        public long masterId { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
        /// <summary>
        /// 助记符
        /// </summary>
        public string mnemonicCode { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyDate { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }
        /// <summary>
        /// 要货价格
        /// </summary>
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
        public decimal qty { get; set; }
        /// <summary>
        /// 要货数量;[取消：改用qty属性值]
        /// </summary>
        public decimal quantity { get; set; }
        /// <summary>
        /// 出库单据明细ID;配送单明细ID
        /// </summary>
        public string refStatus { get; set; }
        /// <summary>
        /// 根分类ID
        /// </summary>
        public long rootCategoryId { get; set; }
        /// <summary>
        /// 零售价
        /// </summary>
        public decimal salePrice { get; set; }
        /// <summary>
        /// 销售总金额
        /// </summary>
        public decimal saleAmount { get; set; }
        /// <summary>
        /// 商品规格；no longer used
        /// </summary>
        public long specId { get; set; }
        /// <summary>
        /// 商品规格名称；no longer used
        /// </summary>
        public string specName { get; set; }
        /// <summary>
        /// 店铺名称
        /// </summary>
        public string storeName { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        public string subNo { get; set; }
        /// <summary>
        /// 商户ID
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
