using System;
using MiveDor.Cashier.Dtos.Enums;

namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 商品信息（商品、规格、门店价格、扩展信息、库存联查的一行，pos_product_info）
    /// </summary>
    public class ProductInfoDto
    {
        #region 主键

        /// <summary>
        /// Id（pos_product_info中为规格Id）
        /// </summary>
        public long Id { get; set; }

        public long TenantId { get; set; }

        public long StoreId { get; set; }

        /// <summary>
        /// 商品Id
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// 规格Id
        /// </summary>
        public long SpecId { get; set; }

        #endregion

        #region 商品基本信息

        /// <summary>
        /// 商品名称
        /// </summary>
        public string pName { get; set; }

        /// <summary>
        /// 商品类型 1:商品 2:原料 3:自编码
        /// </summary>
        public int pType { get; set; }

        /// <summary>
        /// 商品类型（pType 的枚举形式，不映射列）
        /// </summary>
        public ProductType ProductType => (ProductType)pType;

        /// <summary>
        /// 主/辅品类型 1主商品 2辅商品
        /// </summary>
        public string slaveProductType { get; set; }

        /// <summary>
        /// 商品状态
        /// </summary>
        public int pStatus { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string BarCode { get; set; }

        /// <summary>
        /// 子单位条码
        /// </summary>
        public string SubNo { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        public string MnemonicCode { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string SpecName { get; set; }

        /// <summary>
        /// 单位Id
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string puName { get; set; }

        public long BrandId { get; set; }

        public string BrandName { get; set; }

        public long SupplierId { get; set; }

        public string SupplierCode { get; set; }

        public string SupplierName { get; set; }

        public long CategoryId { get; set; }

        public string CategoryName { get; set; }

        public string CategoryNo { get; set; }

        /// <summary>
        /// 分类路径
        /// </summary>
        public string CategoryPath { get; set; }

        /// <summary>
        /// 称重方式
        /// </summary>
        public WeightWay WeightWay { get; set; }

        /// <summary>
        /// 经营方式
        /// </summary>
        public ManagerType ManagerType { get; set; }

        /// <summary>
        /// 是否管理库存
        /// </summary>
        public bool StockFlag { get; set; }

        /// <summary>
        /// 是否快速盘点
        /// </summary>
        public bool QuickInventoryFlag { get; set; }

        /// <summary>
        /// 是否积分
        /// </summary>
        public bool PointFlag { get; set; }

        /// <summary>
        /// 积分值
        /// </summary>
        public decimal PointValue { get; set; }

        /// <summary>
        /// 秤条码
        /// </summary>
        public string SteelyardCode { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string CoverImageAddress { get; set; }

        #endregion

        #region 扩展信息

        /// <summary>
        /// 是否时价商品
        /// </summary>
        public bool TimePriceFlag { get; set; }

        /// <summary>
        /// 产地
        /// </summary>
        public string ProductArea { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductionDate { get; set; }

        /// <summary>
        /// 是否有保质期
        /// </summary>
        public bool Expire { get; set; }

        /// <summary>
        /// 保质期天数
        /// </summary>
        public int ExpireDays { get; set; }

        /// <summary>
        /// 超卖标记 0不允许 1允许负库存销售 2允许负库存销售且警告
        /// </summary>
        public string overSellFlag { get; set; }

        /// <summary>
        /// 是否允许小数
        /// </summary>
        public int AllowDecimal { get; set; }

        /// <summary>
        /// 标签条码
        /// </summary>
        public string BarcodeLabel { get; set; }

        /// <summary>
        /// 包装类型
        /// </summary>
        public int packageType { get; set; }

        /// <summary>
        /// 规格类型（多规格）
        /// </summary>
        public int specType { get; set; }

        /// <summary>
        /// 采购规格
        /// </summary>
        public decimal PurchaseSpec { get; set; }

        #endregion

        #region 价格

        public decimal SalePrice { get; set; }

        public decimal VipPrice { get; set; }

        public decimal VipPrice2 { get; set; }

        public decimal VipPrice3 { get; set; }

        public decimal VipPrice4 { get; set; }

        public decimal VipPrice5 { get; set; }

        public decimal PurPrice { get; set; }

        public decimal PostPrice { get; set; }

        public decimal MinPrice { get; set; }

        public decimal MaxPrice { get; set; }

        #endregion

        #region 库存

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal invQuantity { get; set; }

        #endregion

        #region 组合（包装）关系

        /// <summary>
        /// 组合关系Id
        /// </summary>
        public long ppcId { get; set; }

        /// <summary>
        /// 子商品Id
        /// </summary>
        public long SlaveId { get; set; }

        /// <summary>
        /// 组合中子商品的数量
        /// </summary>
        public decimal SlaveNum { get; set; }

        /// <summary>
        /// 子商品规格Id
        /// </summary>
        public long SlaveSpecId { get; set; }

        /// <summary>
        /// 父商品Id
        /// </summary>
        public long MasterId { get; set; }

        /// <summary>
        /// 父商品规格Id
        /// </summary>
        public long MasterSpecId { get; set; }

        /// <summary>
        /// 父商品库存
        /// </summary>
        public decimal MasterInvQuantity { get; set; }

        /// <summary>
        /// 父商品超卖标记
        /// </summary>
        public string MasterOverSellFlag { get; set; }

        /// <summary>
        /// 父商品单位名称
        /// </summary>
        public string MasterPuName { get; set; }

        #endregion

        public string CreateUser { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime ModifyDate { get; set; }
    }
}
