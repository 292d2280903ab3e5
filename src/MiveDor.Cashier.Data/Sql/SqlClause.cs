/*
 * Collects optional where conditions, an order clause, a limit and a column list, and renders them
 * as one SQL fragment. Build joins the conditions with and. BuildFromTemplate also puts the column
 * list into the template and has TemplatedSqlBuilder replace its placeholder with that fragment.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Extensions;
using System.Linq;
using System.Text;


namespace MiveDor.Cashier.Data.Sql
{
    public class SqlClause
    {
        private const string AllColumnSign = " * ";
        private const string Space = " ";
        readonly List<string> _items = new List<string>();
        
        private string _orderBy;
        private string _limit;
        private string[] _columns;

        public static SqlClause New() {
            return new SqlClause();
        }
        /// <summary>
        /// conditionFunc runs only when shouldAdd is true, so a condition built from missing input
        /// is never evaluated; each condition is inserted verbatim.
        /// </summary>
        public SqlClause And(bool shouldAdd, System.Func<string> conditionFunc) {
            if (shouldAdd) {
                this._items.Add(conditionFunc.Invoke());
            }

            return this;
        }

        public SqlClause And(string condition) {
            return this.And(true, () => condition);
        }
        /// <summary>
        /// .OrderBy("Id")
        /// </summary>
        public SqlClause OrderBy(string orderBy) {
            this._orderBy = orderBy;
            return this;
        }

        public string GetOrderBy() {
            return _orderBy;
        }
        /// <summary>
        ///  .Limit("10")
        ///  .Limit("limit all offset 10")
        /// </summary>
        /// <param name="limit"></param>
        /// <returns></returns>
        public SqlClause Limit(string limit) {
            this._limit = limit;
            return this;
        }
        public SqlClause Limit(int pageSize, int pageIndex) {
            // pageIndex is 1-based: Limit(20, 3) stores LIMIT 20 OFFSET 40.
            _limit = SqlHelper.BuildLimit(pageSize, pageIndex);
            return this;
        }

        public SqlClause Columns(params string[] columns) {
            _columns = columns;
            return this;
        }

        /// <summary>
        /// Example: And("a=1").And("b=2").OrderBy("id desc") gives a leading newline, then " where
        /// a=1 and b=2", then "order by id desc" on its own line. With no conditions the where
        /// keyword is left out.
        /// </summary>
        public string Build() {
            var sb = new StringBuilder();
            sb.AppendLine();

            if (this._items.Count > 0) {
                sb.Append(" where ");
            }

            sb.Append(string.Join(" and ", this._items));

            if (this._orderBy.IsNotNullAndEmpty()) {
                string tmpOrderBy = _orderBy;
                var sm = SqlHelper.TrimToLower(tmpOrderBy);
                // TrimToLower ignores case and leading whitespace, so "  ORDER BY x" is kept as
                // given instead of gaining a second order by.
                if (sm.StartsWith("order ")) {
                    tmpOrderBy = _orderBy;
                } else {
                    tmpOrderBy = "order by " + _orderBy;
                }
                sb.AppendLine().Append(tmpOrderBy);
            }

            if (_limit.IsNotNullAndEmpty()) {
                sb.AppendLine().Append(_limit);
            }

            return sb.ToString();
        }

        public string BuildFromTemplate(string template) {
            // Replace swaps every " * " in the template, spaces included, so "select * from t"
            // gets the column list but "select *from t" does not.
            var resultTemplate = _columns.IsNotNullAndEmpty()
                ? template.Replace(AllColumnSign, " " + _columns.ToCommaSeparatedString() + " ")
                : template;
            return TemplatedSqlBuilder.Build(resultTemplate, this);
        }
    }
}
