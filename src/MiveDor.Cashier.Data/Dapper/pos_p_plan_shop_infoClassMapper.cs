/*
 * Maps PromotionPlanShop to pos_p_plan_shop_info with a caller-assigned id key; AutoMap maps every
 * other property by name.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    public class pos_p_plan_shop_infoClassMapper : ClassMapper<PromotionPlanShop>
    {
        public pos_p_plan_shop_infoClassMapper() {
            this.Table("pos_p_plan_shop_info");
            Map(o => o.id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
