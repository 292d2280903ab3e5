namespace Product.Model
{
    /// <summary>
    /// 商品通用返回模型
    /// </summary>
    public class ProductResponse
    {
        /// <summary>
        /// 业务数据主键ID
        /// </summary>
        public string dataId { get; set; }
        /// <summary>
        /// 表名
        /// </summary>
        public string tableName { get; set; }
    }
}
