/*
 * Builds reusable SQL condition fragments for the current store, for salable product status and
 * for the not-deleted flag, as strings, a StringBuilder or a SqlClause. Aliased forms prefix the
 * column with the given alias and a dot.
 */
using Product.Infrastructure.Extensions;
using Product.Data.Sql;
using System.Text;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;

namespace Product.Data.Helper
{
    public static class SqlConditions
    {
        #region 商品销售条件
        /// <summary>
        /// Returns a builder already holding the storeId line, so callers can append lines that
        /// start with "and".
        /// </summary>
        public static StringBuilder GetStoreStringBuilder()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("storeId=" + Global.UserInfo.storeId );
            return sb;
        }
        public static SqlClause StoreClause()
        {
            return SqlClause.New()
                .And("storeId="+ Global.UserInfo.storeId );
        }
        /// <summary>
        /// Returns a default OrderSearchOption, whose ToSql adds the store filter itself.
        /// </summary>
        public static OrderSearchOption NewStoreOrderSearchOption()
        {
            return new OrderSearchOption();
        }

        /// <summary>
        /// With no alias this yields "pStatus in (1,4)". With "p" it yields "p.pStatus in (1,4)".
        /// </summary>
        public static string GetProductSalableStatusCond(string tableAlias = "")
        {
            return tableAlias.IsNullOrEmpty() ? "pStatus in (1,4)" : $"{tableAlias}.pStatus in (1,4)";
        }
        /// <summary>
        /// For example, "p" yields "p.deleteFlag=0" and an empty alias yields "deleteFlag=0".
        /// </summary>
        public static string GetNotDeleted(string tableAlias = "")
        {
            return (tableAlias.IsNotNullAndEmpty() ? tableAlias + "." : "") + "deleteFlag=0";
        }

        #endregion
    }
}
