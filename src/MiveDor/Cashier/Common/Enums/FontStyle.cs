namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// 字体样式
    /// </summary>
    public enum FontStyle
    {
        /// <summary>
        /// None is 0, the value of an unset field. The TicketBase builders always set a style
        /// explicitly.
        /// </summary>
        None,
        /// <summary>
        /// 正常大小
        /// </summary>
        NomalFont,
        /// <summary>
        /// 加粗
        /// </summary>
        BoltFont,
        /// <summary>
        /// 宽、高放大
        /// </summary>
        W_H_Bold,
        /// <summary>
        /// 高度放大
        /// </summary>
        Height_Bold,
        /// <summary>
        /// 宽度放大
        /// </summary>
        Width_Bold,
        /// <summary>
        /// 标签
        /// </summary>
        Lable
        
    }
}
