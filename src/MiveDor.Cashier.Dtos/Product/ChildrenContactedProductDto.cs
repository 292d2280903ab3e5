/*
 * Groups a list of contact and product pairs under one parent id; plain data with no logic.
 */
namespace MiveDor.Cashier.Dtos.Product
{
    public class ChildrenContactedProductDto
    {
        public System.Collections.Generic.List<ContactedProductDto> Children
        {
            get;
            set;
        }

        public long ParentId { get; set; }
    }
}
