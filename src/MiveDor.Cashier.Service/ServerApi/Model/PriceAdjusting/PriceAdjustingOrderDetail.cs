using System.Collections.Generic;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Service.ServerApi.Model.PriceAdjusting
{
    /// <summary>
    /// Header of a price adjustment order. The bool price fields here pair with the decimal prices
    /// of the same name on each DetailListItem.
    /// </summary>
    public class PriceAdjustingOrderDetail
    {
        /// <summary>
        /// A bool here, but on DetailListItem the field of the same name holds a decimal price.
        /// </summary>
        public bool batchPrice { get; set; }

        /// <summary>
        /// 确认日期
        /// </summary>
        public string confirmDate { get; set; }

        /// <summary>
        /// 确认状态（0已编辑，1已确认，2已作废）
        /// </summary>
        public string confirmStatus { get; set; }

        /// <summary>
        /// 确认人
        /// </summary>
        public string confirmUser { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// 明细列表
        /// </summary>
        [JsonProperty(PropertyName = "itempriceadjustingDetailPOList")]
        public List<DetailListItem> detailList { get; set; }

        /// <summary>
        /// 生效日期
        /// </summary>
        public string effectiveDate { get; set; }

        /// <summary>
        /// 头门店
        /// </summary>
        public string entityStore { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 商城售价
        /// </summary>
        public bool mallSalePrice { get; set; }

        /// <summary>
        /// 商城VIP价
        /// </summary>
        public bool mallVipPrice { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }

        /// <summary>
        /// 微店
        /// </summary>
        public string microStore { get; set; }

        /// <summary>
        /// 微店是否全部
        /// </summary>
        public string microStoreALL { get; set; }

        /// <summary>
        /// 微店广播
        /// </summary>
        [JsonProperty(PropertyName = "itempriceadjustingMicroStorePOList")]
        public List<MicroStoreListItem> microStoreList { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public string modifyDate { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 调价单类型（普通调价单normal、连锁调价单chain）
        /// </summary>
        public string orderType { get; set; }

        /// <summary>
        /// 其他价格
        /// </summary>
        public bool otherPrice { get; set; }

        /// <summary>
        /// 批发价
        /// </summary>
        public bool postPrice { get; set; }

        /// <summary>
        /// Count of labels to print, with no range check here.
        /// </summary>
        public int printNum { get; set; }

        /// <summary>
        /// 采购价
        /// </summary>
        public bool purPrice { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public bool salePrice { get; set; }

        /// <summary>
        /// 是否全部门店，Y是N否
        /// </summary>
        public string storeALL { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public long storeId { get; set; }

        /// <summary>
        /// 门店广播
        /// </summary>
        [JsonProperty(PropertyName = "itempriceadjustingStorePOList")]
        public List<StoreListItem> storeList { get; set; }

        /// <summary>
        /// 门店名
        /// </summary>
        public string storeName { get; set; }

        /// <summary>
        /// 门店号
        /// </summary>
        public string storeNo { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public long tenantId { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public bool vipPrice { get; set; }
    }

    /// <summary>
    /// One product line of an adjustment. Each new price sits beside an old* field with the earlier
    /// value, so a change is the pair, for example salePrice 12.50 against oldSalePrice 11.00.
    /// </summary>
    public class DetailListItem
    {
        /// <summary>
        /// 条码
        /// </summary>
        public string barCode { get; set; }

        /// <summary>
        /// 价格1
        /// </summary>
        public decimal batchPrice { get; set; }

        /// <summary>
        /// 商品分类ID
        /// </summary>
        public long categoryId { get; set; }

        /// <summary>
        /// 商品分类路径
        /// </summary>
        public string categoryPath { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 毛利率
        /// </summary>
        public int increase { get; set; }

        /// <summary>
        ///  最后一次采购价
        /// </summary>
        public decimal lastPurchasePrice { get; set; }

        /// <summary>
        ///比例
        /// </summary>
        public int lyRate { get; set; }

        /// <summary>
        /// New mall sale price, paired with oldMallSalePrice.
        /// </summary>
        public decimal mallSalePrice { get; set; }

        /// <summary>
        /// 商城VIP价
        /// </summary>
        public decimal mallVipPrice { get; set; }

        /// <summary>
        ///master表ID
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
        /// 修改日期
        /// </summary>
        public string modifyDate { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }

        /// <summary>
        /// 原批发价
        /// </summary>
        public decimal oldBatchPrice { get; set; }

        /// <summary>
        /// 原比例
        /// </summary>
        public int oldLyRate { get; set; }

        /// <summary>
        /// 原商城售价
        /// </summary>
        public decimal oldMallSalePrice { get; set; }

        /// <summary>
        /// 原商城VIP价
        /// </summary>
        public decimal oldMallVipPrice { get; set; }

        /// <summary>
        /// 原其他价
        /// </summary>
        public decimal oldOtherPrice { get; set; }

        /// <summary>
        /// 原配送价
        /// </summary>
        public decimal oldPostPrice { get; set; }

        /// <summary>
        /// 原采购价
        /// </summary>
        public decimal oldPurPrice { get; set; }

        /// <summary>
        /// 原零售价
        /// </summary>
        public decimal oldSalePrice { get; set; }

        /// <summary>
        /// 原VIP价
        /// </summary>
        public decimal oldVipPrice { get; set; }

        /// <summary>
        /// 其他价
        /// </summary>
        public decimal otherPrice { get; set; }

        /// <summary>
        /// 配送价
        /// </summary>
        public decimal postPrice { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public long productId { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { get; set; }

        /// <summary>
        /// 采购价
        /// </summary>
        public decimal purPrice { get; set; }

        /// <summary>
        /// 商品根分类ID
        /// </summary>
        public long rootCategoryId { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal salePrice { get; set; }

        /// <summary>
        /// 规格ID
        /// </summary>
        public long specId { get; set; }

        /// <summary>
        /// 规格名
        /// </summary>
        public string specName { get; set; }

        /// <summary>
        /// storeCode, storeName and storeNo describe the store named by storeId.
        /// </summary>
        public string storeCode { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public long storeId { get; set; }

        public string storeName { get; set; }
        public string storeNo { get; set; }

        /// <summary>
        /// 门店范围ID集合，逗号分割
        /// </summary>
        public string storeScope { get; set; }

        /// <summary>
        /// Passed through as received. Nothing in this class reads it.
        /// </summary>
        public string subNo { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public long tenantId { get; set; }

        /// <summary>
        /// 单位ID
        /// </summary>
        public long unitId { get; set; }

        /// <summary>
        /// 单位名
        /// </summary>
        public string unitName { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public decimal vipPrice { get; set; }
    }

    /// <summary>
    /// Micro store broadcast row of an adjustment order, linked to the header by masterId.
    /// </summary>
    public class MicroStoreListItem
    {
        /// <summary>
        /// 创建日期
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// master-ID
        /// </summary>
        public long masterId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public string modifyDate { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }

        /// <summary>
        /// 店铺ID
        /// </summary>
        public long storeId { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public string storeIs { get; set; }

        /// <summary>
        /// 店铺名称
        /// </summary>
        public string storeName { get; set; }

        /// <summary>
        /// 店铺编码
        /// </summary>
        public string storeNo { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public long tenantId { get; set; }
    }

    /// <summary>
    /// Store broadcast row of an adjustment order, linked to the header by masterId. It has the
    /// same shape as MicroStoreListItem.
    /// </summary>
    public class StoreListItem
    {
        /// <summary>
        /// 创建日期
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// master表ID
        /// </summary>
        public long masterId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public string modifyDate { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public long storeId { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public string storeIs { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string storeName { get; set; }

        /// <summary>
        /// 门店编码
        /// </summary>
        public string storeNo { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public long tenantId { get; set; }
    }
}
