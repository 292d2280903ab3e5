/*
 * Special-price product entry keyed by product and spec ID. Limit, period count and price are
 * decimals, so fractional values are kept as given.
 */
namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class PlusMemberPriceProductsItem
    {
        public string barCode { get; set; }
        public decimal limitNumber { get; set; }
        public decimal periodNumber { get; set; }
        public string pname { get; set; }
        public long productId { get; set; }
        public long specId { get; set; }
        public decimal specialPrice { get; set; }
    }
}
