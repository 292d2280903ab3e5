/*
 * Abstract base that gives product id, spec id and barcode to product-bound models such as label
 * print items.
 */
namespace MiveDor.Cashier.Service.ServerApi.Model.Product.Item
{
    public abstract class ApiQualifiedProduct
    {
        public long productId { get; set; }

        public long specId { get; set; }

        public string barCode { get; set; }
    }
}
