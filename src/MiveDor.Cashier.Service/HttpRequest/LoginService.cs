/*
 * Wraps the cashier's account endpoints on the login server: login and login confirmation, logout,
 * JWT refresh, password reset and change, SMS codes, and merchant access query and binding. Each
 * method fills protocol fields (API version, a dashless GUID trace number, device identity,
 * timestamp) into a request, serializes it with Newtonsoft.Json and posts it through
 * HttpClientRequest to a path under ApplicationConfig.ServerLoginAddress. Login and LoginConfirm
 * sign the request with KeySignRsa and then check the reply's keySign against a field set built by
 * AddLoginSingKey. The merchant methods instead sign a flat field dictionary with Md5Util and
 * PosInfo.PosToken, and they read Global.UserInfo, so a login must have filled it first.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.Login;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.Interface;

namespace MiveDor.Cashier.Service.HttpRequest
{
    /// <summary>
    /// 登录
    /// </summary>
    public class LoginService : BaseService, ILoginService
    {
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="loginRequest"></param>
        /// <returns></returns>
        public async Task<SaasResponseBase<MiveDor.Cashier.Common.Model.UserInfo>> Login(LoginRequest loginRequest)
        {
            // Protocol fields are written before signing because the signature below covers the
            // request's properties as they stand; traceNo uses the "N" format, 32 hex digits with
            // no dashes.
            loginRequest.apiVer = 133.ToString();
            loginRequest.traceNo = Guid.NewGuid().ToString("N");
            loginRequest.deviceMac = ShareData.DeviceInfo.DeviceId;
            loginRequest.deviceVersion = PosInfo.Version.ToString();
            loginRequest.deviceType = PosInfo.DeviceType.ToString();
            loginRequest.timestamp = DateTimeUtil.GetTimeStampMilliseconds();
            // ObjToDictionary flattens the request into key/value pairs; keySign is assigned only
            // afterwards, so the signature is computed over the request as it was before keySign
            // was set.
            var signDic = loginRequest.ObjToDictionary();
            loginRequest.keySign = KeySignRsa(signDic,Consts.GetPublicKey());
            // The body is the whole request serialized as JSON, keySign included.
            var task = HttpClientRequest.RequestAsync<SaasResponseBase<MiveDor.Cashier.Common.Model.UserInfo>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/saas/login"), Newtonsoft.Json.JsonConvert.SerializeObject(loginRequest));
            var result = await task;
            // Verification runs only on a successful reply that carries data; a null result, a
            // failed result or a missing Data is returned as it came, unchecked.
            if (result != null && result.Success && result.Data!=null)
            {
                var resultData = result.Data.ObjToDictionary();
                //关联字段请勿去掉
                resultData.Remove("user_info");
                // The nested objects and the signature itself are taken out, so the check covers
                // only the reply's flat fields plus what AddLoginSingKey adds back.
                resultData.Remove("keySign");
                resultData.Remove("userList");
                resultData.Remove("systemData");
                // posNo and posToken live inside user_info, which was just removed, so they are
                // re-added at the top level of the set.
                AddLoginSingKey(ref resultData,result.Data);
                // A failed check turns the reply into a failure with the message "返回数据验签失败" but
                // leaves Data in place, so callers must test Success rather than Data.
                if (! VerifySignRsa(resultData, result.Data.keySign, Consts.GetPrivateKey()))
                {
                    result.Success = false;
                    result.ReturnMsg = "返回数据验签失败";
                }
            }
            return result;
        }

        /// <summary>
        /// Adds user_info.posNo and user_info.posToken to the verification set, skipping each one
        /// that is null or empty; IDictionary.Add throws if the flattened reply already holds
        /// either key.
        /// </summary>
        private void AddLoginSingKey(ref IDictionary<string, string> dic, MiveDor.Cashier.Common.Model.LoginConfirmResultData resultData)
        {
            // Without user_info there is nothing to add and the set stays as the flattened reply.
            if (resultData.user_info == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(resultData.user_info.posNo))
            {
                dic.Add("posNo",resultData.user_info.posNo);
            }
            if (!string.IsNullOrEmpty(resultData.user_info.posToken))
            {
                dic.Add("posToken", resultData.user_info.posToken);
            }

        }
        
        /// <summary>
        /// 登录确认
        /// </summary>
        /// <param name="loginConfirm"></param>
        /// <param name="headers">headers</param>
        /// <returns></returns>
        public async Task<SaasResponseBase<MiveDor.Cashier.Common.Model.LoginConfirmResultData>> LoginConfirm(LoginConfirmRequest loginConfirm,Dictionary<string,string> headers=null)
        {
            // Same field filling and signing as Login; only the order of assignments differs,
            // which does not change the signed set.
            loginConfirm.apiVer = 133.ToString();
            loginConfirm.traceNo = Guid.NewGuid().ToString("N");
            loginConfirm.timestamp = DateTimeUtil.GetTimeStampMilliseconds();
            loginConfirm.deviceMac = ShareData.DeviceInfo.DeviceId;
            loginConfirm.deviceVersion = PosInfo.Version.ToString();
            loginConfirm.deviceType = PosInfo.DeviceType.ToString();
            var signDic = loginConfirm.ObjToDictionary();
            loginConfirm.keySign = KeySignRsa(signDic,Consts.GetPublicKey());
            // Unlike Login, the caller's headers are forwarded with the request.
            var task = HttpClientRequest.RequestAsync<SaasResponseBase<MiveDor.Cashier.Common.Model.LoginConfirmResultData>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/saas/loginConfirm"), Newtonsoft.Json.JsonConvert.SerializeObject(loginConfirm), headers);
            var result = await task;
            // The reply is checked exactly as in Login: nested objects and keySign removed, posNo
            // and posToken re-added, then VerifySignRsa.
            if (result != null && result.Success && result.Data!=null)
            {
                var resultData = result.Data.ObjToDictionary();
                resultData.Remove("user_info");
                resultData.Remove("keySign");
                resultData.Remove("userList");
                resultData.Remove("systemData");
                AddLoginSingKey(ref resultData, result.Data);
                if (! VerifySignRsa(resultData, result.Data.keySign, Consts.GetPrivateKey()))
                {
                    result.Success = false;
                    result.ReturnMsg = "返回数据验签失败";
                }
            }
            return result;
        }
        

        
        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="headers">headers</param>
        /// <returns></returns>
        public async Task<SaasResponseBase> LoginOut(Dictionary<string,string> headers)
        {
            // The logout request is built fresh and sent without a keySign; storeId and tenantId
            // use null-conditional access, so they become null when Global.UserInfo is not set
            // instead of throwing.
            var req = new LogoutRequest()
            {
                apiVer = "100",
                deviceType = PosInfo.DeviceType.ToString(),
                deviceMac = ShareData.DeviceInfo.DeviceId,
                deviceVersion = PosInfo.Version.ToString(),
                storeId = Global.UserInfo?.storeId?.ToString(),
                tenantId = Global.UserInfo?.brandId,
                requestIp = ShareData.DeviceInfo.Ip,
                timestamp = DateTimeUtil.GetTimeStampMilliseconds(),
                traceNo = Guid.NewGuid().ToString("N"),
            };
            // The caller's headers are forwarded with the request.
            var task = HttpClientRequest.RequestAsync<SaasResponseBase>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/saas/logout"), Newtonsoft.Json.JsonConvert.SerializeObject(req), headers);
            return await task;
        }

        /// <summary>
        /// 刷新Jwt
        /// </summary>
        /// <param name="headers">headers</param>
        /// <returns></returns>
        public async Task<SaasResponseBase<string>> LoginRefreshJwt(Dictionary<string, string> headers)
        {
            // deviceType=2 is the only parameter and goes in the query string; the GET request has
            // an empty body and the caller's headers are forwarded.
            var dic = new Dictionary<string, string>()
            {
                {"deviceType", "2"},
            };
            var url = UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/saas/refreshJwt")+"?"+dic.ToHttpKeyValueString(true);
            var task = HttpClientRequest.RequestAsync<SaasResponseBase<string>>(HttpMethod.Get, url, "", headers);
            return await task;
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="request">request</param>
        /// <returns></returns>
        public async Task<SaasResponseBase> LoginResetpwd(LoginResetpwdRequest request)
        {
            // The password and SMS requests are sent without a keySign; apiVer "100", requestType
            // "3" and a new trace number are written into the caller's object, overwriting what it
            // held.
            request.apiVer = "100";
            request.requestType = "3";
            request.traceNo = Guid.NewGuid().ToString("N");
            var task = HttpClientRequest.RequestAsync<SaasResponseBase>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/saas/resetpwd"), Newtonsoft.Json.JsonConvert.SerializeObject(request));
            return await task;
        }

        /// <summary>
        /// 获取重置密码验证码
        /// </summary>
        /// <param name="request">request</param>
        /// <returns></returns>
        public async Task<SaasResponseBase<LoginResetpwdAuthCodeData>> LoginResetpwdAuthCode(LoginResetpwdAuthCodeRequest request)
        {
            // Same fixed fields as the password reset request, sent to the auth-code endpoint.
            request.apiVer = "100";
            request.requestType = "3";
            request.traceNo = Guid.NewGuid().ToString("N");
            var task = HttpClientRequest.RequestAsync<SaasResponseBase<LoginResetpwdAuthCodeData>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/saas/getResetpwdAuthCode"), Newtonsoft.Json.JsonConvert.SerializeObject(request));
            return await task;
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="request">request</param>
        /// <returns></returns>
        public async Task<SaasResponseBase> LoginSendSmsCode(LoginSendSmsCodeRequest request)
        {
            // Same fixed fields again; only the endpoint differs.
            request.apiVer = "100";
            request.requestType = "3";
            request.traceNo = Guid.NewGuid().ToString("N");
            var task = HttpClientRequest.RequestAsync<SaasResponseBase>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/saas/sendSmsCode"), Newtonsoft.Json.JsonConvert.SerializeObject(request));
            return await task;
        }

        /// <summary>
        /// 忘记密码-查询授权认证列表
        /// </summary>
        /// <param name="headers">headers（Authorization）</param>
        /// <returns></returns>
        public async Task<SaasResponseBase<LoginFindAuthListData>> LoginFindAuthList(Dictionary<string, string> headers)
        {
            // This request is built here with the same fixed fields; only the caller's headers
            // carry anything specific to the user.
            var request = new LoginResetFindAuthListRequest
            {
                apiVer = "100",
                requestType = "3",
                traceNo = Guid.NewGuid().ToString("N"),
            };
            var task = HttpClientRequest.RequestAsync<SaasResponseBase<LoginFindAuthListData>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/saas/findAuthList"), Newtonsoft.Json.JsonConvert.SerializeObject(request), headers);
            return await task;
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="request">request</param>
        /// <param name="headers">headers</param>
        /// <returns></returns>
        public async Task<SaasResponseBase> LoginUpdatepwd(LoginUpdatepwdRequest request, Dictionary<string, string> headers)
        {
            //headers(Authorization)
             request.apiVer = "100";
            // Fixed fields as in the other password calls; the caller's headers are forwarded with
            // the request.
            request.requestType = "3";
            request.traceNo = Guid.NewGuid().ToString("N");
            var task = HttpClientRequest.RequestAsync<SaasResponseBase>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/saas/updatepwd"), Newtonsoft.Json.JsonConvert.SerializeObject(request), headers);
            return await task;
        }      

        /// <summary>
        /// 查询商家是否已绑定收银机
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<SaasProductResponseBase<MerchantAccessResultData>> MerchantAccessQuery(MerchantAccessRequest request)
        {
            // Every field sent comes from Global.UserInfo, PosInfo and ShareData; Global.UserInfo
            // and its user_info must be set, or these reads throw NullReferenceException.
            request = new MerchantAccessRequest();
            
            request.sign_type = 4;
            request.pos_no = Global.UserInfo.user_info.posNo;
            request.user_id = Global.UserInfo.userId;
            request.terminal_no = Global.UserInfo.terminalNo;
            request.trace_no = Guid.NewGuid().ToString();
            request.DataObj = new AccessQueryReq
            {
                deviceMac = ShareData.DeviceInfo.DeviceId,
                deviceType = "2",
                deviceVersion = PosInfo.Version.ToString(),
                storeId = Global.UserInfo.user_info.storeId,
                tenantId = Global.UserInfo.user_info.tenantId,
                userId = Global.UserInfo.userId.ToLong(),
                version = "110",

            };
            request.api_ver = "100";
            // This dashless trace_no replaces the one set above and is the value that is signed
            // and sent.
            request.trace_no = Guid.NewGuid().ToString("N");
            var dic = new Dictionary<string, string>();
            // data is the inner object as JSON with CR LF pairs removed; the same string goes into
            // both the signature and the body.
            request.data = request.DataObj.ToJson().Replace("\r\n","");
            // The MD5 signature covers these seven fields, added in alphabetical key order;
            // key_sign itself is not part of it.
            dic.Add("api_ver", request.api_ver);
            dic.Add("data", request.data);
            dic.Add("pos_no", request.pos_no);
            dic.Add("sign_type", request.sign_type.ToString());
            dic.Add("terminal_no", request.terminal_no);
            dic.Add("trace_no", request.trace_no);
            dic.Add("user_id", request.user_id);
            // PosInfo.PosToken is the key for the MD5 signature.
            request.key_sign = Md5Util.Md5Encryption(dic, PosInfo.PosToken); 

            var task = HttpClientRequest.RequestAsync<SaasProductResponseBase<MerchantAccessResultData>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/open/access/query"), Newtonsoft.Json.JsonConvert.SerializeObject(request));
            return await task;
        }

        /// <summary>
        /// 发送短信验证码
        /// </summary>
        /// <returns></returns>
        public async Task<SaasProductResponseBase> SendSMS(string Id)
        {
            // Id is converted with ToLong into the inner payload; the envelope below is a plain
            // dictionary rather than a request class.
            GetSmsReq getSmsReq=new GetSmsReq();
            getSmsReq.id = Id.ToLong();
            var dic = new Dictionary<string, string>();
            dic.Add("api_ver", "100");
            dic.Add("data", getSmsReq.ToJson());
            dic.Add("pos_no", Global.UserInfo.user_info.posNo);
            dic.Add("sign_type",  "4");
            // terminal_no is taken from the tenant id here.
            dic.Add("terminal_no", Global.UserInfo.user_info.tenantId.ToString());
            dic.Add("trace_no", Guid.NewGuid().ToString("N"));
            dic.Add("user_id", Global.UserInfo.userId);
            // key_sign is computed over the seven fields added so far and then added to the same
            // dictionary, so the serialized body carries all eight.
            dic.Add("key_sign", Md5Util.Md5Encryption(dic, PosInfo.PosToken)); 
            var strData = Newtonsoft.Json.JsonConvert.SerializeObject(dic);
            // The reply is parsed as SaasProductResponseBase<MerchantAccessResultData> and
            // returned as its base type.
            var task = HttpClientRequest.RequestAsync<SaasProductResponseBase<MerchantAccessResultData>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/open/merchant/sendSmsCode"), strData);
            return await task;
        }

        /// <summary>
        /// 绑定商户（授权）
        /// </summary>
        /// <param name="merchant"></param>
        /// <returns></returns>
        public async Task<MerchantAccessResultData> BindMerchant(BindingMerchant merchant)
        {
            // Stays null unless the server reports success.
            MerchantAccessResultData data = null;

            // Store and tenant are copied into the caller's object before it is serialized into
            // data, so they are part of what is signed.
            merchant.StoreId = Global.UserInfo.user_info.storeId;
            merchant.TenantId= Global.UserInfo.user_info.tenantId;
            var dic = new Dictionary<string, string>();
            dic.Add("api_ver", "100");
            dic.Add("data", merchant.ToJson());
            dic.Add("pos_no", Global.UserInfo.user_info.posNo);
            dic.Add("sign_type", "4");
            // As in SendSMS, terminal_no carries the tenant id.
            dic.Add("terminal_no", merchant.TenantId.ToString());
            dic.Add("trace_no", Guid.NewGuid().ToString("N"));
            dic.Add("user_id", Global.UserInfo.userId);
            dic.Add("key_sign", Md5Util.Md5Encryption(dic, PosInfo.PosToken));
            var strData = Newtonsoft.Json.JsonConvert.SerializeObject(dic);
            // The reply's data arrives as a JSON string and is parsed into
            // MerchantAccessResultData only when Success is true.
            var task = await HttpClientRequest.RequestAsync<SaasProductResponseBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(ApplicationConfig.ServerLoginAddress, "/open/merchant/bind"), strData);
            if (task.Success)
            {
                data = Newtonsoft.Json.JsonConvert.DeserializeObject<MerchantAccessResultData>(task.data);
            }
            return data;
        }
    }
}
