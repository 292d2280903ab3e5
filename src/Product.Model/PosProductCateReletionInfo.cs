/*
 * Carries one product-to-category link record as plain auto-properties, with no change
 * notification, so bindings do not see later edits.
 */
namespace Product.Model
{
    public class PosProductCateReletionInfo
    {
        public long Id { get; set; }

        public long StoreId { get; set; }

        public long TenantId { get; set; }

        public long CategoryId { get; set; }
        
        public long SpecId { get; set; }

        public long ProductId { get; set; }
        
        public string CategoryPath { get; set; }

        public int PcType { get; set; }

        public int BuiltIn { get; set; }

        public string PcName { get; set; }

    }
}
