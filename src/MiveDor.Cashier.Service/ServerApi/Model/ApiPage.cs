namespace MiveDor.Cashier.Service.ServerApi.Model
{
    /// <summary>
    /// 分页请求参数
    /// </summary>
    public class ApiPage
    {
        /// <summary>
        /// 页码，从1开始
        /// </summary>
        public int pageNum { get; set; }

        /// <summary>
        /// 每页条数
        /// </summary>
        public int pageSize { get; set; }

        /// <summary>
        /// 排序字段
        /// </summary>
        public string orderColumn { get; set; }

        /// <summary>
        /// 是否升序
        /// </summary>
        public bool? isAsc { get; set; }
    }
}
