using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 计量单位字典
    /// </summary>
    public class PosProductUnitDAL : EntityBaseDAL<PosProductUnit>
    {
    }
}
