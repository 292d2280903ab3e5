/*
 * Fixed MVVM message tokens. CloseQuickPay's string value is QuickPayResult, so matching on the
 * text uses that value, not the field name.
 */
namespace MiveDor.Cashier.Business.AppMessaging
{
    /// <summary>
    /// mvvm内部固定的消息
    /// </summary>
    public static class MvvmMessages
    {
        public const string CloseQuickPay = "QuickPayResult";
        public const string ExitMorepayMemberRechage = "ExitMorepayMemberRechage";
        public const string PayRegisterSuccess = "PayRegisterSuccess";
    }
}
