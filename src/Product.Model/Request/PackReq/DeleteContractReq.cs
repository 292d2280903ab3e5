/*
 * JSON request body listing string ids under contractList; the list is left out of serialized
 * output while it is null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Product.Model.Request.PackReq
{
    public class DeleteContractReq
    {
        /// <summary>
        /// 套盘关系id
        /// </summary>
        [JsonProperty("contractList", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> ContractList { get; set; }
    }
}
