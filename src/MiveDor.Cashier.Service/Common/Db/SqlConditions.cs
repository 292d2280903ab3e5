/*
 * Builds small SQL WHERE fragments shared by queries. These are a store filter from
 * ShareData.StoreId (as a StringBuilder or a SqlClause), a salable-product status filter and a
 * not-deleted filter. The last two can be prefixed with a table alias.
 */
using System.Text;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.SaleOrder.Search;

namespace MiveDor.Cashier.Service.Common.Db
{
    /// <summary>
    /// sql的where条件构造
    /// </summary>
    public static class SqlConditions
    {
        public static StringBuilder GetStoreStringBuilder()
        {
            var sql = new StringBuilder();
            sql.AppendLine($@"storeId={ShareData.StoreId}");
            return sql;
        }

        public static SqlClause StoreClause()
        {
            return SqlClause.New().And($@"storeId={ShareData.StoreId}");
        }

        /// <summary>
        /// Returns a new OrderSearchOption with no store condition applied here.
        /// </summary>
        public static OrderSearchOption NewStoreOrderSearchOption()
        {
            return new OrderSearchOption();
        }

        /// <summary>
        /// 获取匹配的商品销售状态
        /// </summary>
        /// <param name="tableAlias"></param>
        /// <returns></returns>
        public static string GetProductSalableStatusCond(string tableAlias = "")
        {
            // Statuses 1 and 4 count as salable; with alias "p" this gives "p.productStatus in
            // (1,4)".
            return !tableAlias.IsNullOrEmpty() ? $"{tableAlias}.productStatus in (1,4)" : "productStatus in (1,4)";
        }

        public static string GetNotDeleted(string tableAlias = "")
        {
            return (tableAlias.IsNotNullAndEmpty() ? $"{tableAlias}." : "") + "deleteFlag=0";
        }
    }
}
