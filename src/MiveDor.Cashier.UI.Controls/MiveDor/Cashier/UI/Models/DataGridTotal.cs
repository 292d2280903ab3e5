namespace MiveDor.Cashier.UI.Models
{
    /// <summary>
    /// 表格合计行的一格
    /// </summary>
    public class DataGridTotal
    {
        /// <summary>
        /// 宽度，与所在列相同
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 显示内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 所在列的显示顺序
        /// </summary>
        public int Index { get; set; }
    }
}
