/*
 * Holds a tenant's supplier number and name. Like PosProductCode, it derives from DownloadItem and
 * carries DownloadDataMeta with its own data code and API path; DeleteFlag marks removed
 * suppliers.
 */
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model.Sync;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 供应商（pos_supplier）
    /// </summary>
    [DownloadDataMeta(DataCode = "Supplier", DataName = "供应商", ApiPath = "supplier/incremental/download/list")]
    public class PosSupplier : DownloadItem
    {
        public long TenantId { get; set; }

        //供应商编号
        public string Sno { get; set; }

        //供应商名称
        public string Sname { get; set; }

        public bool DeleteFlag { get; set; }
    }
}
