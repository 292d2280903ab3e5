using MiveDor.Cashier.Dtos.Enums;
using PropertyChanged;

namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 可勾选的商品（选择商品列表使用）
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class SelectProductModelDto
    {
        /// <summary>
        /// 商品Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 商品Id（组合关系中的子商品Id）
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// 规格Id
        /// </summary>
        public long SpecId { get; set; }

        public string BarCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string pName { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        public string mnemonicCode { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string puName { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public int pType { get; set; }

        /// <summary>
        /// 称重方式
        /// </summary>
        public WeightWay WeightWay { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal invQuantity { get; set; }

        public decimal SalePrice { get; set; }

        /// <summary>
        /// 平均进价
        /// </summary>
        public decimal AvgPurchasePrice { get; set; }

        /// <summary>
        /// 最近进价
        /// </summary>
        public decimal LastPurchasePrice { get; set; }

        /// <summary>
        /// 进货价
        /// </summary>
        public decimal PurPrice { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string CoverImageAddress { get; set; }

        /// <summary>
        /// 是否勾选
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
