/*
 * Holds view state for a product's stock and shelf-life warning panel, plus a plain record of
 * warning settings. The model class carries the product's identity, image, weighing mode and a
 * date picker's selection. The PropertyChanged weaver adds change notification to the model's
 * properties so bound views refresh. The second class has no such attribute and sets no defaults.
 */
using System;
using System.Collections.ObjectModel;
using Product.Model;
using Product.Model.Response;
using PropertyChanged;
using MiveDor.Cashier.Dtos.Enums;
namespace Product.Stock.Model
{
    /// <summary>
    /// The attribute makes the weaver raise PropertyChanged from each auto-property setter, so
    /// plain assignments update bindings.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class InvAuthorityInfoModel
    {
        public string TitleText { get; set; } = "预警";
        public bool IsShowStockWarn { get; set; }
        public InvAuthorityInfoResultModel InvAuthorityInfo { get; set; } = new InvAuthorityInfoResultModel();
        public string ProductionDate { get; set; }
        /// <summary>
        /// The stock-warning flag defaults to true and the sell-by-date flag defaults to false.
        /// </summary>
        public bool IsCheckStockWarnBtn { get; set; } = true;
        public bool IsCheckSellByDateWarnBtn { get; set; }
        public bool IsStockShelfLift { get; set; } = true;
        public bool IsExpireShelfLife { get; set; } = true;
        public bool IsCustomExpire { get; set; }
        public bool IsCloseExpire { get; set; }
        public bool IsVisTabBtn { get; set; }
        public long ProductId { get; set; }
        public long SpecId { get; set; }
        public string PName { get; set; }
        public string BarCode { get; set; }
        public bool BatchFlag { get; set; }
        public string CoverImageAddress { get; set; }
        /// <summary>
        /// Defaults to a pack URI for a bundled image, so the property has a value before any cover
        /// is known.
        /// </summary>
        public string GoodsBitmapImage { get; set; } = "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Default/pIcon.png";
        public int PType { get; set; }
        public WeightWay WeightWay { get; set; } = WeightWay.NoWeigh;
        public bool IsWeighWay { get; set; }
        public ObservableCollection<LabelInfo> SellByDateList { get; set; } = new ObservableCollection<LabelInfo>();
        public LabelInfo SelectSellByDate { get; set; }
        public bool IsShowDateTime { get; set; }
        /// <summary>
        /// These defaults are read from the local clock when the object is built. SelectDate holds
        /// the date as four-digit year, two-digit month and two-digit day. Year, Month and Day hold
        /// the same parts as numbers.
        /// </summary>
        public string SelectDate { get; set; } = DateTime.Now.ToString("yyyy-MM-dd");
        public int Year { get; set; } = DateTime.Now.Year;
        public int Month { get; set; } = DateTime.Now.Month;
        public int Day { get; set; } = DateTime.Now.Day;
    }

    /// <summary>
    /// A plain record of warning settings with no change notification. The custom safety quantity
    /// and the production date are kept as strings, while the other values are numeric.
    /// </summary>
    public class InvAuthorityInfo
    {
        public string CustomSafetyQuantity { get; set; }
        public int CustomShelfLife { get; set; }
        public int ExpireDays { get; set; }
        public int ExpireType { get; set; }
        public int InventoryWarning { get; set; }
        public long ProductSpecId { get; set; }
        public string ProductionDate { get; set; }
        public double SafetyQuantity { get; set; }
        public int ShelfLifeWarning { get; set; }
        public long StoreId { get; set; }
        public long TenantId { get; set; }
    }
}
