/*
 * Maps PromotionPlanDetail to pos_p_plan_detail, keyed on a caller-assigned id, with the other
 * properties mapped by name.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    public class pos_p_plan_detailClassMapper : ClassMapper<PromotionPlanDetail>
    {
        public pos_p_plan_detailClassMapper() {
            this.Table("pos_p_plan_detail");
            Map(o => o.id).Key(KeyType.Assigned);

            AutoMap();
        }
    }
}
