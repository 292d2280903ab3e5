/*
 * Maps pos_hangOrder_info to its same-named table with a caller-assigned id key and by-name
 * mapping for the rest.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    public class pos_hangOrder_infoClassMapper : ClassMapper<pos_hangOrder_info>
    {
        public pos_hangOrder_infoClassMapper() {
            this.Table("pos_hangOrder_info");
            Map(o => o.id).Key(KeyType.Assigned);

            AutoMap();
        }
    }
}
