// Stand-in for the SaaS back end's activation, licence and merchant-access services. The
// activation check stays in force: every request here is refused, whatever it carries.
namespace SaasBackEnd
{
    public static class ActivationEndpoints
    {
        public const int CodeRefused = 40301;
        public const string Refused = "激活失败：激活码无效";
        public const string AccessRefused = "商户未完成入网";

        public static void Register(BackEndServer server)
        {
            // terminal activation by activation code (NetUrl.DeviceActive)
            server.Map("device/code/apply", r => BackEndResponse.Fail(CodeRefused, Refused));
            // device registration with a merchant licence code (NetUrl.JalvotoDeviceActivate)
            server.Map("registerDeviceId", r => BackEndResponse.Fail(CodeRefused, Refused));
            // merchant access: the merchant is never accessed, and binding is refused
            server.Map("open/access/query", r => BackEndResponse.Fail(CodeRefused, AccessRefused));
            server.Map("open/merchant/sendSmsCode", r => BackEndResponse.Fail(CodeRefused, AccessRefused));
            server.Map("open/merchant/bind", r => BackEndResponse.Fail(CodeRefused, AccessRefused));
        }
    }
}
