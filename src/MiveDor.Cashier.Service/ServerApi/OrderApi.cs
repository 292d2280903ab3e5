/*
 * Uploads a closed shift's summary to the server. The shift log and its payment items are
 * converted to the upload model, serialised to JSON and posted with the shared token to the
 * shift-ticket endpoint at Consts.ServerAddress. The outcome is reported only as true or false.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model.Api;
using System;
using System.Collections.Generic;
using System.Windows;

namespace MiveDor.Cashier.Service.ServerApi
{
    public class OrderApi
    {
        public bool UploadShiftLog(PosShiftLog shiftLog, List<ShiftItem> shiftItems)
        {
            ShiftTicketsUploadModelV2 model = EntityConverter.ToShiftTicketsUploadModelV2(shiftLog, shiftItems);
            PostRequestParameter parameter = new PostRequestParameter
            {
                AuthorizationPar = ShareData.Token,
                IsAuthorization = true,
                ServiceAddress = Consts.ServerAddress,
                ReqAddress = "user/v2/pos/shiftticket",
                ReqEntity = JsonConvert.SerializeObject(model)
            };
            string reqResult = HttpHelper.HttpWebApiPost(parameter, true, true);
            if (!string.IsNullOrEmpty(reqResult))
            {
                var respones = JsonConvert.DeserializeObject<ApiCommonResponse>(reqResult);
                // Only a reply whose code, as text, is exactly 200 counts as uploaded; an empty
                // reply, a body that deserialises to null or any other code returns false.
                if (respones != null && "200".Equals(respones.code.ToString()))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
