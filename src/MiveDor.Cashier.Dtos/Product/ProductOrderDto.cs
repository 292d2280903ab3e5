/*
 * Holds one stored pending business order, whose content is kept as JSON text.
 */
using System;

namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 商品业务挂单（pos_product_OrderList），Value为挂单内容的Json
    /// </summary>
    public class ProductOrderDto
    {
        /// <summary>
        /// Defaults to 0 until set.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 业务类型（OrderEnum）
        /// </summary>
        public int BusinessType { get; set; }

        /// <summary>
        /// 挂单内容（Json）
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime CreateDate { get; set; }
    }
}
