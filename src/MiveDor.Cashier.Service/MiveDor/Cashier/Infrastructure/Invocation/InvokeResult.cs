/*
 * Carries a call's outcome as an error code plus message, with InvokeResult<T> adding a data
 * payload. Success is not stored but read from and written through ErrorCode, and a new instance
 * starts as SystemError, so a result counts as failed until it is marked successful.
 */
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Infrastructure.Invocation
{
    /// <summary>
    /// 调用结果：成功与否、错误码、错误信息
    /// </summary>
    public class InvokeResult
    {
        /// <summary>
        /// 错误码（新建时为失败，成功时为<see cref="ErrorCode.Success"/>）
        /// </summary>
        public ErrorCode ErrorCode { get; set; } = ErrorCode.SystemError;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success
        {
            // True only when the code is exactly Success; any other code, including a specific
            // business error, reads as failure.
            get => ErrorCode == ErrorCode.Success;
            // Setting false always writes SystemError, replacing any more specific code set
            // earlier.
            set => ErrorCode = value ? ErrorCode.Success : ErrorCode.SystemError;
        }
    }

    /// <summary>
    /// 带返回数据的调用结果
    /// </summary>
    public class InvokeResult<T> : InvokeResult
    {
        /// <summary>
        /// 返回数据
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// 成功结果
        /// </summary>
        public static InvokeResult<T> Ok(T data)
        {
            return new InvokeResult<T> { ErrorCode = ErrorCode.Success, Data = data };
        }

        /// <summary>
        /// 失败结果
        /// </summary>
        public static InvokeResult<T> Failed(string errorMessage)
        {
            return new InvokeResult<T> { ErrorCode = ErrorCode.SystemError, ErrorMessage = errorMessage };
        }

        /// <summary>
        /// 指定错误码与错误信息的结果
        /// </summary>
        public static InvokeResult<T> FromCodeMessage(ErrorCode errorCode, string errorMessage)
        {
            // Unlike Failed, this keeps the caller's code, so Success reads true when errorCode is
            // Success.
            return new InvokeResult<T> { ErrorCode = errorCode, ErrorMessage = errorMessage };
        }
    }
}
