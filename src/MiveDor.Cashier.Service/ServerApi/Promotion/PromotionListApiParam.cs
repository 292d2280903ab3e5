using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.ServerApi.Model;

namespace MiveDor.Cashier.Service.ServerApi.Promotion
{
    /// <summary>
    /// 促销单分页查询条件
    /// </summary>
    public class PromotionListApiParam : ApiPage
    {
        /// <summary>
        /// 促销方式
        /// </summary>
        public PromotionMode poMode { get; set; }

        /// <summary>
        /// 促销单状态（为空时不筛选）
        /// </summary>
        public int? poStatus { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string startDate { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string endDate { get; set; }

        /// <summary>
        /// 促销单号
        /// </summary>
        public string orderNo { get; set; }
    }
}
