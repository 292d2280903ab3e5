namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 分类的排序、显示状态和图标
    /// </summary>
    public class ProductCategorySortDto
    {
        /// <summary>
        /// 分类Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 显示状态，1为显示
        /// </summary>
        public int DataStatus { get; set; }

        /// <summary>
        /// 显示序号
        /// </summary>
        public long ShowNumber { get; set; }

        public string Logo { get; set; }
    }
}
