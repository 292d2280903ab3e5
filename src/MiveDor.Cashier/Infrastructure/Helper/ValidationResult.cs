/*
 * Pairs a pass/fail flag with a message; the constructor sets both, and both stay writable.
 */
namespace MiveDor.Cashier.Infrastructure.Helper
{
    public class ValidationResult
    {
        public ValidationResult(bool result, string message)
        {
            this.Result = result;
            this.Msg = message;
        }

        public bool Result { get; set; }

        public string Msg { get; set; }
    }
}
