/*
 * Runs one payment method within a combined payment, given the shared context, the method type and
 * a success callback.
 */
using System;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;

namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 组合支付的执行
    /// </summary>
    public interface IExecuteMergePay
    {
        void ExecuteMergePayAsync(MergePayContext mergePayContext, MiveDorPaymentMethod type, Action successCallback);
    }
}
