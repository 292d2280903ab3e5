/*
 * Posts coin purse deposit and expense requests to the server with the caller's token. Both
 * methods send the model as JSON and differ only in the endpoint path. Each returns (true, "")
 * when the reply's code is 200. Any other code returns false together with the reply's "msg" text.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.PayMentModel;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerService;
using System;

namespace MiveDor.Cashier.Service.Pay
{
    public class CoinPurseService
    {
        public static Tuple<bool, string> DepositChangePurse(CoinPurseDepositModel coinPurseDeposit, string token)
        {
            var result = HttpHelper.HttpWebApiPost(new PostRequestParameter()
            {
                AuthorizationPar = token,
                IsAuthorization = true,
                ServiceAddress = Consts.ServerAddress,
                ReqAddress = "/member/depositChangePurse",
                ReqEntity = JsonConvert.SerializeObject(coinPurseDeposit),
            }, true, false);
            // The reply is parsed only to read its code. Item2 stays an empty string on success so
            // callers can show it without a null check.
            var obj = JsonConvert.DeserializeObject<HttpReturnData<string>>(result);
            if (obj.code == 200)
            {
                return Tuple.Create(true, "");
            }
            else
            {
                // The message is read from the raw reply text, not from the parsed object.
                var msg = CommonMethods.GetJsonDataValue<string>(result, "msg");
                return Tuple.Create(false, msg);
            }
        }

         /// <summary>
         /// Mirrors DepositChangePurse step for step, posting to the expense endpoint instead.
         /// </summary>
         public static Tuple<bool, string> ExpendChangePurse(CoinPurseDepositModel coinPurseDeposit, string token)
        {
            var result = HttpHelper.HttpWebApiPost(new PostRequestParameter()
            {
                AuthorizationPar = token,
                IsAuthorization = true,
                ServiceAddress = Consts.ServerAddress,
                ReqAddress = "/member/expendChangePurse",
                ReqEntity = JsonConvert.SerializeObject(coinPurseDeposit),
            }, true, false);
            var obj = JsonConvert.DeserializeObject<HttpReturnData<string>>(result);
            if (obj.code == 200)
            {
                return Tuple.Create(true, "");
            }
            else
            {
                var msg = CommonMethods.GetJsonDataValue<string>(result, "msg");
                return Tuple.Create(false, msg);
            }
        }
    }
}
