/*
 * Two notifying models for the expiry management screen. ExpireManagementModel carries the status
 * dropdown options, the list of batch rows and a message flag. Each ExpireInfo row holds one
 * batch's display data. Fody weaves change notification into both, and most values, including days
 * and dates, are kept as strings.
 */
using System.Collections.ObjectModel;
using Product.Detail.Model;
using PropertyChanged;

namespace Product.Stock.Model
{
    /// <summary>
    /// 效期管理实体
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ExpireManagementModel
    {
        /// <summary>
        /// 效期状态下拉
        /// </summary>
        public ObservableCollection<ComboBoxInfo> ExpireStatus { get; set; } = new ObservableCollection<ComboBoxInfo>();

        /// <summary>
        /// 批次效期集合
        /// </summary>
        public ObservableCollection<ExpireInfo> ExpirList { get; set; } = new ObservableCollection<ExpireInfo>();

        /// <summary>
        /// 显示提示
        /// </summary>
        public bool IsShowMessage { get; set; }
    }

    /// <summary>
    /// 批次效期信息
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ExpireInfo
    {
        /// <summary>
        /// Identifier typed as long, unlike the string-typed fields around it.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo { get; set; }

        /// <summary>
        /// 列表显示的批次号(中间隐藏)
        /// </summary>
        public string BatchNoListShowText { get; set; }

        public string CoverImageAddress { get; set; }

        /// <summary>
        /// Sits beside CoverImageAddress but is not derived from it here, unlike
        /// InvReceiptDetailInfo, whose setter builds its image value. Whoever fills a row must set
        /// both.
        /// </summary>
        public string GoodsBitmapImage { get; set; }

        /// <summary>
        /// 效期状态
        /// </summary>
        public string DataStatus { get; set; }

        /// <summary>
        /// Display text paired with the DataStatus code. Nothing in this class keeps the two in
        /// step.
        /// </summary>
        public string DataStatusText { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public string ExpireDays { get; set; }

        /// <summary>
        /// 剩余天数
        /// </summary>
        public string ProductExpireDays { get; set; }

        public string ProductBarCode { get; set; }

        public string ProductName { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string ProductProductionTime { get; set; }

        public string Ptype { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal ResidualNum { get; set; }

        public string UnitName { get; set; }

        /// <summary>
        /// Kept as free text. No parsing or checking happens here.
        /// </summary>
        public string WeightWay { get; set; }
    }
}
