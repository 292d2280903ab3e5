/*
 * Maps PlusPurchaseOrder to pos_plus_order with a caller-assigned Id; MemberTypeStr is ignored, so
 * it has no column in generated SQL.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PlusPurchaseOrderClassMapper : ClassMapper<PlusPurchaseOrder>
    {
        public PlusPurchaseOrderClassMapper()
        {
            Table("pos_plus_order");
            Map(o => o.Id).Key(KeyType.Assigned);
            Map(o => o.MemberTypeStr).Ignore();
            AutoMap();
        }
    }
}
