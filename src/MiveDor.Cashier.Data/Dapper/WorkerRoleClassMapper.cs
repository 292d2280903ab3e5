/*
 * Maps WorkerRole to pos_worker_role with a caller-assigned ID key; the other properties are
 * mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class WorkerRoleClassMapper : ClassMapper<WorkerRole>
    {
        public WorkerRoleClassMapper()
        {
            Table("pos_worker_role");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
