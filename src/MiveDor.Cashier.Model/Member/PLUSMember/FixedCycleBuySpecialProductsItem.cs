/*
 * Special-price product entry in PlusSchemeDetail.fixedCycleBuySpecialProducts. Every price field,
 * like quantity, limit and period count, is an int and so holds only whole numbers. The product
 * and spec IDs are ints, whereas FixedCycleProductsItem uses longs for them.
 */
namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class FixedCycleBuySpecialProductsItem
    {
        public string barCode { get; set; }
        //自定义优惠方式类型
        public int firstPreferentialType { get; set; }
        public int limitNumber { get; set; }
        public int memberPrice { get; set; }
        public int number { get; set; }
        public int periodNumber { get; set; }
        public string pname { get; set; }
        public int productId { get; set; }
        public int purchasePrice { get; set; }
        public int salePrice { get; set; }
        public int specId { get; set; }
        public string specName { get; set; }
        //每周期价格
        public int specialPrice { get; set; }
        public string unitName { get; set; }
    }
}
