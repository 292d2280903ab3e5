/*
 * JSON request body carrying string ids under specList; the list is omitted from serialized JSON
 * while it is null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Product.Model.Request.PackReq
{
    public class DeleteSpecReq
    {
        /// <summary>
        /// 规格id
        /// </summary>
        [JsonProperty("specList", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> SpecList { get; set; }
    }
}
