namespace MiveDor.Cashier.Infrastructure.Global
{
    /// <summary>
    /// 常量字段
    /// </summary>
    public class ConstField
    {
        /// <summary>
        /// 本地保存激活状态的AES密钥（原值不在代码里，以占位写出，同其他签名密钥）
        /// </summary>
        public const string HZ_AESKEY = "<HZ_AESKEY>";
    }
}
