using MiveDor.Cashier.Dtos.Enums;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 商品展示与查询的配置
    /// </summary>
    public class ProductConfig
    {
        /// <summary>
        /// 商品查询结果的排序方式
        /// </summary>
        public ProductSortType SortType { get; set; }
    }
}
