/*
 * Pairs a PLUS member discount amount with gift lines, each a ProductListItem keyed by spec.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    public class PLUSMemberSendProduct
    {
        public decimal plusMemberDiscountAmount { get; set; }
        public List<ProductListItem> productList { get; set; }
    }
}
