/*
 * Lists the spec ids for a PLU update; a null list is omitted from the JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Product.Model.Request
{
    public class ProductPluUpdateReq
    {
        /// <summary>
        /// 商品规格id
        /// </summary>
        [JsonProperty("specIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> SpecIds { get; set; }
    }
}
