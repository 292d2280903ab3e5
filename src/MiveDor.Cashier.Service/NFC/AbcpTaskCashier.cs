/*
 * Starts an NFC cashier service call and reads the barcode from its reply. Execute first builds
 * the inner parameters, which carry only the amount. It wraps them into the service parameters and
 * hands them to BPAPIStartService along with two callbacks. The second callback unpacks the nested
 * reply in three levels: result, then extInfo, then code, barCode and codeType. AbcpJsonGetString
 * and AbcpJsonGetInt each deserialize the JSON text they are given, so every nested level is
 * parsed again from its own text.
 */
using NLog;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.Abcp;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.NFC
{
    public class AbcpTaskCashier
    {
        public void Execute()
        {
            // 设置服务参数
            string internalParams = SetInternalParams();
            // The inner parameters are already JSON text, so they go into "params" as a string
            // value, not as a nested object, and the receiver must parse that field a second time.
            string serviceParams = SetServiceParams(internalParams);

            // The first callback is the process callback and has an empty body; only the result
            // callback reads the reply.
            BPAPIStartService("ABCP_APPLICATION_APPID", "BPaaSCashier", serviceParams,
                (code, subCode, subMsg, result) =>
                {
                },
                (code, subCode, subMsg, result) =>
                {
                    if (code == (int)ResultCode.SUCCESS)
                    {
                        // A nested object read through AbcpJsonGetString comes back as its JSON
                        // text, because Newtonsoft stores it as a JObject whose ToString writes
                        // JSON. That text is why it can be passed straight into the next lookup.
                        string extInfoData = AbcpJsonGetString(result, "result");
                        string extInfo = AbcpJsonGetString(extInfoData, "extInfo");

                        // A reply with no "code" key reads as 0 here.
                        int extCode = AbcpJsonGetInt(extInfo, "code");
                        if (extCode == (int)ResultCode.SUCCESS)
                        {
                            string barCode = AbcpJsonGetString(extInfo, "barCode");
                            // Only the exact codeType text "nfccashier" counts as an NFC payment;
                            // any other value, or a missing key (null), gives false.
                            bool isNFCPayment = AbcpJsonGetString(extInfo, "codeType") == "nfccashier";
                        }
                    }
                });
        }

        private string SetInternalParams()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "amount", "0.01" }
            });
        }

        private string SetServiceParams(string internalParams)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "bpaasExecutor", "nfc" },
                { "page", "cashier" },
                { "operateType", "show" },
                { "__bpaas_ipc_timeout__", 300000L },
                { "params", internalParams }
            });
        }

        /// <summary>
        /// Returns null when the key is absent.
        /// </summary>
        private string AbcpJsonGetString(string json, string key)
        {
            Dictionary<string, object> dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            if(dict.ContainsKey(key))
            {
                return dict[key].ToString();
            }
            return null;
        }

        /// <summary>
        /// Newtonsoft deserializes JSON integers into object slots as long, so Convert.ToInt32
        /// narrows them here. A missing key yields 0.
        /// </summary>
        private int AbcpJsonGetInt(string json, string key)
        {
            Dictionary<string, object> dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            if (dict.ContainsKey(key))
            {
                return Convert.ToInt32(dict[key]);
            }
            return 0;
        }

        private void BPAPIStartService(string appId, string serviceName, string serviceParams, Action<int, string, string, string> processCallback, Action<int, string, string, string> resultCallback)
        {
        }
    }
}
