using Product.Infrastructure.Extensions;
using System;

namespace Product.Data.Sql
{
    public class TemplatedSqlBuilder
    {

        /// <summary>
        /// Every occurrence of this marker in a template is replaced.
        /// </summary>
        public const string Holder = "/**where**/";

        /// <summary>
        /// Builds the clause text first and then applies the string overload.
        /// </summary>
        public static string Build(string template, SqlClause sqlClause)
        {
            return Build(template, sqlClause.Build());
        }

        /// <summary>
        /// A template without the marker comes back unchanged. A null clause removes the marker,
        /// because string.Replace treats a null new value as empty.
        /// </summary>
        public static string Build(string template, string stringClause)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }

            return template.Replace(Holder, stringClause);
        }


        /// <summary>
        /// 支持常用sql片段，比如order by
        /// </summary>
        /// <param name="whereOrFullSql"></param>
        /// <param name="selectTemplate"></param>
        /// <returns></returns>
        public static string BuildSelectSql(string whereOrFullSql, string selectTemplate)
        {
            // For example, "name='a'" becomes "where name='a'" in the template, "order by id" is
            // inserted as it is, "select * from t" is returned and the template is ignored, and
            // null or empty input just removes the marker.
            string r;

            if (whereOrFullSql.IsNotNullAndEmpty())
            {
                var lowerSql = SqlHelper.TrimToLower(whereOrFullSql);
                // The check runs on the lowered text, so "SELECT " and "With " also count as full
                // statements.
                bool isFullSql = lowerSql.StartsWith("select ") || lowerSql.StartsWith("with ");

                if (isFullSql)
                {
                    r = whereOrFullSql;
                }
                else
                {
                    string where;

                    // Fragments that already start with order, limit or where must not receive a
                    // second where keyword.
                    bool useWhere = !lowerSql.StartsWith("order ") && !lowerSql.StartsWith("limit ") && !lowerSql.StartsWith("where ");
                    if (useWhere)
                    {
                        where = "where " + whereOrFullSql;
                    }
                    else
                    {
                        where = whereOrFullSql;
                    }
                    r = TemplatedSqlBuilder.Build(selectTemplate, where);
                }
            }
            else
            {
                r = TemplatedSqlBuilder.Build(selectTemplate, "");
            }

            return r;
        }
    }
}
