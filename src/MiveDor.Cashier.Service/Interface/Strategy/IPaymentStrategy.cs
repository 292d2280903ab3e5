using System.Threading.Tasks;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.RequestParam.Pay;

namespace MiveDor.Cashier.Service.Interface.Strategy
{
    /// <summary>
    /// 支付策略接口（不同交易类型实现）
    /// </summary>
    public interface IPaymentStrategy
    {
        /// <summary>
        /// 执行支付
        /// </summary>
        /// <param name="payParameters">支付参数</param>
        /// <returns>支付结果</returns>
        Task<string> ProcessPaymentAsync(PayParameters payParameters);

        /// <summary>
        /// 查询支付状态
        /// </summary>
        /// <param name="requestQueryPay">支付参数</param>
        /// <returns>支付结果</returns>
        Task<string> QueryPaymentStatusAsync(RequestQueryPay requestQueryPay);
    }
}
