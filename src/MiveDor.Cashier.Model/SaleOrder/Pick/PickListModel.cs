namespace MiveDor.Cashier.Model.SaleOrder.Pick
{
    /// <summary>
    /// One row in the picking task list. Statuses are display strings as the service sends them.
    /// </summary>
    public class PickListModel
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 任务单号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 拣货组
        /// </summary>
        public string PickingGroup { get; set; }

        /// <summary>
        /// 拣货人员
        /// </summary>
        public string PickingUser { get; set; }

        /// <summary>
        /// 拣货状态
        /// </summary>
        public string ConfirmStatus { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public string TaskStatus { get; set; }

        /// <summary>
        /// 拣货进度
        /// </summary>
        public decimal PickingRate { get; set; }

        /// <summary>
        /// 任务类型
        /// </summary>
        public string TaskType { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public string WarehouseName { get; set; }

        /// <summary>
        /// 商品数
        /// </summary>
        public int ProductCount { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate { get; set; }
    }
}
