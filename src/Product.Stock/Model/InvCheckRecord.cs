/*
 * Holds one inventory-check record for display: its number, type, reason, operator, time, totals
 * and counted items. The PropertyChanged attribute weaves change notification into the property
 * setters, so bound views refresh when values change.
 */
using PropertyChanged;
using System.Collections.Generic;

namespace Product.Stock.Model
{
    [AddINotifyPropertyChangedInterface]
    public class InvCheckRecord 
    {
        public long? Id { get; set; }
        public string OperateTime { get; set; }
        public string CreateUser { get; set; }
        public string CheckNo { get; set; }
        public string CheckTypeConvert { get; set; }
        public string Reason { get; set; }
        public string Total { get; set; }
        public string TotalPrice { get; set; }
        public bool IsShowTotalNum { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add items or enumerate without a null check.
        /// </summary>
        public List<InvCheckItem> InvCheckItemList { get; set; } = new List<InvCheckItem>();  
        public string ProductCategoryNum { get; set; }
        
        /// <summary>
        /// 已盘库存
        /// </summary>
        public string SumTotal { get; set; }
        
        /// <summary>
        /// 是否盘点
        /// </summary>
        public bool IsCheck { get; set; }
    }
}
