/*
 * Maps pos_user_login_data to the same-named table with a composite key of userid and loginType,
 * both set by the caller; defultPassword is never stored or loaded.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class pos_user_login_dataClassMapper : ClassMapper<pos_user_login_data>
    {
        public pos_user_login_dataClassMapper()
        {
            Table("pos_user_login_data");
            Map(o => o.userid).Key(KeyType.Assigned);
            Map(o => o.loginType).Key(KeyType.Assigned);
            Map(o => o.defultPassword).Ignore();
            AutoMap();
        }
    }
}
