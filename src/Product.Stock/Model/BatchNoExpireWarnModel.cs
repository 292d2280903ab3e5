/*
 * Holds the form state for setting shelf-life and expiry warnings on one batch. The Fody
 * PropertyChanged attribute weaves change notification into every public auto-property, so each
 * set updates bindings. Day counts and dates are kept as strings.
 */
using System.Collections.ObjectModel;
using Product.Model;
using PropertyChanged;

namespace Product.Stock.Model
{
    /// <summary>
    /// 批次效期预警设置实体
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class BatchNoExpireWarnModel
    {
        /// <summary>
        /// 当前设置的批次
        /// </summary>
        public ExpireInfo ExpireInfo { get; set; } = new ExpireInfo();

        /// <summary>
        /// A long that stays 0 until it is assigned.
        /// </summary>
        public long ProductSpecId { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public string ExpireDays { get; set; }

        /// <summary>
        /// 保质期单位
        /// </summary>
        public string ExpireType { get; set; }

        public string CustomShelfLife { get; set; }

        /// <summary>
        /// 预警方式
        /// </summary>
        public string ShelfLifeWarning { get; set; }

        /// <summary>
        /// These three flags are independent properties, and nothing here makes setting one clear
        /// the others.
        /// </summary>
        public bool IsCloseExpire { get; set; }
        public bool IsExpireShelfLife { get; set; }
        public bool IsCustomExpire { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string ProductionDate { get; set; }

        /// <summary>
        /// Starts as an empty collection, so bindings see no null unless it is replaced.
        /// SelectSellByDate is not tied to membership in it here.
        /// </summary>
        public ObservableCollection<LabelInfo> SellByDateList { get; set; } = new ObservableCollection<LabelInfo>();
        public LabelInfo SelectSellByDate { get; set; }
    }
}
