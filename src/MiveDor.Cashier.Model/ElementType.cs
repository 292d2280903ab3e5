namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 标签模板元素类型
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// 文本
        /// </summary>
        TextElement = 0,

        /// <summary>
        /// 图片
        /// </summary>
        FigureElement = 1,

        /// <summary>
        /// 条码
        /// </summary>
        BarCode = 2,

        /// <summary>
        /// 自定义文本（可输入）
        /// </summary>
        LineElement = 3,

        /// <summary>
        /// 同TextElement
        /// </summary>
        Text = TextElement,

        /// <summary>
        /// 同TextElement
        /// </summary>
        text = TextElement,

        /// <summary>
        /// 同FigureElement
        /// </summary>
        image = FigureElement,

        /// <summary>
        /// 同BarCode
        /// </summary>
        barCode = BarCode,

        /// <summary>
        /// 同LineElement
        /// </summary>
        specialText = LineElement
    }
}
