/*
 * Maps PosWorker to pos_worker with a caller-assigned ID key; the other properties are mapped by
 * name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosWorkerClassMapper : ClassMapper<PosWorker>
    {
        public PosWorkerClassMapper()
        {
            Table("pos_worker");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
