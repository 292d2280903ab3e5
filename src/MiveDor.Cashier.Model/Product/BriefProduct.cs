/*
 * Plain data carrier for one product specification with its product, unit and supplier ids and
 * names; it has no behaviour and raises no change notifications.
 */
namespace MiveDor.Cashier.Model.Product
{
    public class BriefProduct
    {
        public long SpecId { get; set; }
        public string BarCode { get; set; }
        public string SubNo { get; set; }
        public string ProductName { get; set; }
        public long ProductId { get; set; }
        public string SpecName { get; set; }
        public long UnitId { get; set; }
        public string UnitName { get; set; }
        public long SupplierId { get; set; }
        public string SupplierName { get; set; }
    }
}
