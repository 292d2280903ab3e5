using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 订单支付明细
    /// </summary>
    public class PosOrderPayDAL : EntityBaseDAL<PosOrderPay>
    {
    }
}
