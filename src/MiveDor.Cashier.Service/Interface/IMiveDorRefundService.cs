using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model.RequestParam.Refund;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// 退款服务
    /// </summary>
    public interface IMiveDorRefundService
    {
        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="param">请求参数</param>
        /// <returns></returns>
        Task<ResponseRefund> RefundAsync(MiveDorRefundParam param);
        /// <summary>
        /// POS退款
        /// </summary>
        /// <returns></returns>
        Task<SaasProductResponseBase<OrderRefund>> POSRefundAsync(MiveDorRefundParam request);

        /// <summary>
        /// 查询退款结果
        /// </summary>
        /// <param name="out_trade_no">商户订单号</param>
        /// <param name="pay_trace">商户退款订单号</param>
        /// <param name="pay_time">支付时间</param>
        /// <returns></returns>
        Task<ResponseRefund> QueryRefundResultAsync(string out_trade_no, string pay_trace = "",
           string pay_time = "");
        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="param">请求参数</param>
        /// <returns></returns>
        Task<SaasProductResponseBase<SchoolPayResponseRefund>> SchoolRefundAsync(SchoolPayRefundParam param);

    }
}
