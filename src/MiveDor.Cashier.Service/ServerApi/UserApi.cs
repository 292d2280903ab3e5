/*
 * Holds the account and device calls. Activate sends a GET with the agent id and returns the body
 * deserialized directly as OemInfo, without an HttpReturnData envelope. The two activation methods
 * check their code argument with Assert before any request is built, so an empty code fails
 * locally and no network call is made. Each then posts a JSON body.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.OEM;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model;

namespace MiveDor.Cashier.Service.ServerApi
{
    /// <summary>
    /// 账号与设备接口：贴牌信息、设备激活
    /// </summary>
    public class UserApi
    {
        /// <summary>
        /// 获取代理商的贴牌（OEM）信息
        /// </summary>
        public OemInfo Activate(long agentId)
        {
            // The response type is OemInfo itself, not an envelope, so no data unwrapping happens
            // here.
            return ApiRequester.Get<OemInfo>(NetUrl.Activation, new Dictionary<string, string>
            {
                { "agentId", agentId.ToString() }
            });
        }

        /// <summary>
        /// 向海博注册设备
        /// </summary>
        public void ActivateJalvoToDevice(long posId, string deviceId, string licenseCode)
        {
            Assert.NotNullAndEmpty(licenseCode, "商户授权码不能为空");
            // The returned DefaultApiResponse is discarded, so this method reports nothing back to
            // the caller. deviceId is sent under the field name uniqueId.
            ApiRequester.PostJson<DefaultApiResponse>(NetUrl.JalvotoDeviceActivate, new JalvoToActivationRequest
            {
                licenseCode = licenseCode,
                posId = posId,
                uniqueId = deviceId
            });
        }

        /// <summary>
        /// 用激活码激活收银终端，后台拒绝时抛出异常
        /// </summary>
        public DefaultApiResponse MivedorTerminalActivate(string activationCode)
        {
            Assert.NotNullAndEmpty(activationCode, "激活码不能为空");
            // The anonymous object serializes to a JSON body with the single property
            // activationCode.
            return ApiRequester.PostJson<DefaultApiResponse>(NetUrl.DeviceActive, new
            {
                activationCode
            });
        }
    }
}
