namespace Product.Model.Request
{
    /// <summary>
    /// 库存盘点列表
    /// </summary>
    public class InvCheckListReq
    {
        /// <summary>
        /// 盘点单号
        /// </summary>
        public string checkNo { get; set; }

        /// <summary>
        /// 盘点类型 1-实时盘点 2-手动盘点 3-临时盘点
        /// </summary>
        public string checkType { get; set; }
        /// <summary>
        /// 创建开始时间
        /// </summary>
        public string startTime { get; set; }
        /// <summary>
        /// 创建结束时间
        /// </summary>
        public string endTime { get; set; }
        /// <summary>
        /// 最后一个ID
        /// </summary>
        public string lastId { get; set; }
        /// <summary>
        /// 当前页
        /// </summary>
        public int pageNum { get; set; }
        /// <summary>
        /// 每页条数
        /// </summary>
        public int pageSize { get; set; }
    }
}
