/*
 * Request bodies for adding and deleting product categories, serialized with Newtonsoft.Json under
 * the lower-camel names given in each JsonProperty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Product.Model
{
    /// <summary>
    /// With NullValueHandling.Ignore, any property left null here, such as Level1Id or PcLevel, is
    /// omitted from the JSON instead of being written as null.
    /// </summary>
    public class ProductCategoryAddReq
    {
        /// <summary>
        /// 商品分类
        /// </summary>
        [JsonProperty("categoryVoList",NullValueHandling = NullValueHandling.Ignore)]
        public List<ProductCategoryVo> CategoryVoList { get; set; }

        /// <summary>
        /// 上一级分类id
        /// </summary>
        [JsonProperty("level1Id",NullValueHandling = NullValueHandling.Ignore)]
        public string Level1Id { get; set; }

        /// <summary>
        /// 类别
        /// </summary>
        [JsonProperty("pcLevel",NullValueHandling = NullValueHandling.Ignore)]
        public long? PcLevel { get; set; }
    }

    public class ProductCategoryVo
    {
        /// <summary>
        /// 名称（长度10）
        /// </summary>
        [JsonProperty("pcName",NullValueHandling = NullValueHandling.Ignore)]
        public string PcName { get; set; }

        /// <summary>
        /// 显示顺序
        /// </summary>
        [JsonProperty("showNumber",NullValueHandling = NullValueHandling.Ignore)]
        public long? ShowNumber { get; set; }
    }

    /// <summary>
    /// Id is a non-nullable long, so the ignore setting never applies and an unset Id is sent as 0.
    /// </summary>
    public class ProductCategoryDelReq
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long Id { get; set; }
    }
}
