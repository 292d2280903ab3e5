using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace Product.Model.Request
{
    /// <summary>
    /// 商品价格修改
    /// </summary>
    public class UpdateProductPriceReq
    {
        /// <summary>
        /// 商城售价
        /// </summary>
        [JsonProperty("mallSalePrice", NullValueHandling = NullValueHandling.Ignore)]
        public Double? MallSalePrice { get; set; }

        /// <summary>
        /// 商城VIP价
        /// </summary>
        [JsonProperty("mallVipPrice", NullValueHandling = NullValueHandling.Ignore)]
        public Double? MallVipPrice { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        [JsonProperty("productId", NullValueHandling = NullValueHandling.Ignore)]
        public long ProductId { get; set; }

        /// <summary>
        /// 进价
        /// </summary>
        [JsonProperty("purPrice", NullValueHandling = NullValueHandling.Ignore)]
        public decimal PurPrice { get; set; }

        /// <summary>
        /// 销售价
        /// </summary>
        [JsonProperty("salePrice", NullValueHandling = NullValueHandling.Ignore)]
        public decimal SalePrice { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        [JsonProperty("vipPrice", NullValueHandling = NullValueHandling.Ignore)]
        public decimal VipPrice { get; set; }
    }
}
