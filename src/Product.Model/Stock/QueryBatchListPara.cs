namespace Product.Model.Stock
{
    /// <summary>
    /// Paging and sorting request for the batch list of one spec. sortRule true sorts ascending,
    /// false descending.
    /// </summary>
    public class QueryBatchListPara
    {
        /// <summary>
        /// 页号
        /// </summary>
        public int pageNum { get; set; }

        /// <summary>
        /// 每页大小
        /// </summary>
        public int pageSize { get; set; }

        /// <summary>
        ///排序字段
        /// </summary>
        public string sortFiled { get; set; }

        /// <summary>
        /// 排序规则（true 正序、false 倒序）
        /// </summary>
        public bool sortRule { get; set; }

        /// <summary>
        ///  规格id
        /// </summary>
        public long specId { get; set; }
    }
}
