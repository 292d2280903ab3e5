using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 订单
    /// </summary>
    public class PosOrderDAL : EntityBaseDAL<PosOrder>
    {
    }
}
