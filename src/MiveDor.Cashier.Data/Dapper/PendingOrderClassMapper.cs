/*
 * Maps PendingOrder to pos_pending_order with a caller-assigned Id.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PendingOrderClassMapper : ClassMapper<PendingOrder>
    {
        public PendingOrderClassMapper()
        {
            Table("pos_pending_order");
            Map(o => o.Id).Key(KeyType.Assigned);
            // These four properties get no column, so DapperExtensions never reads or writes them;
            // they are ignored before AutoMap so it skips them.
            Map(o => o.ReceivableAmount).Ignore();
            Map(o => o.PayTypeInfoList).Ignore();
            Map(o => o.GoodsInfoList).Ignore();
            Map(o => o.CurrentEntireOrder).Ignore();
            AutoMap();
        }
    }
}
