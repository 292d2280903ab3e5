/*
 * Defines the request bodies for the login flow: login and its confirmation, logout, password
 * update, password reset with its SMS and auth-code steps, and sending an SMS code. Each class is
 * a set of string properties with no behaviour. apiVer and traceNo appear in all of them, while
 * timestamp and keySign are only holders that callers fill in before sending.
 */
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Http.Request;

namespace MiveDor.Cashier.Model.RequestParam.Login
{
    public class LoginConfirmRequest
    {
        public string apiVer { get; set; }

        /// <summary>
        /// Every new instance starts with the string "2"; callers must overwrite it to send another
        /// value.
        /// </summary>
        public string deviceType { get; set; } = "2";

        public string userId { get; set; }

        public string traceNo { get; set; }

        public string deviceMac { get; set; }

        public string deviceVersion { get; set; }

        public string timestamp { get; set; }

        public string keySign { get; set; }
    }

    public class LoginRequest
    {
        public string apiVer { get; set; }

        /// <summary>
        /// Has the same default as LoginConfirmRequest, so both login requests send "2" unless it
        /// is changed.
        /// </summary>
        public string deviceType { get; set; } = "2";

        public string loginType { get; set; }

        public string userName { get; set; }

        public string password { get; set; }

        public string traceNo { get; set; }

        public string deviceMac { get; set; }

        public string deviceVersion { get; set; }

        public string requestIp { get; set; }

        public string timestamp { get; set; }

        public string keySign { get; set; }
    }

    public class LoginResetFindAuthListRequest
    {
        public string apiVer { get; set; }

        public string traceNo { get; set; }

        public string requestType { get; set; }
    }

    public class LoginResetpwdAuthCodeRequest
    {
        public string apiVer { get; set; }

        public string traceNo { get; set; }

        public string requestType { get; set; }

        public string smsCodeInfo { get; set; }
    }

    public class LoginResetpwdRequest
    {
        public string apiVer { get; set; }

        public string traceNo { get; set; }

        public string requestType { get; set; }

        public string authCode { get; set; }

        /// <summary>
        /// authCode, smsCodeInfo and token must all be set together with the new password; none of
        /// them has a default.
        /// </summary>
        public string smsCodeInfo { get; set; }

        public string password { get; set; }

        public string token { get; set; }
    }

    public class LoginSendSmsCodeRequest
    {
        public string apiVer { get; set; }

        public string traceNo { get; set; }

        public string requestType { get; set; }

        public string phone { get; set; }
    }

    public class LoginUpdatepwdRequest
    {
        public string apiVer { get; set; }

        public string traceNo { get; set; }

        public string requestType { get; set; }

        public string oldPassword { get; set; }

        public string newPassword { get; set; }
    }

    public class LogoutRequest
    {
        public string apiVer { get; set; }

        public string deviceMac { get; set; }

        /// <summary>
        /// Unlike the two login requests, deviceType has no default here and stays null unless set.
        /// </summary>
        public string deviceType { get; set; }

        public string deviceVersion { get; set; }

        public string requestIp { get; set; }

        /// <summary>
        /// storeId and tenantId are strings here, so numeric ids must be converted before they are
        /// assigned.
        /// </summary>
        public string storeId { get; set; }

        public string tenantId { get; set; }

        public string timestamp { get; set; }

        public string traceNo { get; set; }
    }

}
