using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 门店仓库档案
    /// </summary>
    public class PosWarehouseListDAL : EntityBaseDAL<PosWarehouseList>
    {
    }
}
