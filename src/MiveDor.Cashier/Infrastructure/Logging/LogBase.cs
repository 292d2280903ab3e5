/*
 * Gives subclasses one shared NLog logger, named after LogBase itself.
 */
using NLog;

namespace MiveDor.Cashier.Infrastructure.Logging
{
    public abstract class LogBase
    {

        protected static readonly ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    }
}
