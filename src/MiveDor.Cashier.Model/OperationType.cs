namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 激活与鉴权检查（ActivetionCheck）的操作代码：0 不做操作，1 打开开单界面
    /// </summary>
    public static class OperationType
    {
        /// <summary>
        /// 不做操作
        /// </summary>
        public const int None = 0;

        /// <summary>
        /// 扫码录入商品（进入开单）
        /// </summary>
        public const int Barcode = 1;
    }
}
