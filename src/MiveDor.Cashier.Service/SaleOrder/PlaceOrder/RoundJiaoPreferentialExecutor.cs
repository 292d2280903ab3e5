/*
 * Rounds the whole order to the jiao by using the inherited whole-bargain behaviour with the
 * RoundJiao type.
 */
using MiveDor.Cashier.Model.DbEntity;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 按角取整优惠执行器（整单优惠，"按角取整"优惠方式）
    /// </summary>
    public class RoundJiaoPreferentialExecutor : WholeBargainPreferentialExecutor
    {
        /// <summary>
        /// 优惠类型
        /// </summary>
        public override PreferentialType PreferentialType
        {
            get { return PreferentialType.RoundJiao; }
        }

        /// <summary>
        /// 执行优惠
        /// </summary>
        /// <param name="orderItems">订单菜品</param>
        /// <param name="context">优惠业务执行上下文</param>
        /// <returns>应用的菜品与剩余的菜品</returns>
        protected override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // Nothing is added here; the result comes from WholeBargainPreferentialExecutor, which
            // can read PreferentialType as RoundJiao.
            return base.ExecutePreferentialCore(orderItems, context);
        }
    }
}
