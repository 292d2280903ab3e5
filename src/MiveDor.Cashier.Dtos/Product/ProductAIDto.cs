namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 商品AI学习次数（pos_product_ai）
    /// </summary>
    public class ProductAIDto
    {
        /// <summary>
        /// 规格Id
        /// </summary>
        public long specId { get; set; }

        /// <summary>
        /// 学习次数
        /// </summary>
        public int learn { get; set; }
    }
}
