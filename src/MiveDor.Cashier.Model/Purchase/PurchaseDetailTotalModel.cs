/*
 * Holds one flat row of purchase detail values: identifying text, product, spec and unit names,
 * quantities, prices, amounts and a profit rate, with both dates kept as strings. It has no logic,
 * and every member is a plain auto-property.
 */
namespace MiveDor.Cashier.Model.Purchase
{
    public class PurchaseDetailTotalModel
    {
        public int Number { get; set; }

        public string barCode { get; set; }

        public string subNo { get; set; }

        public string productName { get; set; }
        public string specName { get; set; }
        public string unitName { get; set; }  

        public decimal stockQuantity { get; set; }

        /// <summary>
        /// Although their names end in String, these members hold decimal values, not text.
        /// </summary>
        public decimal OrderQuantityString { get; set; }

        public decimal QuantityString { get; set; }

        public decimal DifferenceQuantity { get; set; }

        public decimal SendQuantityString { get; set; }

        public decimal PriceSting { get; set; }

        public decimal Amount { get; set; }

        public decimal SalePriceString { get; set; }

        public decimal RetailPriceAmount { get; set; }

        public decimal vipPriceString { get; set; }

        public decimal profitRate { get; set; }

        public string createDate { get; set; }

        public string expiryDate { get; set; }
    }
}
