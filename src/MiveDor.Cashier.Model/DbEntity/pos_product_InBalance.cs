/*
 * Maps a product to a scale with its barcode, code on the balance, unit, prices, category,
 * validity days, weighing mode, label and spec id. Every member is a plain property, and weightWay
 * starts at 1.
 */
using MiveDor.Cashier.Infrastructure;

namespace MiveDor.Cashier.Model.DbEntity
{
   public class pos_product_InBalance
    {
        public long id { get; set; }
        public long balanceId { get; set; }
        public string hotKey { get; set; }
        public string productBarCode { get; set; }
        public string inBalanceCode { get; set; }
        public string prodtceName { get; set; }
        public string productUnit { get; set; }
        /// <summary>
        /// productUnitId is a long, while productId and productCatorgryId are strings.
        /// </summary>
        public long productUnitId { get; set; }
        public decimal salePrice { get; set; }
        public decimal vipPrice { get; set; }
        public string productCatorgryId { get; set; }
        public string productId { get; set; }
        /// <summary>
        /// 计算有效期时间
        /// </summary>
        public int validDays { get; set; }
        /// <summary>
        /// deleteFlag is a plain bool that defaults to false.
        /// </summary>
        public bool deleteFlag { get; set; }
        /// <summary>
        /// 称重方式
        /// 1 克重模式 2 件重模式
        /// </summary>
        public int weightWay { get; set; } = 1; // 默认克重模式

        /// <summary>
        /// 人工称重的标签
        /// </summary>
        public string labelNo { get; set; }

        /// <summary>
        /// 多规格商品的单品ID
        /// </summary>
        public long SpecId { get; set; }
    }
}
