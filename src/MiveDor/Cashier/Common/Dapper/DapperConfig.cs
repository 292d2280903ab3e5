using DapperExtensions;

namespace MiveDor.Cashier.Common.Dapper
{
    /// <summary>
    /// Holds the DapperExtensions configuration (class mappers and SQL dialect) App sets up at
    /// start; the DALs and DB helpers read their table names through it.
    /// </summary>
    public static class DapperConfig
    {
        /// <summary>
        /// The configuration Init was given.
        /// </summary>
        public static IDapperExtensionsConfiguration Configuration { get; private set; }

        /// <summary>
        /// Keeps the configuration and hands it to DapperExtensions, so its CRUD calls use the
        /// same class mappers and dialect.
        /// </summary>
        public static void Init(IDapperExtensionsConfiguration configuration)
        {
            Configuration = configuration;
            DapperExtensions.DapperExtensions.Configure(configuration);
        }
    }
}
