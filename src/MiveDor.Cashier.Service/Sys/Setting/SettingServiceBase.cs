/*
 * Gives each setting service its own local dictionary store and cloud settings service, plus one
 * logger held in a static field.
 */
using MiveDor.Cashier.Common.Config;

namespace MiveDor.Cashier.Service.Sys.Setting
{
    public abstract class SettingServiceBase
    {
        protected readonly DictionaryService DictionaryService = new DictionaryService();
        protected readonly SystemSettingService CloudSettingService = new SystemSettingService();
        protected static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
