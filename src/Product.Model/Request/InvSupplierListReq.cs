namespace Product.Model.Request
{
    /// <summary>
    /// 商家进货价查询请求
    /// </summary>
    public class InvSupplierListReq
    {
        /// <summary>
        /// 搜索框
        /// </summary>
        public string SearchValue { get; set; }
    }
}
