/*
 * Static helpers that build small SQL fragments as text: a LIMIT/OFFSET tail, a prefix match
 * rewritten as a range comparison and a deleteFlag filter. They also escape keywords and normalize
 * clause text for prefix checks.
 */
using System;
using Product.Infrastructure.Extensions;

namespace Product.Data.Sql
{
    /// <summary>
    /// SQL辅助类
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// 空格
        /// </summary>
        private const string Space = " ";

        /// <summary>
        /// 构建Limit部分，pageIndex的第一个值为1
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public static string BuildLimit(int pageSize, int pageIndex)
        {
            // pageIndex is 1-based: pageSize 10 and pageIndex 3 give LIMIT 10 OFFSET 20, and
            // pageIndex 0 would give a negative offset.
            return $"LIMIT {pageSize} OFFSET {(pageIndex - 1) * pageSize}";
        }

        /// <summary>
        /// 获取下一个字符的unicode码
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static char GetNextCharUnicode(char value)
        {
            return (char)(value + 1);
        }

        /// <summary>
        /// 替换ColumnName Like Keyword => ColumnName >= Keywords and ColumnName （左关键字）
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static string CovnertLeftLikeToComparision(string columnName, string keyword)
        {
            if (keyword.IsNullOrEmpty())
            {
                return null;
            }

            // Bumping the last character gives an upper bound just above every string with this
            // prefix. Keyword abc yields col>='abc' and col<'abd', and a single a yields col>='a'
            // and col<'b'. Single quotes are doubled in both bounds.
            var firstCharOfNextWord = GetNextCharUnicode(keyword[keyword.Length - 1]);
            var escapeKeyword = keyword.Length == 1 ? firstCharOfNextWord.ToString() : keyword.Substring(0, keyword.Length - 1) + firstCharOfNextWord;
            return $"{columnName}>='{keyword.Replace("'", "''")}' and {columnName}<'{escapeKeyword.Replace("'", "''")}'";
        }

        /// <summary>
        /// 转义
        /// </summary>
        /// <param name="keyWord"></param>
        /// <returns></returns>
        public static string Escape(string keyWord)
        {
            if(keyWord.IsNullOrEmpty())
            {
                return keyWord;
            }

            // Slashes are doubled first so that the slashes added by the later replacements are
            // not doubled again; for example, 50% becomes 50/% and it's becomes it''s.
            keyWord = keyWord.Replace("/", "//");
            keyWord = keyWord.Replace("'", "''");
            keyWord = keyWord.Replace("[", "/[");
            keyWord = keyWord.Replace("]", "/]");
            keyWord = keyWord.Replace("%", "/%");
            keyWord = keyWord.Replace("&", "/&");
            keyWord = keyWord.Replace("(", "/(");
            keyWord = keyWord.Replace(")", "/)");
            return keyWord;
        }

        /// <summary>
        /// 规范化子句，替换掉可能导致错误的
        /// </summary>
        /// <param name="whereOrCompleteSql"></param>
        /// <returns></returns>
        public static string TrimToLower(string whereOrCompleteSql)
        {
            // Only leading whitespace is trimmed, and only the platform's Environment.NewLine
            // sequence becomes a space; SqlClause uses the result to test for an order prefix.
            return whereOrCompleteSql.ToLower().TrimStart().Replace("\t", Space).Replace(Environment.NewLine, Space);
        }

        public static string BuildNotDelete(string tableAlias = "")
        {
            var prefix = tableAlias.IsNotNullAndEmpty() ? tableAlias + "." : "";
            // An alias of p gives p.deleteFlag=0 with a space on each side, and no alias gives the
            // bare column.
            return $" {prefix}deleteFlag=0 ";
        }
    }
}
