/*
 * Defines generic cloud response wrappers on top of ProductResBase and the result types of an
 * image search. ProductResBase<T> exposes a typed data payload, while ProductStockResBase<T> keeps
 * data as raw text and parses it into a list on demand.
 */
using Newtonsoft.Json;
using Product.Model.Response.PackRes;
using MiveDor.Cashier.Common.Http;
using System;
using System.Collections.Generic;

namespace Product.Model.Response
{
    /// <summary>
    /// 云端接口返回公共类
    /// </summary>
    public class ProductResBase<T> : ProductResBase
    {
        [JsonProperty("data")]
        public T Data { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft matches it by its own name, ResponseData.
        /// </summary>
        public List<ProductResponse> ResponseData { get; set; }
    }

    /// <summary>
    /// 库存增量同步下载 响应
    /// </summary>
    public class ProductStockResBase<T> : ProductResBase
    {
        [JsonProperty("data")]
        public string Data { get; set; }

        /// <summary>
        /// Each read calls ConvertList and parses Data again; store the result if it is used more
        /// than once.
        /// </summary>
        [JsonIgnore]
        public List<T> DataList { get { return ConvertList(); } }

        public List<T> ConvertList()
        {
            // Only text whose first non-blank characters are "[{" is parsed: an empty array "[]",
            // an object, a primitive array, or "[ {" with inner whitespace all yield an empty
            // list.
            if (!string.IsNullOrEmpty(Data) && Data.TrimStart().StartsWith("[{"))
            {
                // Text that starts with "[{" but is malformed still reaches here, and
                // DeserializeObject throws.
                return JsonConvert.DeserializeObject<List<T>>(Data);
            }
            else
            {
                return new List<T>();
            }
        }
    }
    public class SearchImgResult
    {
        /// <summary>
        /// 信息描述
        /// </summary>
        public string resultMag { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string searchName { get; set; }

        /// <summary>
        /// 搜索到情况
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public List<CommodityPubImg> list { get; set; }
    }
    /// <summary>
    /// 图库数据
    /// </summary>
    public class CommodityPubImg
    {
        public string searchName { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string code { get; set; }
 
        /// <summary>
        /// 数据库类型
        /// </summary>
        public int databaseType { get; set; }


        public bool standard { get; set; }

        /// <summary>
        /// ai生成图片
        /// </summary>
        public bool aiPainting { get; set; }

        /// <summary>
        /// 图片链接
        /// </summary>
        public string url { get; set; }

    }
    /// <summary>
    /// 商家进货价查询请求
    /// </summary>
    public class SupplierListResult : ProductResBase
    {
        /// <summary>
        /// 供应商分页数据
        /// </summary>
        public List<InvSupplierVo> SupplierList { get; set; }
    }
}
