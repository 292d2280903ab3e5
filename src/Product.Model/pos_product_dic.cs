namespace Product.Model
{
    /// <summary>
    /// Plain string key/value pair. Nothing here keeps Key unique.
    /// </summary>
    public class pos_product_dic
    {
        /// <summary>
        /// Id
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }
    }
}
