namespace Product.Main.ViewModel.Pack
{
    /// <summary>
    /// AddProductButton的类型
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 0,

        /// <summary>
        /// 打包商品
        /// </summary>
        Pack,

        /// <summary>
        /// 多规格商品
        /// </summary>
        MultiSpec,
    }
}
