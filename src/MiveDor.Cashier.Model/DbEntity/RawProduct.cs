using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model.Sync;
using System;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// DataScope.All is set here, which is unlike the other downloaded entities shown.
    /// </summary>
    [DownloadDataMeta(DataCode = "Product", DataName = "商品", ApiPath = "product/incremental/download/list", DataScope = EnumDataScope.All)]
    public class RawProduct : DownloadItem
    {
        /// <summary>
        /// The tenant is a long here but a string on some sibling entities, so comparisons across
        /// them need a conversion.
        /// </summary>
        public long tenantId { get; set; }

        /// <summary>
        /// 门店编号
        /// </summary>
        public long storeId { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public long productId { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string specName { get; set; }

        /// <summary>
        /// 商品条码
        /// </summary>
        public string barCode { get; set; }

        /// <summary>
        /// 商品品牌
        /// </summary>
        public long brandId { get; set; }

        /// <summary>
        /// 商品分类
        /// </summary>
        public long categoryId { get; set; }

        /// <summary>
        /// 商品分类全路径码
        /// </summary>
        public string categoryPath { get; set; }

        /// <summary>
        /// 是否有效期
        /// </summary>
        public bool expire { get; set; }

        /// <summary>
        /// 有效期天数
        /// </summary>
        public int expireDays { get; set; }

        /// <summary>
        /// 商品管理方式
        /// </summary>
        public ManagerType managerType { get; set; }

        /// <summary>
        /// 限价最高价
        /// </summary>
        public decimal maxPrice { get; set; }

        /// <summary>
        /// 限价最低价
        /// </summary>
        public decimal minPrice { get; set; }

        /// <summary>
        /// 商品拼音码
        /// </summary>
        public string mnemonicCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string pname { get; set; }

        /// <summary>
        /// 是否开启积分
        /// </summary>
        public bool pointFlag { get; set; }

        /// <summary>
        /// 积分数量（销售一个获得的积分数量）
        /// </summary>
        public decimal pointValue { get; set; }

        /// <summary>
        /// 邮寄售价（未开放）
        /// </summary>
        public decimal postPrice { get; set; }

        /// <summary>
        /// 产地
        /// </summary>
        public string productArea { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string productionDate { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public ProductType ptype { get; set; }

        /// <summary>
        /// 采购价格
        /// </summary>
        public decimal purPrice { get; set; }

        /// <summary>
        /// 采购规格
        /// </summary>
        public decimal purchaseSpec { get; set; }

        /// <summary>
        /// 零售价格
        /// </summary>
        public decimal salePrice { get; set; }

        /// <summary>
        /// 商品状态
        /// </summary>
        public ProductStatus spStatus { get; set; }

        /// <summary>
        /// 条码秤编码
        /// </summary>
        public string steelyardCode { get; set; }

        /// <summary>
        /// 储存地址
        /// </summary>
        public string storageAddress { get; set; }

        /// <summary>
        /// 商品自编码
        /// </summary>
        public string subNo { get; set; }

        /// <summary>
        /// 商品供应商
        /// </summary>
        public long supplierId { get; set; }

        /// <summary>
        /// 商品单位
        /// </summary>
        public long unitId { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public decimal vipPrice { get; set; }

        /// <summary>
        /// 计价方式
        /// </summary>
        public WeightWay weightWay { get; set; }

        /// <summary>
        /// 快速盘点
        /// </summary>
        public bool quickInventoryFlag { get; set; }

        /// <summary>
        /// 易变价
        /// </summary>
        public bool priceVolatile { get; set; }

        /// <summary>
        /// 库存管理
        /// </summary>
        public bool stockFlag { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// 会员价2
        /// </summary>
        public decimal vipPrice2 { get; set; }

        /// <summary>
        /// 会员价3
        /// </summary>
        public decimal vipPrice3 { get; set; }

        /// <summary>
        /// 会员价4
        /// </summary>
        public decimal vipPrice4 { get; set; }

        /// <summary>
        /// 会员价5
        /// </summary>
        public decimal vipPrice5 { get; set; }

        /// <summary>
        /// 允许小数点保留位数，0表示不支持
        /// </summary>
        public int allowDecimal { get; set; }

        /// <summary>
        /// 厨房打印
        /// </summary>
        public bool kitchenPrinting { get; set; }

        /// <summary>
        /// 标签编码
        /// </summary>
        public string labelNo { get; set; }
    }
}
