using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 商品档案-门店对照关系
    /// </summary>
    public class PosProductContactDAL : EntityBaseDAL<PosProductContact>
    {
    }
}
