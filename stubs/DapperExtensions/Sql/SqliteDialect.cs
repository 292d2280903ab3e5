// Stand-in for DapperExtensions (DapperExtensions.Sql): the SQL dialect the generated statements
// are written in; the program uses SQLite.
namespace DapperExtensions.Sql
{
    /// <summary>
    /// What the statements built from the class maps need to know of the database.
    /// </summary>
    public interface ISqlDialect
    {
        /// <summary>
        /// A table or column name as the database reads it whatever it is called.
        /// </summary>
        string QuoteName(string name);

        /// <summary>
        /// The query that returns the key the last insert on the connection was given.
        /// </summary>
        string IdentitySql { get; }
    }

    public class SqliteDialect : ISqlDialect
    {
        public string QuoteName(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public string IdentitySql
        {
            get { return "SELECT LAST_INSERT_ROWID()"; }
        }
    }
}
