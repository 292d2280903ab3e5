/*
 * Describes one page of goods-library entries for Newtonsoft.Json: a page wrapper that holds a
 * last-page marker and the item list, and the item type it contains. Every mapped member uses
 * NullValueHandling.Ignore. On serializing, null members are left out of the JSON. On
 * deserializing, JSON nulls are skipped, so the property keeps its default value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Product.Model.Response
{
    /// <summary>
    /// IsLastPage is a nullable long rather than a bool, so the JSON carries this marker as a
    /// number. Both members stay null when their keys are absent.
    /// </summary>
    public class BaseSlideListOpenCloudGoodsLibraryResp
    {
        //是否是最后一页
        [JsonProperty("isLastPage", NullValueHandling = NullValueHandling.Ignore)]
        public long? IsLastPage { get; set; }

        //轮播数据数组
        [JsonProperty("slideList", NullValueHandling = NullValueHandling.Ignore)]
        public List<OpenCloudGoodsLibraryResp> SlideList { get; set; }
    }

    /// <summary>
    /// Price is a non-nullable double. Under NullValueHandling.Ignore a JSON null for it is skipped
    /// instead of failing, so it reads as 0. MadeIn is mapped to the snake_case key made_in, while
    /// every other key is camelCase.
    /// </summary>
    public class OpenCloudGoodsLibraryResp
    {
        //商品条码
        [JsonProperty("barcode", NullValueHandling = NullValueHandling.Ignore)]
        public string Barcode { get; set; }

        //品牌id
        [JsonProperty("brandId", NullValueHandling = NullValueHandling.Ignore)]
        public long? BrandId { get; set; }

        //品牌名称
        [JsonProperty("brandName", NullValueHandling = NullValueHandling.Ignore)]
        public string BrandName { get; set; }

        //产地
        [JsonProperty("made_in", NullValueHandling = NullValueHandling.Ignore)]
        public string MadeIn { get; set; }

        //商品名称
        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        //价格
        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
        public double Price { get; set; }

        //规格
        [JsonProperty("spec", NullValueHandling = NullValueHandling.Ignore)]
        public string Spec { get; set; }

        //商品id
        [JsonProperty("startId", NullValueHandling = NullValueHandling.Ignore)]
        public long? StartId { get; set; }

        //单位id
        [JsonProperty("unitId", NullValueHandling = NullValueHandling.Ignore)]
        public long? UnitId { get; set; }

        //单位名称
        [JsonProperty("unitName", NullValueHandling = NullValueHandling.Ignore)]
        public string UnitName { get; set; }

        //类目
        [JsonProperty("category", NullValueHandling = NullValueHandling.Ignore)]
        public string Category { get; set; }
    }   
}
