/*
 * Calls the member endpoints on Consts.ServerAddress. Each call sends the logged-in user's token
 * as the Authorization header. Request bodies are JSON: either a serialized SaveMemberModel or a
 * one-entry string dictionary. Most methods return HttpClientRequest.RequestAsync's typed response
 * unchanged. SearchMember also turns some member statuses into a failed response. Global.UserInfo
 * must be set before any call, because each method reads its loginToken.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Member.Consumption;
using MiveDor.Cashier.Model.Member.Profile;
using MiveDor.Cashier.Model.RegisterModel;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service
{
    /// <summary>
    /// 会员服务
    /// </summary>
    public class MemberService : BaseService, IMemberService
    {
        /// <summary>
        /// 修改会员信息
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<SaasResponseBase<String>> ModifyMember(SaveMemberModel param)
        {
            // Rewrites the birthday in the caller's own model to yyyy-MM-dd. For example, a value
            // parsed as 5 January 2020 is sent as "2020-01-05". Blank values are sent untouched.
            if (!String.IsNullOrWhiteSpace(param.birthdayStr))
            {
                param.birthdayStr = param.birthdayStr.ToDateTime().ToString("yyyy-MM-dd");
            }

            Dictionary<string, string> header = new Dictionary<string, string>();
            // The token is read when the request is made, so a later re-login applies to the next
            // call.
            header.Add("Authorization", Global.UserInfo.loginToken);
            return await HttpClientRequest.RequestAsync<SaasResponseBase<String>>(HttpMethod.Post, UrlHelper.CreateUrl(Consts.ServerAddress, "member/pos/updatemember"), JsonConvert.SerializeObject(param), header);

        }

        /// <summary>
        /// 获取会员二维码地址
        /// </summary>
        /// <returns></returns>
        public async Task<SaasResponseBase<String>> MemberQrCodeAddress()
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Authorization", Global.UserInfo.loginToken);
            var url = UrlHelper.CreateUrl(Consts.ServerAddress, "mallConfig/qrcode");
            // Unlike the other methods this goes through MiveDorHttpClient and GetObject, not
            // HttpClientRequest.RequestAsync.
            var result = (await MiveDorHttpClient.SendAsync(HttpMethod.Get, url, null, header)).GetObject<SaasResponseBase<string>>();
            // Whatever GetObject makes of the raw response is returned without further checks.
            return result;
        }


        /// <summary>
        /// 获取会员消费详情
        /// </summary>
        /// <param name="memberId"></param>
        /// <returns></returns>
        public async Task<SaasResponseBase<ConsumptionDetail>> GetConsumptionDetail(string memberId)
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Authorization", Global.UserInfo.loginToken);
            // The server looks the member up by the "id" field.
            var data = new Dictionary<string, string>
            {
                {"id",memberId},
            };
            return await HttpClientRequest.RequestAsync<SaasResponseBase<ConsumptionDetail>>(HttpMethod.Post, UrlHelper.CreateUrl(Consts.ServerAddress, "member/member/record/detail"), JsonConvert.SerializeObject(data), header);

        }


        /// <summary>
        /// 注册会员
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<SaasResponseBase<string>> RegisterMember(SaveMemberModel param)
        {
            // Same birthday normalisation as ModifyMember. The caller's model is changed before it
            // is serialized.
            if (!String.IsNullOrWhiteSpace(param.birthdayStr))
            {
                param.birthdayStr = param.birthdayStr.ToDateTime().ToString("yyyy-MM-dd");
            }
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Authorization", Global.UserInfo.loginToken);
            return await HttpClientRequest.RequestAsync<SaasResponseBase<string>>(HttpMethod.Post, UrlHelper.CreateUrl(Consts.ServerAddress, "member/pos/savemember"), JsonConvert.SerializeObject(param), header);
        }

        /// <summary>
        /// 查询会员
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public async Task<SaasResponseBase<QueryMemberModel>> SearchMember(string keyword)
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Authorization", Global.UserInfo.loginToken);
            // The keyword is sent as "searchValue", the same shape SearchMemberList uses.
            var data = new Dictionary<string, string>
            {
                {"searchValue",keyword},
            };
            var result = await HttpClientRequest.RequestAsync<SaasResponseBase<QueryMemberModel>>(HttpMethod.Post, UrlHelper.CreateUrl(Consts.ServerAddress, "member/get/member"), JsonConvert.SerializeObject(data), header);
            // Status "0", "2" or "3" turns a found member into a failure with a matching message.
            // For example, mstatus "2" gives Success false and the lost-card message. Any other
            // status, or a null Data, leaves the response as the server sent it.
            if (result.Data?.mstatus == "0")
            {
                result.Success = false;
                result.ReturnMsg = "会员已禁用 ";
            }
            if (result.Data?.mstatus == "2")
            {
                result.Success = false;
                result.ReturnMsg = "会员已挂失";
            }
            if (result.Data?.mstatus == "3")
            {
                result.Success = false;
                result.ReturnMsg = "会员已退卡";
            }
            return result;
        }

        /// <summary>
        /// 查询会员列表
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public async Task<SaasResponseBase<QueryMemberModelList>> SearchMemberList(string keyword)
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Authorization", Global.UserInfo.loginToken);
            var data = new Dictionary<string, string>
            {
                {"searchValue",keyword},
            };
            // Unlike SearchMember, list results are returned without any status filtering.
            return await HttpClientRequest.RequestAsync<SaasResponseBase<QueryMemberModelList>>(HttpMethod.Post, UrlHelper.CreateUrl(Consts.ServerAddress, "member/get/memberList"), JsonConvert.SerializeObject(data), header);
        }
    }
}
