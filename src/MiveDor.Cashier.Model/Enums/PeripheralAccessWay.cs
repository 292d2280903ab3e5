namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 外设接入方式
    /// </summary>
    public enum PeripheralAccessWay
    {
        /// <summary>
        /// 指令式
        /// </summary>
        Instruction,

        /// <summary>
        /// SDK接入
        /// </summary>
        Sdk
    }
}
