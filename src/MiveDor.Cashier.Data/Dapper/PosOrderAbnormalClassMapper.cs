/*
 * Maps PosOrderAbnormal to pos_order_abnormal with a caller-assigned id; operateDetailList is
 * ignored, so no column is read or written for it.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosOrderAbnormalClassMapper : ClassMapper<PosOrderAbnormal>
    {
        public PosOrderAbnormalClassMapper()
        {
            Table("pos_order_abnormal");
            Map(o => o.id).Key(KeyType.Assigned);
            Map(o => o.operateDetailList).Ignore();
            AutoMap();
        }
    }
}
