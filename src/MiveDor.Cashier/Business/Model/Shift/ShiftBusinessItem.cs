using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Model.Peripheral.Printing;
using System.Collections.Generic;

namespace MiveDor.Cashier.Business.Model.Shift
{
    /// <summary>
    /// 交班项
    /// </summary>
    public class ShiftBusinessItem
    {
        /// <summary>
        /// 原始支付记录(仅 附加小票/收银流水列表小票 模板需此字段)
        /// </summary>
        public List<PrintOrderItem> RawItems { get; set; }

        /// <summary>
        /// 脱敏后的支付记录，含汇总部分
        /// </summary>
        public List<PrintOrderItem> DesensitizedPaysWithSummary { get; set; }

        /// <summary>
        /// (现金)支付记录，不含汇总
        /// </summary>
        public List<PrintOrderItem> PlainCashPays { get; set; }

        /// <summary>
        /// 打印交班小票的数据包
        /// </summary>
        public VariableValueTemplate PrintDataTemplate { get; set; }
    }
}
