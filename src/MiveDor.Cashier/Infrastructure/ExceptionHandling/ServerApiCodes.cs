/*
 * Converts server error codes to local ErrorCode values by prefixing them with 99. When no
 * matching member exists, it falls back to SystemError.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Infrastructure.ExceptionHandling
{
    public static class ServerApiCodes
    {
        /// <summary>
        /// 本地错误码前缀，为与服务端错误码(4位)错开
        /// </summary>
        private const string LocalCodePrefix = "99";

        public const int MemberBalanceNotEnough = 800;

        /// <summary>
        /// 将服务端的错误码转化为本地的错误码
        /// </summary>
        /// <param name="serverCode"></param>
        /// <returns></returns>
        public static ErrorCode MapToLocal(int serverCode)
        {
            // Example: server code 1001 becomes the text 991001 and then the number 991001; if
            // ErrorCode has no such member, SystemError is returned.
            var localCode = (LocalCodePrefix + serverCode.ToString()).ToIntEx();
            if (!System.Enum.IsDefined(typeof(ErrorCode), localCode))
            {
                return ErrorCode.SystemError;
            }

            return (ErrorCode)localCode;
        }
    }
}
