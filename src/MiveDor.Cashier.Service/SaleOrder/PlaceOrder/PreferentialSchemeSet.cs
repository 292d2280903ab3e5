using System.Collections.Generic;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 优惠方案集合：当前已下载的促销方案与营销活动
    /// </summary>
    public class PreferentialSchemeSet
    {
        /// <summary>
        /// 促销方案
        /// </summary>
        public List<PromotionScheme> Promotions { get; set; } = new List<PromotionScheme>();

        /// <summary>
        /// 营销活动
        /// </summary>
        public List<Activity> Activities { get; set; } = new List<Activity>();
    }
}
