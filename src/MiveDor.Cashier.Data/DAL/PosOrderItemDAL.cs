using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Data.Sql;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 订单商品明细
    /// </summary>
    public class PosOrderItemDAL : EntityBaseDAL<PosOrderItem>
    {
      
    }
}
