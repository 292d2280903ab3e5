using System.Collections.Generic;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Statistical
{
    /// <summary>
    /// 收款分布统计的一组：Type "1" 移动支付，"2" 现金和其他，"3" 会员
    /// </summary>
    public class DistributedStatisticsResponse
    {
        /// <summary>
        /// 分组类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 各收款方式的金额
        /// </summary>
        public List<DistributedStatisticsItem> List { get; set; }
    }

    /// <summary>
    /// 一种收款方式的金额（金额为文本）
    /// </summary>
    public class DistributedStatisticsItem
    {
        /// <summary>
        /// 收款方式
        /// </summary>
        public PayWayEnum Way { get; set; }

        /// <summary>
        /// 销售金额
        /// </summary>
        public string SaleAmount { get; set; }

        /// <summary>
        /// 会员充值金额
        /// </summary>
        public string MemberRechargeAmount { get; set; }

        /// <summary>
        /// 净收入
        /// </summary>
        public string NetSaleAmount { get; set; }

        /// <summary>
        /// 退款金额
        /// </summary>
        public string ReturnAmount { get; set; }
    }
}
