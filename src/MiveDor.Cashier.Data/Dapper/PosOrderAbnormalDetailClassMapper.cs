/*
 * Maps PosOrderAbnormalDetail to table pos_abnormal_detail, not pos_order_abnormal_detail, keyed
 * by a caller-assigned id; other properties map by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosOrderAbnormalDetailClassMapper : ClassMapper<PosOrderAbnormalDetail>
    {
        public PosOrderAbnormalDetailClassMapper()
        {
            Table("pos_abnormal_detail");
            Map(o => o.id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
