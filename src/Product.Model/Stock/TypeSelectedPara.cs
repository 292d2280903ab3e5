using System.Collections.Generic;

namespace Product.Model.Stock
{
    /// <summary>
    /// Selection input with a title, a list of choices, reason text and a placeholder. Items is not
    /// initialized here.
    /// </summary>
    public class TypeSelectedPara
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 集合
        /// </summary>
        public List<ComboxItemModel> Items { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Reason { get; set; }

        // 占位符
        public string Placeholder { get; set; }
    }
}
