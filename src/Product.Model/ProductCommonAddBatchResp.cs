/*
 * Describes the reply to a batch product add: ProductCommonAddBatchResp carries a list of batch
 * entries, each an id plus ProductResponse records, and an AddProductResultBean with the failed
 * ids and a message.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
namespace Product.Model
{
    /// <summary>
    /// 新增商品返回参数
    /// </summary>
    public class AddProductResultBean
    {
        /// <summary>
        /// 失败商品ID
        /// </summary>
        [JsonProperty("failIdList", NullValueHandling = NullValueHandling.Ignore)]
        public string[] FailIdList { get; set; }
        /// <summary>
        /// 信息
        /// </summary>
        [JsonProperty("msg", NullValueHandling = NullValueHandling.Ignore)]
        public string Msg { get; set; }
    }

    /// <summary>
    /// 响应数据
    /// </summary>
    public class productAddBatchDataRespList
    {
        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// Holds the dataId and tableName pairs for this entry; since no JsonProperty attribute is
        /// set here, the JSON keys are the property names as written.
        /// </summary>
        public List<ProductResponse> productAddDataRespList { get; set; }
    }
    /// <summary>
    /// 新增商品返回模型
    /// </summary>
    public class ProductCommonAddBatchResp
    {
        public List<productAddBatchDataRespList> productAddBatchDataRespList { get; set; }
        /// <summary>
        /// 额外返回参数
        /// </summary>
        public AddProductResultBean addProductResultBean { get; set; }
    }
}
