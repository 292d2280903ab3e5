/*
 * Product info with a time-bounded special price. FinalSalePrice returns SpecialPrice whenever
 * HasSpecialPrice holds. HasSpecialPrice only checks that both start and end times are set; it
 * does not compare them with the current time. Example: with SalePrice 10, SpecialPrice 8 and both
 * times set, the result is 8; if either time is null, it is 10.
 */
using MiveDor.Cashier.Dtos.Product;
using System;

namespace MiveDor.Cashier.Model.Product.Item
{
    public class ExtProduct : ProductInfoDto
    {
        /// <summary>
        /// 特价
        /// </summary>
        public decimal SpecialPrice { get; set; }

        /// <summary>
        /// 特价开始时间
        /// </summary>
        public DateTime? SpecialStartTime { get; set; }
        /// <summary>
        /// 特价结束时间
        /// </summary>
        public DateTime? SpecialEndTime { get; set; }

        /// <summary>
        /// 是否有特价
        /// </summary>
        public bool HasSpecialPrice { get { return SpecialStartTime != null && SpecialEndTime != null; } }

        /// <summary>
        /// 最终销售价
        /// </summary>
        public decimal FinalSalePrice
        {
            get
            {
                return HasSpecialPrice ? SpecialPrice : SalePrice;
            }
        }

    }
}
