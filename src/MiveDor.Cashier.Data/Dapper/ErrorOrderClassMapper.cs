/*
 * Maps ErrorOrderModel to pos_error_order with a caller-assigned Id key; the other properties are
 * mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class ErrorOrderClassMapper : ClassMapper<ErrorOrderModel>
    {
        public ErrorOrderClassMapper()
        {
            Table("pos_error_order");
            Map(o => o.Id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
