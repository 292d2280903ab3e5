/*
 * Narrows InvokeResult<object> so that callers returning untyped data get ObjectResult instances
 * from its own Ok and Failed factories.
 */
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Infrastructure.Invocation
{
    /// <summary>
    /// 返回任意数据的调用结果
    /// </summary>
    public class ObjectResult : InvokeResult<object>
    {
        /// <summary>
        /// 成功结果
        /// </summary>
        public new static ObjectResult Ok(object data)
        {
            // The new modifier hides the inherited factory; calling InvokeResult<object>.Ok still
            // builds the base type.
            return new ObjectResult { ErrorCode = ErrorCode.Success, Data = data };
        }

        /// <summary>
        /// 失败结果
        /// </summary>
        public new static ObjectResult Failed(string errorMessage)
        {
            return new ObjectResult { ErrorCode = ErrorCode.SystemError, ErrorMessage = errorMessage };
        }
    }
}
