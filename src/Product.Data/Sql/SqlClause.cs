/*
 * Collects the parts of a SQL tail through chainable calls that each return the same instance: AND
 * conditions, an order-by, a limit and an optional column list. Build renders them as text that
 * starts with a newline and adds the where keyword only when a condition exists. BuildFromTemplate
 * first swaps the column list into the template, then hands the template and this clause to
 * TemplatedSqlBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Product.Infrastructure.Extensions;

namespace Product.Data.Sql
{
    /// <summary>
    /// SQL条件
    /// </summary>
    public class SqlClause
    {
        private readonly List<string> _items = new List<string>();

        private const string AllColumnSign = " * ";
        private const string Space = " ";

        private string _orderBy;
        private string _limit;
        private string[] _columns;

        /// <summary>
        /// 实例化一个新的条件clause
        /// </summary>
        public static SqlClause New()
        {
            return new SqlClause();
        }

        /// <summary>
        /// 增加条件
        /// </summary>
        /// <param name="shouldAdd">增加条件</param>
        /// <param name="conditionFunc">addCondition为true时调用并增加条件返回值用作条件</param>
        /// <returns></returns>
        public SqlClause And(bool shouldAdd, Func<string> conditionFunc)
        {
            if (shouldAdd)
            {
                // conditionFunc runs only when shouldAdd is true, so an expression that only makes
                // sense in the true case is never evaluated otherwise.
                _items.Add(conditionFunc.Invoke());
            }
            return this;
        }

        /// <summary>
        /// 增加条件
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public SqlClause And(string condition)
        {
            // Adds the text unconditionally, including null or empty values.
            return And(true, () => condition);
        }

        /// <summary>
        /// 排序条件
        /// </summary>
        /// <param name="orderBy">不要填写排序关键字 如OrderBy，多个排序逗号相连</param>
        /// <returns></returns>
        public SqlClause OrderBy(string orderBy)
        {
            _orderBy = orderBy;
            return this;
        }

        /// <summary>
        /// 获取排序条件
        /// </summary>
        /// <returns></returns>
        public string GetOrderBy()
        {
            return _orderBy;
        }

        /// <summary>
        /// Limit条件
        /// </summary>
        /// <param name="limit"></param>
        /// <returns></returns>
        public SqlClause Limit(string limit)
        {
            _limit = limit;
            return this;
        }

        /// <summary>
        /// Limit条件，便利pageSize和pageIndex
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public SqlClause Limit(int pageSize, int pageIndex)
        {
            _limit = SqlHelper.BuildLimit(pageSize, pageIndex);
            return this;
        }

        /// <summary>
        /// 按所需字段生成查询语句
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        public SqlClause Columns(params string[] columns)
        {
            _columns = columns;
            return this;
        }

        /// <summary>
        /// 构建成为一个sql，默认不带where关键字（将自动增加）
        /// </summary>
        /// <returns></returns>
        public string Build()
        {
            var builder = new StringBuilder();
            builder.AppendLine();
            if (_items.Count > 0)
            {
                builder.Append(" where ");
            }
            // Conditions are joined with and but not parenthesized, so callers must parenthesize a
            // term containing or: a or b followed by c renders as a or b and c.
            builder.Append(string.Join(" and ", _items));

            if (_orderBy.IsNotNullAndEmpty())
            {
                // A value that, after lower-casing and left-trimming, already starts with order is
                // kept as written; otherwise order by is prefixed. For example, Id Desc becomes
                // order by Id Desc.
                var orderBy = SqlHelper.TrimToLower(_orderBy).StartsWith("order ") ? _orderBy : "order by " + _orderBy;
                builder.AppendLine().Append(orderBy);
            }

            if (_limit.IsNotNullAndEmpty())
            {
                builder.AppendLine().Append(_limit);
            }
            return builder.ToString();
        }

        /// <summary>
        /// 构建为模版
        /// </summary>
        /// <param name="template"></param>
        /// <returns></returns>
        public string BuildFromTemplate(string template)
        {
            // Only the exact ' * ' with spaces on both sides is replaced, so the select list in
            // SelectTemplate changes while count(*) in CountTemplate does not.
            return _columns.IsNotNullAndEmpty() ? TemplatedSqlBuilder.Build(template.Replace(AllColumnSign, Space + _columns.ToCommaSeparatedString() + Space), this) : TemplatedSqlBuilder.Build(template, this);
        }
    }
}
