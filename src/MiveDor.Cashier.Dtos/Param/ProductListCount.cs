namespace MiveDor.Cashier.Dtos.Param
{
    /// <summary>
    /// 商品管理列表查询的总行数（SELECT COUNT(*) AS totalcount）
    /// </summary>
    public class ProductListCount
    {
        public int TotalCount { get; set; }
    }
}
