namespace Product.Model
{
    /// <summary>
    /// tagId is nullable, so a tag can carry a name without an id.
    /// </summary>
    public class ProductTagVo
    {

        /// <summary>
        /// 标签Id
        /// </summary>
        public long? tagId { get; set; }

        /// <summary>
        /// 标签名字
        /// </summary>
        public string tagName { get; set; }

    }
}
