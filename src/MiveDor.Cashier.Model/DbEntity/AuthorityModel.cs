using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model.Sync;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 下载的职员角色，与WorkerRole同存于pos_worker_role
    /// </summary>
    [DownloadDataMeta(DataCode = "WorkerRole", DataName = "员工角色", ApiPath = "user/role/incremental/download")]
    public class AuthorityModel : DownloadItem
    {
        //角色ID
        public long RoleID { get; set; }

        //角色名称
        public string RoleName { get; set; }
    }
}
