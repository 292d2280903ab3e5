using Prism.Events;
using MiveDor.Cashier.Model.Sys.Ai;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// Ai 配置
    /// </summary>
    public class AiSettingChangedEvent : PubSubEvent<AiSetting> { }
}
