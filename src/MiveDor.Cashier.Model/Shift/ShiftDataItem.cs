namespace MiveDor.Cashier.Model.Shift
{
    /// <summary>
    /// 交班数据的一行明细（类型名称和金额）
    /// </summary>
    public class ShiftDataItem
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public string Amount { get; set; }
    }
}
