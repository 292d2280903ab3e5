namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 查询条件的选项：序号与名称
    /// </summary>
    public class QueryReportModel
    {
        /// <summary>
        /// 序号，即选项对应的值
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 显示的名称
        /// </summary>
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
