using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 优惠方案-门店明细
    /// </summary>
    public class PosPPlanShopInfoDAL : EntityBaseDAL<PromotionPlanShop>
    {
    }
}
