using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Serialization.Converter;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 要货商品出库单商品详细
    /// </summary>
    public class DispatchOutOrderDetailsItem : DispatchOrderDetailsItemBase
    {
        /// <summary>
        /// 成本价
        /// </summary>  
        [JsonConverter(typeof(PriceConverter))]
        public decimal costPrice { get; set; }
        /// <summary>
        /// 出库数量
        /// </summary>   
        [JsonConverter(typeof(QuantityConverter))]
        public decimal receiveQuantity { get; set; }
         
    }
}
