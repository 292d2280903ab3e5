using System;
using MiveDor.Cashier.Dtos.Enums;

namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 商品及其库存（商品、规格、门店价格、扩展信息、库存联查的一行）
    /// </summary>
    public class ProductStockExtendDto
    {
        /// <summary>
        /// 商品Id
        /// </summary>
        public long Id { get; set; }

        public long ProductId { get; set; }

        public long SpecId { get; set; }

        public long TenantId { get; set; }

        public long StoreId { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public int pType { get; set; }

        /// <summary>
        /// 商品状态
        /// </summary>
        public int pStatus { get; set; }

        public string BarCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string pName { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        public string mnemonicCode { get; set; }

        public string SpecName { get; set; }

        public long UnitId { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string puName { get; set; }

        /// <summary>
        /// 主/辅品类型
        /// </summary>
        public string SlaveProductType { get; set; }

        public long SupplierId { get; set; }

        public long CategoryId { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string pcName { get; set; }

        /// <summary>
        /// 分类编号
        /// </summary>
        public string pcNo { get; set; }

        /// <summary>
        /// 分类层级
        /// </summary>
        public int pcLevel { get; set; }

        /// <summary>
        /// 上级分类Id
        /// </summary>
        public long parentId { get; set; }

        public string CategoryPath { get; set; }

        /// <summary>
        /// 称重方式
        /// </summary>
        public WeightWay WeightWay { get; set; }

        /// <summary>
        /// 是否时价商品
        /// </summary>
        public string TimePriceFlag { get; set; }

        public decimal PointValue { get; set; }

        /// <summary>
        /// 秤条码
        /// </summary>
        public string SteelyardCode { get; set; }

        /// <summary>
        /// 产地
        /// </summary>
        public string ProductArea { get; set; }

        /// <summary>
        /// 是否批次管理
        /// </summary>
        public bool BatchFlag { get; set; }

        public DateTime? ProductionDate { get; set; }

        /// <summary>
        /// 是否有保质期
        /// </summary>
        public int Expire { get; set; }

        /// <summary>
        /// 保质期天数
        /// </summary>
        public int ExpireDays { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string CoverImageAddress { get; set; }

        public decimal SalePrice { get; set; }

        public decimal VipPrice { get; set; }

        public decimal PurPrice { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal invQuantity { get; set; }

        /// <summary>
        /// 平均进价
        /// </summary>
        public decimal AvgPurchasePrice { get; set; }

        /// <summary>
        /// 最近进价
        /// </summary>
        public decimal LastPurchasePrice { get; set; }
    }
}
