using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    /// <summary>
    /// Maps the downloaded worker roles to pos_worker_role, the table of WorkerRoleClassMapper.
    /// </summary>
    public class AuthorityModelClassMapper : ClassMapper<AuthorityModel>
    {
        public AuthorityModelClassMapper()
        {
            Table("pos_worker_role");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
