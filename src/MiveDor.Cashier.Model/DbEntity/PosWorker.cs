/*
 * An employee row registered through DownloadDataMeta for tenant-scoped download. It holds
 * identity, contact details, role, status, admin flag, card-package permission code, chain-mode
 * flag and audit fields as plain properties.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.Sync;

namespace MiveDor.Cashier.Model.DbEntity
{
    [DownloadDataMeta(DataCode = "PosWorker", DataName = "员工信息",
        ApiPath = "user/incremental/download/list", DataScope = EnumDataScope.Tenant)]
    public class PosWorker : DownloadItem
    {
        public long StoreId { get; set; }
        public int Sex { get; set; }
        public string Birthday { get; set; }
        public string Mobile { get; set; }
        public string Memo { get; set; }
        /// <summary>
        /// Pwd is an ordinary string property and gets no special handling in this class.
        /// </summary>
        public string Pwd { get; set; }
        public long RoleID { get; set; }
        public string Uname { get; set; }
        public string Uno { get; set; }
        public string Ustatus { get; set; }
        /// <summary>
        /// TenantId is a string while StoreId is a long, so code that matches either against other
        /// entities must convert types.
        /// </summary>
        public string TenantId { get; set; }
        /// <summary>
        /// RoleType is an int kept alongside RoleID, and nothing ties the two together.
        /// </summary>
        public int RoleType { get; set; }
        public bool Admin { get; set; }
        /// <summary>
        /// 是否有权限操作吸卡包
        /// 1001： 开启吸卡包 , 关闭吸卡包    
        /// </summary>
        public string permissionCard { get; set; }
        public bool DeleteFlag { get; set; }
        public string createuser { get; set; }
        public string createDate { get; set; }
        public string modifyuser { get; set; }
        /// <summary>
        /// 是否是连锁模式
        /// true 是 ，  false 否
        /// </summary>
        public bool assistant { get; set; }
    }
}
