/*
 * Maps pos_electronic_balance to the table of the same name, keyed on a caller-assigned id; the
 * other properties map by name.
 */
using MiveDor.Cashier.Model.DbEntity;
using DapperExtensions.Mapper;

namespace MiveDor.Cashier.Data.Dapper
{
    public class pos_electronic_balanceClassMapper : ClassMapper<pos_electronic_balance>
    {
        public pos_electronic_balanceClassMapper() {
            this.Table("pos_electronic_balance");
            Map(o => o.id).Key(KeyType.Assigned);

            AutoMap();
        }
    }
}
