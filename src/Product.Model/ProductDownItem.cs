namespace Product.Model
{
    /// <summary>
    /// 数据库下载的文件列表的基本属性
    /// </summary>
    public class ProductDownItem
    {
        /// <summary>
        /// 文件名前缀
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// 文件名增量前缀
        /// </summary>
        public string IncrementName { get; set; }

        /// <summary>
        /// 是否全量下载
        /// </summary>
        public bool IsFull { get; set; }

        /// <summary>
        /// 文件下载地址
        /// </summary>
        public string Url { get; set; }


        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

    }
}
