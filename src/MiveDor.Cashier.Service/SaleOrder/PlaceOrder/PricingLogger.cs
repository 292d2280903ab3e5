/*
 * Offers static trace, debug, info and warn methods that write through one NLog logger and put the
 * "<取价>" tag in front of every message, so pricing entries can be picked out in the logs.
 */
using NLog;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class PricingLogger
    {
        /// <summary>
        /// The tag is joined directly to the message with no separator.
        /// </summary>
        private const string LogTag = "<取价>";

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lets callers skip building costly messages when trace or debug output is switched off.
        /// </summary>
        public static bool IsTraceEnabled
        {
            get
            {
                return _logger.IsTraceEnabled;
            }
        }

        public static bool IsDebugEnabled
        {
            get
            {
                return _logger.IsDebugEnabled;
            }
        }

        public static void Trace(string message)
        {
            _logger.Trace(LogTag + message);
        }

        public static void Debug(string message)
        {
            _logger.Debug(LogTag + message);
        }

        public static void Info(string message)
        {
            _logger.Info(LogTag + message);
        }

        public static void Warn(string message)
        {
            _logger.Warn(LogTag + message);
        }
    }
}
