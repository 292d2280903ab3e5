/*
 * Describes the merchant access request. It has top-level snake_case fields and a string payload
 * in data, with the typed AccessQueryReq kept beside it. The file also defines small bodies for
 * fetching an SMS by id and for binding a merchant.
 */
using Newtonsoft.Json;

namespace MiveDor.Cashier.Model.RequestParam.Login
{
    public class MerchantAccessRequest
    {
        public string api_ver { get; set; }//	接口版本	是	2.0.0
        public string key_sign { get; set; }//	接口加密串	是	参数安全签名值，此字段签名值生成规则：MD5(源数据_data(不区分大小写) + time_sign + package_name + app_serect + sys_ n o)
        public string pos_no { get; set; }//	pos机具号	是	
        public string request_source { get; set; }//	交易发起方	是	业务系统名称or商户
        public int sign_type { get; set; }
        public string source_sys { get; set; }//	发起方来源系统	是	openapi
        public string sys_no { get; set; }//	系统号	是
        public string terminal_no { get; set; }//	终端号	是	
        public string trace_no { get; set; }//	终端流水号	是	进入系统的唯一流水号yyyyMMddHHmmssSSSXXXXXXXXX
        public string user_id { get; set; }

        public string data { get; set; }

        /// <summary>
        /// JsonIgnore keeps DataObj out of the serialized JSON, so whatever should be sent has to
        /// be placed in the data string.
        /// </summary>
        [JsonIgnore]
        public AccessQueryReq DataObj { get; set; }
    }

    public class AccessQueryReq
    {
        public string version { get; set; }
        public string deviceType { get; set; }
        public string deviceMac { get; set; }
        public string deviceVersion { get; set; }
        public long storeId { get; set; }
        public long tenantId { get; set; }
        public string traceNo { get; set; }
        public long userId { get; set; }
    }

    public class GetSmsReq
    {
        public long id { get; set; }
    }

    /// <summary>
    /// Uses PascalCase names, unlike the other classes here, so JSON built from it carries those
    /// exact names unless a naming setting changes them.
    /// </summary>
    public class BindingMerchant
    {
        public long VelvebexMerchantNo { get; set; }

        public long Id { get; set; }

        public string AuthCode { get; set; }

        public long TenantId { get; set; }

        public long StoreId { get; set; }
    }
}
