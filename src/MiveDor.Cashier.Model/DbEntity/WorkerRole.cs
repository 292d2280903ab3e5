/*
 * Links one worker-role record to a role by RoleID, with the RoleName held alongside it.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 职员角色（pos_worker_role）
    /// </summary>
    public class WorkerRole
    {
        public long ID { get; set; }

        //角色ID
        public long RoleID { get; set; }

        //角色名称
        public string RoleName { get; set; }
    }
}
