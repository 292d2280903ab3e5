using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 门店档案
    /// </summary>
    public class PosStoreInfoDAL : EntityBaseDAL<PosStoreInfo>
    {
    }
}
