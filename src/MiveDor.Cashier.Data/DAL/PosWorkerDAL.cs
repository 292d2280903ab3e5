using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 员工档案
    /// </summary>
    public class PosWorkerDAL : EntityBaseDAL<PosWorker>
    {
    }
}
