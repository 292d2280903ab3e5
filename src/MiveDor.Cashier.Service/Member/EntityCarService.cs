/*
 * Reads member-card-making settings from the server through three static GET calls, each sending
 * ShareData.Token to Consts.ServerAddress. None of them catches exceptions, so HTTP or JSON errors
 * reach the caller. Each falls back to a default value when the reply is null.
 */
using Newtonsoft.Json;
using NLog;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.EntityCardModel;
using MiveDor.Cashier.Model.Member.EntityCard;
using MiveDor.Cashier.Service.Common.Db;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.Member
{
    public class EntityCarService
    {

        /// <summary>
        /// 服务器判断,是否开启实体卡加载圈
        /// </summary>
        /// <returns></returns>
        public static bool BusinessCardPrinting()
        {
            // Stays false when there is no reply; the server code is not checked, so the data
            // value of any parsed reply is returned.
            bool flag = false;
            var rr = HttpHelper.HttpGetRequest(new GetRequestParameter
            {
                AuthorizationPar = ShareData.Token,
                ServiceAddress = Consts.ServerAddress,
                Url = "/memberCardMake/checkMemberCardMake",
            });
            if (rr!=null)
            {
                // Deserialized only when a reply exists, so JsonConvert is never handed a null
                // string.
                var response = JsonConvert.DeserializeObject<HttpReturnData<bool>>(rr);
                if (response != null)
                {
                    flag = response.data;
                }
            }
            return flag;
        }
        /// <summary>
        /// 获取实体卡设置
        /// </summary>
        /// <returns></returns>
        public static MemberCardMakeModel GetMemberCardMakeList()
        {
            // The default empty settings survive only a null reply; a parsed reply replaces them
            // with data even when data is null.
            var data = new MemberCardMakeModel();
            var rr = HttpHelper.HttpGetRequest(new GetRequestParameter
            {
                AuthorizationPar = ShareData.Token,
                ServiceAddress = Consts.ServerAddress,
                Url = "/memberCardMake/list",
            });
            if (rr != null)
            {
                var response = JsonConvert.DeserializeObject<HttpReturnData<MemberCardMakeModel>>(rr);
                if (response != null)
                {
                    data = response.data;
                }
            }
            return data;
        }
        /// <summary>
        /// 获取卡号
        /// </summary>
        /// <param name="type">1=查询配卡型设备起始卡号，2=领取实体卡，3=制卡</param>
        /// <returns></returns>
        public static MemberCardNoModel GetMemberCardMakeDetail(string type)
        {
            // Unlike the settings call, a null data field keeps the empty default, so a call that
            // does not throw never returns null.
            MemberCardNoModel memberCardNo = new MemberCardNoModel();
            // type is appended as is; for example, type 3 sends ?type=3.
            var rr = HttpHelper.HttpGetRequest(new GetRequestParameter
            {
                AuthorizationPar = ShareData.Token,
                ServiceAddress = Consts.ServerAddress,
                Url = "/member/pos/getMemberCardNo",
                ParameterValue = "?type=" + type
            });
            if (rr != null)
            {
                var response = JsonConvert.DeserializeObject<HttpReturnData<MemberCardNoModel>>(rr);
                if (response != null && response.data != null)
                {
                    memberCardNo = response.data;
                }
            }
            return memberCardNo;
        }
    }
}
