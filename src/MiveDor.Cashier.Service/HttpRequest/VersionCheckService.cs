/*
 * Asks the update service whether a newer client version exists. It builds a request holding the
 * current version and a fresh trace number, then identifies the device by terminal number or, if
 * that is blank or whitespace, by MAC address. The request is signed with KeySign using the fixed
 * token and posted as JSON, and the response is returned as an UpdateInfoModel.
 */
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Model.CheckUpdate;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Service.HttpRequest
{
    public class VersionCheckService : BaseService,IVersionCheckService
    {
        private readonly string token = "YOUR_UPDATE_SERVICE_TOKEN";
        private readonly string branchNo = "10000040";

        public async Task<UpdateInfoModel> PC_CheckUpdate(string version, string mac)
        {
            var iv = new Dictionary<string, string>()
            {
                {"api_version","100"},
                {"branch_no",branchNo},
                {"trace_no",Guid.NewGuid().ToString("N")},
                {"cur_version",version},
            };
            //如果终端机编号为空，则使用mac，otherwise使用终端机编号
            if (!string.IsNullOrWhiteSpace(PosInfo.TerminalNo))
                iv.Add("terminal_no", PosInfo.TerminalNo);
            else
                iv.Add("terminal_mac", mac);
            // key_sign is added after every other field, so that the signature is computed over
            // all of them.
            iv.Add("key_sign", KeySign(iv, token));
            return await MiveDorHttpClient.LcPostAsync<UpdateInfoModel>(UrlHelper.CreateUrl(ApplicationConfig.VersionCheckAddress, "api/device/checkupdate"), JsonConvert.SerializeObject(iv));
        }
    }


}
