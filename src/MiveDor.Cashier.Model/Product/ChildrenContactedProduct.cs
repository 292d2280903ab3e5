/*
 * Groups the ContactedProductDto children under the id of one parent product.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Dtos.Product;

namespace MiveDor.Cashier.Model.Product
{
    public class ChildrenContactedProduct
    {
        public long ParentId { get; set; }
        public List<ContactedProductDto> Children { get; set; }
    }
}
