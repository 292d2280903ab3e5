namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// Marks AI-recognised products apart from ordinary ones; zero means unset.
    /// </summary>
    public enum ProductEnumType
    {
        /// <summary>
        /// 未定义
        /// </summary>
        Default = 0,
        /// <summary>
        /// AI识别
        /// </summary>
        AI = 1,
        /// <summary>
        /// 普通，同Default
        /// </summary>
        Normal = Default,
    }
}
