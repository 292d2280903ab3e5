namespace MiveDor.Cashier.Model.Abcp
{
    /// <summary>
    /// ABCP（碰一碰收银服务）回调的结果码；0 表示成功
    /// </summary>
    public enum ResultCode
    {
        /// <summary>
        /// 成功
        /// </summary>
        SUCCESS = 0
    }
}
