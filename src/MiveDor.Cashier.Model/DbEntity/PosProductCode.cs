/*
 * Maps an extra barcode to a product and spec for a tenant and store. It derives from DownloadItem
 * and carries DownloadDataMeta, which gives its data code, name and API path; DeleteFlag marks
 * codes as removed.
 */
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model.Sync;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 商品多条码（pos_product_code），扫码销售时由条码找商品
    /// </summary>
    [DownloadDataMeta(DataCode = "ProductCode", DataName = "商品条码", ApiPath = "product-code/incremental/download/list")]
    public class PosProductCode : DownloadItem
    {
        public long TenantId { get; set; }

        public long StoreId { get; set; }

        public long ProductID { get; set; }

        public long SpecID { get; set; }

        //条码
        public string Barcode { get; set; }

        public bool DeleteFlag { get; set; }
    }
}
