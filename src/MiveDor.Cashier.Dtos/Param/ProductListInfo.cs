using System.Collections.Generic;

namespace MiveDor.Cashier.Dtos.Param
{
    /// <summary>
    /// 商品管理列表的一行
    /// </summary>
    public class ProductListInfo
    {
        public long ProductId { get; set; }

        public long SpecId { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string PName { get; set; }

        public string BarCode { get; set; }

        /// <summary>
        /// 多条码
        /// </summary>
        public List<string> CodeString { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        public string MnemonicCode { get; set; }

        /// <summary>
        /// 秤条码
        /// </summary>
        public string SteelyardCode { get; set; }

        public string CategoryPath { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string CoverImageAddress { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string PuName { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public int PType { get; set; }

        /// <summary>
        /// 称重方式
        /// </summary>
        public int WeightWay { get; set; }

        /// <summary>
        /// 商品状态
        /// </summary>
        public int PStatus { get; set; }

        /// <summary>
        /// 是否时价商品
        /// </summary>
        public int TimePriceFlag { get; set; }

        /// <summary>
        /// 主/辅品类型
        /// </summary>
        public int SlaveProductType { get; set; }

        /// <summary>
        /// 包装类型
        /// </summary>
        public int PackageType { get; set; }

        /// <summary>
        /// 规格类型
        /// </summary>
        public int SpecType { get; set; }

        /// <summary>
        /// AI学习次数
        /// </summary>
        public int Learn { get; set; }

        public decimal PurPrice { get; set; }

        public decimal SalePrice { get; set; }

        public decimal VipPrice { get; set; }

        /// <summary>
        /// 毛利率
        /// </summary>
        public decimal ProfitRate { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal InvQuantity { get; set; }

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
