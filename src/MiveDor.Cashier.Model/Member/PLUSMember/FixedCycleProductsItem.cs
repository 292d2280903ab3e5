/*
 * Entry in PlusSchemeDetail.fixedCycleProducts naming a product spec and a quantity. Product and
 * spec IDs are longs, unlike the int IDs in FixedCycleBuySpecialProductsItem.
 */
namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class FixedCycleProductsItem
    {
        public string barCode { get; set; }

        public int number { get; set; }

        public string pname { get; set; }

        public long productId { get; set; }

        public long specId { get; set; }

        public string specName { get; set; }

        public string unitName { get; set; }
    }
}
