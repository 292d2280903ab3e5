/*
 * Maps SystemSetting to pos_system_setting with a caller-assigned ID key; the other properties are
 * mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class SystemSettingClassMapper : ClassMapper<SystemSetting>
    {
        public SystemSettingClassMapper()
        {
            Table("pos_system_setting");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
