/*
 * Carries one member level record as deserialized from JSON, with each property bound by
 * Newtonsoft.Json to the key in its attribute and no logic of its own.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Enum;

namespace MiveDor.Cashier.Model
{
    public class MemberLevelsItem
    {
        [JsonProperty("createDate")]
        public string createDate { get; set; }

        [JsonProperty("createUser")]
        public string createUser { get; set; }

        [JsonProperty("discountMode")]
        public string discountMode { get; set; }

        /// <summary>
        /// discountRate is a decimal, so a JSON null here fails deserialization while an absent key
        /// leaves 0; discountMode is kept as the raw string.
        /// </summary>
        [JsonProperty("discountRate")]
        public decimal discountRate { get; set; }

        [JsonProperty("id")]
        public long id { get; set; }

        [JsonProperty("memo")]
        public string memo { get; set; }

        [JsonProperty("mlCode")]
        public string mlCode { get; set; }

        [JsonProperty("mlIntegral")]
        public bool mlIntegral { get; set; }

        [JsonProperty("mlName")]
        public string mlName { get; set; }

        [JsonProperty("mlRecharge")]
        public bool mlRecharge { get; set; }

        [JsonProperty("modifyDate")]
        public string modifyDate { get; set; }

        [JsonProperty("modifyUser")]
        public string modifyUser { get; set; }

        [JsonProperty("onlineType")]
        public bool onlineType { get; set; }

        /// <summary>
        /// tenantId is a long here, unlike the string tenantId of MemberAddressVosItem, so a
        /// non-numeric JSON value cannot be bound and fails deserialization.
        /// </summary>
        [JsonProperty("tenantId")]
        public long tenantId { get; set; }
    }
}
