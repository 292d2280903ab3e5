/*
 * Adds a product to the sale by its barcode string.
 */
namespace MiveDor.Cashier.Interfaces.Product
{
    /// <summary>
    /// 商品操作
    /// </summary>
    public interface IProduct
    {
        void AddProduct(string barCode);
    }
}
