/*
 * Paged product list request with a store id and an optional selectNew filter.
 */
namespace MiveDor.Cashier.Service.ServerApi.Model.Product
{
    public class UnifiedProductListApiParam : ApiPage
    {
        public bool? selectNew { get; set; }

        public long storeId { get; set; }
    }
}
