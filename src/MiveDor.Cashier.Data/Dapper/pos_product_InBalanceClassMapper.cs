/*
 * Maps pos_product_InBalance to its table with a caller-assigned id; labelNo and SpecId are kept
 * out of generated SQL and hold only in-memory values.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    public class pos_product_InBalanceClassMapper : ClassMapper<pos_product_InBalance>
    {
        public pos_product_InBalanceClassMapper() {
            this.Table("pos_product_InBalance");
            Map(o => o.id).Key(KeyType.Assigned);

            //忽略列
            Map(o => o.labelNo).Ignore();
            Map(o => o.SpecId).Ignore();

            AutoMap();
        }
    }
}
