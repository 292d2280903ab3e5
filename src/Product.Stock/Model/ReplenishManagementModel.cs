using PropertyChanged;
using Product.Model;
using MiveDor.Cashier.Common;
using System.Collections.ObjectModel;

namespace Product.Stock.Model
{
    /// <summary>
    /// 补货实体
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ReplenishManagementModel
    {
        /// <summary>
        /// 补货集合
        /// </summary>
        public ObservableCollection<ReplenishInfo> RelenishList { get; set; } = new ObservableCollection<ReplenishInfo>();

        /// <summary>
        /// 集合count
        /// </summary>
        public int ListCount { get; set; }

        /// <summary>
        /// 显示提示
        /// </summary>
        public bool IsShowMessage { get; set; }
    }


    /// <summary>
    /// 根据销量补货的分类实体
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ReplenishInfo
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// 规格ID
        /// </summary>
        public long ProductSpecId { get; set; }

        /// <summary>
        /// 商品名
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 商品条码
        /// </summary>
        public string ProductBarCode { get; set; }

        /// <summary>
        /// 封面地址
        /// </summary>
        public string CoverImageAddress { get; set; }

        /// <summary>
        /// 封面位图
        /// </summary>
        public string GoodsBitmapImage { get; set; }

        /// <summary>
        /// 商品单位
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 当前库存
        /// </summary>
        public decimal? CurrentInventory { get; set; }

        /// <summary>
        /// 安全库存
        /// </summary>
        public decimal? CustomSafetyQuantity { get; set; }

        /// <summary>
        /// 建议补货
        /// </summary>
        public string SuggestionInventory { get; set; }

        /// <summary>
        /// 预计补货天数
        /// </summary>
        public string ExpectedDays { get; set; }

        /// <summary>
        /// 月销量
        /// </summary>
        public string MonthlySales { get; set; }
    }

  
}
