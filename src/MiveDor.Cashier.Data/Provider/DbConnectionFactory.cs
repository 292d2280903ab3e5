/*
 * Hands out SQLite connections built from the configured connection string; each call returns a
 * new, unopened connection that the caller must open and dispose.
 */
using System.Data.SQLite;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Infrastructure.Logging;

namespace MiveDor.Cashier.Data.Provider
{
    public class DbConnectionFactory : LogBase
    {
        private DbConnectionFactory() {

        }
        /// <summary>
        /// 提供一个新的连接
        /// </summary>
        public static SQLiteConnection GetConnection() {
            return new SQLiteConnection(ApplicationConfig.ConnectionString);
        }


    }
}
