/*
 * Maps PromotionStatics to pos_promotion_statics, keyed on a caller-assigned id, with the
 * remaining properties mapped by name.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    public class pos_promotion_staticsClassMapper : ClassMapper<PromotionStatics>
    {
        public pos_promotion_staticsClassMapper() {
            this.Table("pos_promotion_statics");
            Map(o => o.id).Key(KeyType.Assigned);

            AutoMap();
        }
    }
}
