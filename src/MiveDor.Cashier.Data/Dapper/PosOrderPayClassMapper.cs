/*
 * Maps PosOrderPay to pos_order_pay with a caller-assigned Id key.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosOrderPayClassMapper : ClassMapper<PosOrderPay>
    {
        public PosOrderPayClassMapper()
        {
            Table("pos_order_pay");
            Map(o => o.Id).Key(KeyType.Assigned);
            // These six properties are ignored, so generated inserts, updates and selects skip
            // them; AutoMap afterwards maps only the remaining properties.
            Map(o => o.MemberCardPassword).Ignore();
            Map(o => o.CouponChannel).Ignore();
            Map(o => o.Tag).Ignore();
            Map(o => o.CardDeductResult).Ignore();
            Map(o => o.RefundTerminalTime).Ignore();
            Map(o => o.RefundTerminalTrace).Ignore();
            AutoMap();
        }

    }
}
