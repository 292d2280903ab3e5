namespace Product.Model.Stock
{
    /// <summary>
    /// Search filter for the stock list. SortName is a numeric field id, and Sort true means
    /// ascending, false descending.
    /// </summary>
    public class StockMainSearchParam
    {
        /// <summary>
        ///  类目Id
        /// </summary>
        public string CategoryPath { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// 排序字段id
        /// </summary>
        public int SortName { get; set; }

        /// <summary>
        /// lsatPrice排序
        /// </summary>
        public bool IsLastPrice { get; set; }

        /// <summary>
        /// 排序方式 true为升序false为降序
        /// </summary>
        public bool Sort { get; set; }

        /// <summary>
        ///  商品类型
        /// </summary>
        public string GoodType { get; set; }
    }
}
