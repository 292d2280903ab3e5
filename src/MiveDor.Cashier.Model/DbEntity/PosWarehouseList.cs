/*
 * A warehouse row registered through DownloadDataMeta with a download path and a tenant data
 * scope. It holds contact details, code, name, status and audit strings, and every member is a
 * plain property.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.Sync;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// DataScope is set to EnumDataScope.Tenant here, whereas PosViceScreenAd sets no scope.
    /// </summary>
    [DownloadDataMeta(DataCode = "Warehouse", DataName = "仓库信息", ApiPath = "warehouse/incremental/download/list", DataScope = EnumDataScope.Tenant)]
    public class PosWarehouseList : DownloadItem
    {
        public string Address { get; set; }
        public string Contacts { get; set; }
        public string Description { get; set; }
        public string Memo { get; set; }
        public string Phone { get; set; }
        public string StoreID { get; set; }
        public string Wcode { get; set; }
        public string Wname { get; set; }
        /// <summary>
        /// The status is kept as a string, not as an enum or a number.
        /// </summary>
        public string Wstatus { get; set; }
        public string TenantID { get; set; }
        public bool DeleteFlag { get; set; }
        public string createuser { get; set; }
        public string createDate { get; set; }
        public string modifyuser { get; set; }
    }
}
