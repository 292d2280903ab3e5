/*
 * Applies the Point preferential type using WholeBargainPreferentialExecutor's calculation without
 * change.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder.Preferential.Executing.Executor
{
    public class PointPreferentialExecutor : WholeBargainPreferentialExecutor
    {
        public override PreferentialType PreferentialType
        {
            get
            {
                // This type value is the only difference from the base executor.
                return PreferentialType.Point;
            }
        }

        protected override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // Delegates entirely to the base implementation; it adds no logic of its own.
            return base.ExecutePreferentialCore(orderItems, context);
        }
    }
}
