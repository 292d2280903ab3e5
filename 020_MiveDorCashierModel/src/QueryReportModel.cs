namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 报表查询的选项（如今天、昨天、本周）
    /// </summary>
    public class QueryReportModel
    {
        /// <summary>
        /// 选项序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 选项名称
        /// </summary>
        public string Name { get; set; }
    }
}
