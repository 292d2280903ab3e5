/*
 * Processes one offline payment mode inside a combined payment.
 */
using MiveDor.Cashier.Model.Pay;

namespace MiveDor.Cashier.Interfaces.MergePay
{
    /// <summary>
    /// 组合支付中的线下支付方式
    /// </summary>
    public interface IMergeOfflinePay
    {
        void ProcessPayment(MiveDorPosPayMode item);
    }
}
