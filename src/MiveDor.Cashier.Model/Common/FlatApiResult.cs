/*
 * API result that is successful only when ErrorCode's numeric value equals 200.
 */
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Model.Common
{
    public class FlatApiResult
    {
        public virtual bool Success
        {
            get { return (int) ErrorCode==200; }
        }
        public ErrorCode ErrorCode { get; set; }

        public string ErrorMessage { get; set; }
    }
}
