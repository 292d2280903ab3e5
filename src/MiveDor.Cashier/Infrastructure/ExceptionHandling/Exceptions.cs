/*
 * Two exception types. One carries a MiveDorErrorCode whose description becomes the message; the
 * other is a ServiceException preset to PayApiFailed.
 */
using System;

namespace MiveDor.Cashier.Infrastructure.ExceptionHandling
{
    public class OperationCancelledException : Exception
    {
        /// <summary>错误代码</summary>
        /// <value>
        /// The error code.
        /// </value>
        public MiveDorErrorCode ErrorCode { get; set; }

        public OperationCancelledException(MiveDorErrorCode errorCode, Exception innerException)
            : base(errorCode.GetDescription(), innerException)
        {
            ErrorCode = errorCode;
        }

        public OperationCancelledException(MiveDorErrorCode errorCode)
            : this(errorCode, null)
        {
        }
    }

    [Serializable]
    public class PayApiFailedExceptiion : ServiceException
    {
        public PayApiFailedExceptiion()
            : this(null)
        {
        }

        public PayApiFailedExceptiion(string message)
            : base(message)
        {
            // This replaces the SystemError code that the base constructor sets; a null message
            // leaves Exception's default message text.
            ErrorCode = ErrorCode.PayApiFailed;
        }
    }
}
