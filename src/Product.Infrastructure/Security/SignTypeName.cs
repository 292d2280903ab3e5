namespace Product.Infrastructure.Security
{
    /// <summary>
    /// 请求的签名方式（sign_type）
    /// </summary>
    public enum SignTypeName
    {
        /// <summary>
        /// 签名并加密
        /// </summary>
        签名并加密 = 2,
    }
}
