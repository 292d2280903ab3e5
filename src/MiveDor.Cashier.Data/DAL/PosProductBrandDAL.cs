using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 品牌字典
    /// </summary>
    public class PosProductBrandDAL : EntityBaseDAL<PosProductBrand>
    {
    }
}
