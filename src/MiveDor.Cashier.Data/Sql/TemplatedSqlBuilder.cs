using System;
using System.Linq;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Data.Sql
{
    public class TemplatedSqlBuilder
    {
        /// <summary>
        /// 模板文本占位符
        /// </summary>
        public const string Holder = "/**where**/";

        public static string Build(string template, SqlClause sqlClause) {
            return Build(template, sqlClause.Build());
        }
        public static string Build(string template, string stringClause) {
            if (template == null) {
                throw new ArgumentNullException("template");
            }

            return template.Replace(Holder, stringClause);
        }
        /// <summary>
        ///  whereOrFullSql合法输入：
        ///     in  > 1 = 1 and a = 1 (where子句)
        ///     out > 占位符替换为 where 1 = 1 and a = 1
        ///    
        ///     in  > limit 0 offset 100
        ///     out > 占位符替换为 limit 0 offset 100
        ///    
        ///     in  > order by id desc
        ///     out > 占位符替换为 order by id desc
        ///    
        ///     in  > select * from a
        ///     out > select * from a
        ///    
        ///     in  > null or ''
        ///     out > 占位符替换为空
        ///    
        ///     in > with a as (*),b as (*)select * from a,b where a=0 and b=1
        ///     out> with a as (*),b as (*)select * from a,b where a=0 and b=1
        /// </summary>
        public static string BuildSelectSql(string whereOrFullSql, string selectTemplate) {
            if (whereOrFullSql.IsNotNullAndEmpty()) {
                var trim = SqlHelper.TrimToLower(whereOrFullSql);
                // A complete statement starting with select or with is returned as it is, and the
                // template is ignored.
                bool isSelect = trim.StartsWith("select ") || trim.StartsWith("with ");
                if (isSelect) {
                    return whereOrFullSql;
                } else {
                    // Text that does not begin with order, limit or where is taken as bare
                    // conditions and gets "where " in front. Keyword checks need a trailing space,
                    // so "where(" would get a second where.
                    var isWhereSql = !(trim.StartsWith("order ") || trim.StartsWith("limit ") || trim.StartsWith("where "));

                    var prefix = isWhereSql ? "where " + whereOrFullSql : whereOrFullSql;
                    return Build(selectTemplate, prefix);
                }
            } else {
                // Empty input removes the placeholder, so the template runs with no filter.
                return Build(selectTemplate, "");
            }
        }

    }
}
