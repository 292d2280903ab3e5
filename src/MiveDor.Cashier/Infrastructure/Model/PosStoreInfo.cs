/*
 * Store record pulled by incremental download. DownloadDataMeta tags the type with a data code,
 * display name and API path, and DownloadItem supplies ID and modifyDate. The properties carry
 * contact details, location, membership switches, status codes and a delete flag, all plain
 * auto-properties.
 */
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model.Sync;

namespace MiveDor.Cashier.Infrastructure.Model
{
    [DownloadDataMeta(
 DataCode = "Store", DataName = "门店信息",
 ApiPath = $"store/incremental/download/list")]
    public class PosStoreInfo : DownloadItem
    {
        public int Postprice { get; set; }
        public string Contacts { get; set; }
        public string Tel { get; set; }
        public string Mobile { get; set; }
        public string Ordertel { get; set; }
        public string Fax { get; set; }
        public string Postcode { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public decimal Acreage { get; set; }
        public decimal Lng { get; set; }
        public decimal Lat { get; set; }
        public string Storageaddress { get; set; }
        public int Buytype { get; set; }
        public string Description { get; set; }
        public string Expiredate { get; set; }
        public int Membermanage { get; set; }
        public int MemberLevelManage { get; set; }
        public string Memo { get; set; }

        public decimal Postaddrate { get; set; }
        public string Scode { get; set; }
        public string Sname { get; set; }
        public int Sstatus { get; set; }
        public int Stype { get; set; }
        /// <summary>
        /// TenantID is text here, while PosShiftLog and LoginResultModel hold tenant ids as long,
        /// so matching them needs a conversion.
        /// </summary>
        public string TenantID { get; set; }
        public bool DeleteFlag { get; set; }


        /// <summary>
        /// These repeat PosBase's audit names, but this type derives from DownloadItem, whose
        /// modifyDate holds the modification time.
        /// </summary>
        public string createuser { get; set; }
        public string createDate { get; set; }
        public string modifyuser { get; set; }
    }
}
