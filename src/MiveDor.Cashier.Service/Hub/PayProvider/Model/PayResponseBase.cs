/*
 * Error code, message and success flag shared by the pay, close, query and refund result types.
 */
namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public abstract class PayResponseBase
    {
        public string ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public bool IsSuccess { get; set; }
    }
}
