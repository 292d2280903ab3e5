/*
 * Title entry for stock views; the PropertyChanged library's attribute adds change notification to
 * its auto-properties, so the setters need no hand-written code.
 */
using PropertyChanged;
using Product.Infrastructure.Enums;

namespace Product.Model
{
    [AddINotifyPropertyChangedInterface]
    public class StockTitleModel
    {
        /// <summary>
        /// 类型
        /// </summary>
        public StockTitleEmun StockTitle { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        public bool Check { get; set; }

        public bool WarningCount { get; set; }

        public bool IsRaduis { get; set; }
    }
}
