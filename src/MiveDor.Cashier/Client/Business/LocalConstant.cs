namespace MiveDor.Cashier.Client.Business
{
    /// <summary>
    /// 本地业务常量
    /// </summary>
    public static class LocalConstant
    {
        public const int NUMBER_ZERO = 0;

        /// <summary>
        /// 移动支付认证已通过的状态
        /// </summary>
        public const string Order_OkStatus = "5";
    }
}
