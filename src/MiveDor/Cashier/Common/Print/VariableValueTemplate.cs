namespace MiveDor.Cashier.Common.Print
{
    /// <summary>
    /// 交易小票(过账小票和移动支付小票）的变量
    /// Ticket参数API中的键Key以及值Value信息
    /// </summary>
    public class VariableValueTemplate
    {
        /// <summary>
        /// 键Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 值Value
        /// </summary>
        public Common.Enums.DataType DataType { get; set; }

        /// <summary>
        /// 值Value
        /// </summary>
        public object Value { get; set; }
    }
}
