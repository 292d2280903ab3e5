using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model.ScanModel
{
    /// <summary>
    /// 付款码验证结果
    /// </summary>
    public class PayCodeModel
    {
        /// <summary>
        /// 是否是有效的付款码
        /// </summary>
        public bool IsOk { get; set; }

        /// <summary>
        /// 付款码
        /// </summary>
        public string PayCode { get; set; }

        /// <summary>
        /// 付款码对应的付款类型
        /// </summary>
        public PaymentType PayType { get; set; }

        /// <summary>
        /// 验证失败的提示
        /// </summary>
        public string ErrorMsg { get; set; }
    }
}
