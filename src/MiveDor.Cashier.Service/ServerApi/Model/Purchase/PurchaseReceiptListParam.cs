namespace MiveDor.Cashier.Service.ServerApi.Model.Purchase
{
    /// <summary>
    /// 采购入库单分页查询条件
    /// </summary>
    public class PurchaseReceiptListParam : ApiPage
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public string startDate { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string endDate { get; set; }

        /// <summary>
        /// 审核状态（为空时不筛选）
        /// </summary>
        public int? confirmStatus { get; set; }

        /// <summary>
        /// 入库单号
        /// </summary>
        public string orderNo { get; set; }
    }
}
