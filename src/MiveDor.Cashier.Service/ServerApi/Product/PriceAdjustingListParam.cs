using MiveDor.Cashier.Service.ServerApi.Model;

namespace MiveDor.Cashier.Service.ServerApi.Product
{
    /// <summary>
    /// 调价单分页查询条件
    /// </summary>
    public class PriceAdjustingListParam : ApiPage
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
        /// 确认状态（为空时不筛选）
        /// </summary>
        public int? confirmStatus { get; set; }

        /// <summary>
        /// 调价单号
        /// </summary>
        public string orderNo { get; set; }
    }
}
