using System;

namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    /// These codes differ from MiveDorPaymentSigns for the same name. For example, Cash is "01"
    /// here and "02" there. Mixing the two classes misreads payments.
    /// </summary>
    [Obsolete("弃用，更换为SaoBeiPaymentSigns")]
    public static class PaymentSigns
    {
        public const string Other = "00";
        public const string Cash = "01";
        public const string MemberCard = "02";
        public const string Alipay = "04";
        public const string Wx = "05";
        public const string TrimFraction = "06";
        public const string Coupon = "07";
        public const string Point = "08";
        public const string Wallet = "10";
        public const string YunShanFu = "11";
        public const string BestPay = "12";
        public const string QrCode = "13";
    }

    public static class MiveDorPaymentSigns
    {
        /// <summary>
        /// Other through Merge, N7 and SchoolPay equal the EnumMeta Code values on
        /// MiveDorPaymentMethod.
        /// </summary>
        public const string Other = "00";
        public const string Scan = "01";
        public const string Cash = "02";
        public const string Member = "03";
        public const string QrCode = "04";
        public const string Merge = "05";
        public const string N7 = "N7";
        public const string SchoolPay = "10";
        /// <summary>
        /// The "local:" prefix keeps these two signs apart from the plain two-character codes
        /// above.
        /// </summary>
        public const string Coupon = "local:06";
        public const string TrimFraction = "local:07";
    }
}
