using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 优惠方案-会员明细
    /// </summary>
    public class PosPPlanMemberDAL : EntityBaseDAL<PromotionPlanMember>
    {
    }
}
