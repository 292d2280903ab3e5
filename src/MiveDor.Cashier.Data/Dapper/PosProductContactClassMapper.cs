/*
 * Maps PosProductContact to pos_product_contact with a caller-assigned ID key; the other
 * properties are mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosProductContactClassMapper : ClassMapper<PosProductContact>
    {
        public PosProductContactClassMapper()
        {
            Table("pos_product_contact");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
