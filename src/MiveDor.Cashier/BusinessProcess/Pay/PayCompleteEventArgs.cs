using System;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;

namespace MiveDor.Cashier.BusinessProcess.Pay
{
    /// <summary>
    /// Carries the pay parameters and the queried result when a payment ends.
    /// </summary>
    public class PayCompleteEventArgs : EventArgs
    {
        public PayParam PayParam { get; set; }

        public PayQueryResult PayQueryResult { get; set; }

        /// <summary>
        /// 线上支付状态未明确
        /// </summary>
        public bool IsPayStatusUncertain { get; set; }

        /// <summary>
        /// 状态未明确时，顾客口头确认已付款
        /// </summary>
        public bool HasPaidOrally { get; set; }
    }
}
