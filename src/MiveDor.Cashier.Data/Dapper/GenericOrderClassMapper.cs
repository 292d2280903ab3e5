/*
 * Maps GenericOrder to pos_generic_order; Id is set by the caller before insert rather than
 * generated by the database.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class GenericOrderClassMapper : ClassMapper<GenericOrder>
    {
        public GenericOrderClassMapper()
        {
            Table("pos_generic_order");
            Map(o => o.Id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
