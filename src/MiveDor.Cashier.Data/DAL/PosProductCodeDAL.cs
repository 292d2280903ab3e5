using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 商品编码
    /// </summary>
    public class PosProductCodeDAL : EntityBaseDAL<PosProductCode>
    {
    }
}
