/*
 * Holds one member address record as carried in JSON, with each property bound by Newtonsoft.Json
 * to the key named in its JsonProperty attribute; the type has no logic, so values arrive exactly
 * as serialized.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Enum;

namespace MiveDor.Cashier.Model
{
    public class MemberAddressVosItem
    {
        [JsonProperty("id")]
        public long id { get; set; }

        [JsonProperty("tenantId")]
        public string tenantId { get; set; }

        [JsonProperty("createUserId")]
        public string createUserId { get; set; }

        /// <summary>
        /// Dates are kept as the raw JSON strings; nothing here parses or checks their format.
        /// </summary>
        [JsonProperty("createDate")]
        public string createDate { get; set; }

        [JsonProperty("modifyUserId")]
        public string modifyUserId { get; set; }

        [JsonProperty("modifyDate")]
        public string modifyDate { get; set; }

        [JsonProperty("memberId")]
        public string memberId { get; set; }

        [JsonProperty("contactName")]
        public string contactName { get; set; }

        [JsonProperty("contactMobile")]
        public string contactMobile { get; set; }

        /// <summary>
        /// Gender and selected are decimal, so a JSON null for either cannot be stored and
        /// Newtonsoft.Json fails the deserialization, while a missing key leaves 0.
        /// </summary>
        [JsonProperty("gender")]
        public decimal gender { get; set; }

        [JsonProperty("provinceId")]
        public string provinceId { get; set; }

        [JsonProperty("cityId")]
        public string cityId { get; set; }

        [JsonProperty("cityName")]
        public string cityName { get; set; }

        [JsonProperty("countyId")]
        public string countyId { get; set; }

        [JsonProperty("streetId")]
        public string streetId { get; set; }

        [JsonProperty("detailAddress")]
        public string detailAddress { get; set; }

        [JsonProperty("fullAddress")]
        public string fullAddress { get; set; }

        [JsonProperty("selected")]
        public decimal selected { get; set; }
    }
}
