using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 供应商档案
    /// </summary>
    public class PosSupplierDAL : EntityBaseDAL<PosSupplier>
    {
    }
}
