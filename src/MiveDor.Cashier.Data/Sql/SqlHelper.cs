/*
 * String helpers for building SQLite SQL: paging clauses, a prefix match rewritten as a range
 * comparison, escaping for quotes and LIKE, a normalised form for prefix checks, and a soft-delete
 * filter.
 */
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Data.Sql
{
    public static class SqlHelper
    {
        private const string Space = " ";

        public static string BuildLimit(int pageSize, int pageIndex) {
            // pageIndex is 1-based: BuildLimit(10, 1) gives LIMIT 10 OFFSET 0, and BuildLimit(10,
            // 3) gives LIMIT 10 OFFSET 20.
            return string.Format("LIMIT {0} OFFSET {1}", pageSize, (pageIndex - 1) * pageSize);
        }

        /// <summary>
        /// 字符的Unicode编码值
        /// </summary>
        private static char GetNextCharUnicode(char value) {

            int unicodeValue = value + 1;
            return (char)unicodeValue;
        }

        public static string CovnertLeftLikeToComparision(string columnName, string keyword) {
            if (keyword.IsNullOrEmpty()) {
                return null;
            }

            // Bumps the last character to form an exclusive upper bound. Column code with keyword
            // "ab1" yields code>='ab1' and code<'ab2', which under binary comparison matches every
            // value that starts with "ab1".
            var gtKeyword = GetNextCharUnicode(keyword[keyword.Length - 1]);

            string ltKeyword;
            if (keyword.Length == 1) {
                ltKeyword = gtKeyword.ToString();
            } else {
                ltKeyword = keyword.Substring(0, keyword.Length - 1) + gtKeyword;
            }

            return columnName + ">='" + keyword.Replace("'", "''") + "' and " + columnName + "<'" + ltKeyword.Replace("'", "''") + "'";
        }

        /// <summary>
        /// 转义相关字符
        /// </summary>
        public static string Escape(string keyWord) {
            if (keyWord.IsNullOrEmpty())
                return keyWord;
            // Slashes are doubled first so the slash escapes added below are not doubled again;
            // those escapes only work in a LIKE that declares '/' as its ESCAPE character.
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

        public static string TrimToLower(string whereOrCompleteSql) {
            // Lowercases and trims the start, then turns tabs and Environment.NewLine into spaces,
            // so a StartsWith("order ") check also matches ORDER followed by a tab and BY.
            return whereOrCompleteSql.ToLower().TrimStart().Replace("\t", " ").Replace(System.Environment.NewLine, " ");
        }
        public static string BuildNotDelete(string tableAlias = "") {
            var tableAliasDot = tableAlias.IsNotNullAndEmpty() ? tableAlias + "." : "";
            return Space + tableAliasDot + "deleteFlag=0 ";
        }
    }
}
