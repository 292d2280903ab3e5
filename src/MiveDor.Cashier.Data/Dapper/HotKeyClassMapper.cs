/*
 * Maps the pos_hotkey_new class to table pos_hotkey, keyed by a caller-assigned id, other
 * properties matched by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class HotKeyClassMapper : ClassMapper<pos_hotkey_new>
    {
        public HotKeyClassMapper()
        {
            Table("pos_hotkey");
            Map(o => o.id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
