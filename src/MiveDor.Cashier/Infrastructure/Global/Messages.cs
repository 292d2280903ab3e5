/*
 * Fixed Chinese prompt and hint texts for input boxes and payment options, kept as compile-time
 * constants.
 */
namespace MiveDor.Cashier.Infrastructure.Global
{
    public static class Messages
    {
        public const string GiftCardInputTip = "请输入礼品卡卡号或名称";

        /// <summary>
        /// The double space before the F1 hint is part of the text.
        /// </summary>
        public const string GiftCardPayUseTip = "礼品卡号  读卡(F1)";

        public const string UserInputTip = "输入工号 姓名";

        public const string CashPayTip = "现金";

        public const string MobilePayTip = "微信 支付宝 云闪付";

        public const string MemberCardPayTip = "会员号 手机号 卡号";

    }
}
