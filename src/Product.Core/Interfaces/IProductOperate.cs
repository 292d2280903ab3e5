/*
 * Contract with three parameterless actions for adding, batch adding and packing products.
 */
namespace Product.Core.Interfaces
{
    public interface IProductOperate
    {
        void AddProduct();
        void AddBetchProduct();
        void PackingMainView();
    }
}
