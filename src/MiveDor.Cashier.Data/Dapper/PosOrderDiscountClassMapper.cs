/*
 * Maps PosOrderDiscount to pos_order_discount with a caller-assigned Id; SpecID stays out of
 * generated SQL, and all other properties map by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosOrderDiscountClassMapper : ClassMapper<PosOrderDiscount>
    {
        public PosOrderDiscountClassMapper() {
            Table("pos_order_discount");
            Map(o => o.Id).Key(KeyType.Assigned);

            Map(o => o.SpecID).Ignore();
            AutoMap();
        }
    }
}
