using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 支付方式
    /// </summary>
    public class PosPayModeDAL : EntityBaseDAL<PosPayMode>
    {
    }
}
