/*
 * Maps PosStoreInfo, from the infrastructure model namespace, to pos_store_info with a
 * caller-assigned ID key and name-matched columns.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosStoreInfoClassMapper : ClassMapper<PosStoreInfo>
    {
        public PosStoreInfoClassMapper()
        {
            Table("pos_store_info");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
