namespace Product.Model.Request
{
    /// <summary>
    /// Cursor paging: lastId carries on from the previous page and takes no page number.
    /// </summary>
    public class InvDetailReq
    {
        /// <summary>
        /// id
        /// </summary>
        public string id {  get; set; }

        /// <summary>
        /// 上一个id
        /// </summary>
        public string lastId { get; set; }

        /// <summary>
        /// 每页条数
        /// </summary>
        public int pageSize { get; set; }
    }
}
