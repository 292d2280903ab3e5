/*
 * Snapshot of service status, activation and SDK version; the no-target fallback is Stopped, empty
 * code, not activated and "-".
 */
namespace MiveDor.Cashier.Service.Hub.Ai.Model
{
    public class AiServcieState
    {
        public Infrastructure.Invocation.ServiceStatus ServiceStatus { get; set; }
        public bool IsActivated { get; set; }
        public string ActivatedCode { get; set; }
        public string SdkVersion { get; set; }
    }
}
