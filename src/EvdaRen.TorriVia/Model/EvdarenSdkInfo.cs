using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvdaRen.TorriVia.Model
{
    /// <summary>
    /// 公共响应
    /// </summary>
    public class PublicReply
    {
        /// <summary>
        /// 响应码
        /// </summary>
        [JsonProperty("code")]
        public ReplyCodeType Code { get; set; }

        /// <summary>
        /// 响应消息
        /// </summary>
        [JsonProperty("msg")]
        public string Msg { get; set; }
    }

    /// <summary>
    /// 商品信息
    /// </summary>
    public class PluInfo
    {
        /// <summary>
        /// 商品编码(条码)
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// 商品状态信息
    /// </summary>
    public class PluStatusInfo
    {
        /// <summary>
        /// 商品
        /// </summary>
        [JsonProperty("plu")]
        public PluInfo Plu { get; set; }

        /// <summary>
        /// 是否在售
        /// </summary>
        [JsonProperty("isSale")]
        public bool IsSale { get; set; }

        /// <summary>
        /// 是否锁定
        /// </summary>
        [JsonProperty("isLock")]
        public bool IsLock { get; set; }
    }

    /// <summary>
    /// 商品销售信息
    /// </summary>
    public class PluSaleInfo
    {
        /// <summary>
        /// 商品条码
        /// </summary>
        [JsonProperty("barCode")]
        public string BarCode { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        [JsonProperty("price")]
        public decimal Price { get; set; }

        /// <summary>
        /// 价格类型
        /// </summary>
        [JsonProperty("priceUnit")]
        public PriceUnitType PriceUnit { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        [JsonProperty("salePrice")]
        public decimal SalePrice { get; set; }

        /// <summary>
        /// 销售数量(重量)
        /// </summary>
        [JsonProperty("sales")]
        public decimal Sales { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        [JsonProperty("amount")]
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// 店铺信息
    /// </summary>
    public class ShopBaseInfo
    {
        /// <summary>
        /// 店铺名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        [JsonProperty("phone")]
        public string Phone { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        [JsonProperty("contact")]
        public string Contact { get; set; }
    }

    /// <summary>
    /// 激活信息
    /// </summary>
    public class ActivateInfo
    {
        /// <summary>
        /// 激活码
        /// </summary>
        [JsonProperty("cdKey")]
        public string CdKey { get; set; }

        /// <summary>
        /// 店铺信息
        /// </summary>
        [JsonProperty("shopInfo")]
        public ShopBaseInfo ShopInfo { get; set; }
    }
}
