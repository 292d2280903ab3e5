/*
 * Maps GenericOrderPay to pos_generic_order_pay with a caller-assigned Id key and all remaining
 * properties mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class GenericOrderPayClassMapper : ClassMapper<GenericOrderPay>
    {
        public GenericOrderPayClassMapper()
        {
            Table("pos_generic_order_pay");
            Map(o => o.Id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
