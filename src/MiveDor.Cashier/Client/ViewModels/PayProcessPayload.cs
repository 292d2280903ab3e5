/*
 * Holds the bindable state of one payment: the amount, whether collection is in progress, a prompt
 * text and the completion arguments. Each property goes through Prism's SetProperty, so bound
 * views are notified only when a value actually changes.
 */
using Prism.Mvvm;
using MiveDor.Cashier.BusinessProcess.Pay;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 一次收款过程的显示数据：金额、进行中、提示与最终结果
    /// </summary>
    public class PayProcessPayload : BindableBase
    {
        private decimal _amount;

        /// <summary>
        /// 收款金额
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value); }
        }

        private bool _isPaying;

        /// <summary>
        /// 是否收款中
        /// </summary>
        public bool IsPaying
        {
            get { return _isPaying; }
            set { SetProperty(ref _isPaying, value); }
        }

        private string _message;

        /// <summary>
        /// 提示
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        /// <summary>
        /// Null until a completion arguments object is assigned; setting it raises a change
        /// notification like the other properties.
        /// </summary>
        private PayCompleteEventArgs _result;

        /// <summary>
        /// 收款结果
        /// </summary>
        public PayCompleteEventArgs Result
        {
            get { return _result; }
            set { SetProperty(ref _result, value); }
        }
    }
}
