namespace Product.Model.Request
{
    /// <summary>
    /// Both ids are always sent, and 0 when not set.
    /// </summary>
    public class OpenQueryQuantityReq
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public long productId { get; set; }
        /// <summary>
        /// 规格ID
        /// </summary>
        public long specId { get; set; }
    }
}
