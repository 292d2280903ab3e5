/*
 * Receives a payment result object for display.
 */
using MiveDor.Cashier.Model.Pay;

namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 支付结果展示
    /// </summary>
    public interface IPayResult
    {
        void SetPayResult(PayResultObject @object);
    }
}
