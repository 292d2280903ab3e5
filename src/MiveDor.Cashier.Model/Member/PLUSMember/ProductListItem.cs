/*
 * Gift line in PLUSMemberSendProduct: a product spec ID and its gift quantity.
 */
namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class ProductListItem
    {
        public long specId { get; set; }
        public int giftQuantity { get; set; }
    }
}
