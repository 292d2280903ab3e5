/*
 * Maps DataSyncPointPo to table pos_data_sync_point with a caller-assigned Id key; AutoMap maps
 * every other property by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class DataSyncPointPoClassMapper : ClassMapper<DataSyncPointPo>
    {
        public DataSyncPointPoClassMapper()
        {
            Table("pos_data_sync_point");
            Map(o => o.Id).Key(KeyType.Assigned);
            AutoMap();
        }
    }

}
