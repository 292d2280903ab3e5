/*
 * Static helpers over payment records: sums of successful amounts by method, status-based finders,
 * pay-mode validation, and mapping of the server rounding setting to a trim mode. "Successful"
 * means Status equals PayStatus.Paid cast to int. FindSuccessfulPays is the shared filter, and it
 * turns a null list into an empty one, so the sums built on it return 0.
 */
using Dapper;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using Newtonsoft.Json;
using MiveDor.Cashier.Data;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
using MiveDor.Cashier.Device.Weight;

using MiveDor.Cashier.Service;
namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    using System.ComponentModel.Design;
    using MiveDor.Cashier.Model.Pay;
    using MiveDor.Cashier.Service.Common;

    public static class OrderPaymentHelper
    {

        public static string GenerateTradeNo(string orderNo)
        {
            return OrderNoService.GenerateTradeNo(orderNo);
        }

        #region 这个方法 校验支付方式  

        public static void CheckPayModeForUse(PosPayMode payMode)
        {
            Assert.NotNull(payMode, "付款方式不存在");
            // The failure message is built lazily by the lambda, so it is only formatted when the
            // check fails.
            Assert.True(payMode.Pmreception, () => "付款方式[" + payMode.Pmsign + " " + payMode.Pmname + "]未在前台启用，请登录商户后台《系统--其他付款方式》开启");
        }
        #endregion

        /// <summary>
        /// Sums Amount over the Paid records; an empty or null list gives 0.
        /// </summary>
        public static decimal GetAllSuccessfulAmount(this List<PosOrderPay> pays)
        {
            return FindSuccessfulPays(pays).Sum(o => o.Amount);
        }

        public static decimal GetSuccessfulAmountByPaymentMethod(List<PosOrderPay> pays,
            MiveDorPaymentMethod paymentMethod)
        {
            // pays must not be null here, because FindAll is called on it before the null-tolerant
            // filter.
            return GetAllSuccessfulAmount(pays.FindAll(o => o.PaymentMethod == paymentMethod));
        }

        public static decimal GetSuccessfulNotCashAndFractionAmount(List<PosOrderPay> pays)
        {
            // Only Cash is excluded, so every other method, Member included, is summed. Example:
            // paid Cash 10, Member 5, Scan 3 gives 8.
            return FindSuccessfulPays(pays).FindAll(o => o.PaymentMethod != MiveDorPaymentMethod.Cash).Sum(o => o.Amount);
        }

        public static decimal GetSuccessfulCashAmount(List<PosOrderPay> pays)
        {
            return FindSuccessAmountByPaymentMethod(pays, MiveDorPaymentMethod.Cash);
        }

        private static decimal FindSuccessAmountByPaymentMethod(List<PosOrderPay> pays,
            MiveDorPaymentMethod paymentMethod)
        {
            return FindSuccessfulPays(pays).FindAll(o => o.PaymentMethod == paymentMethod).Sum(o => o.Amount);
        }

        public static decimal GetSuccessfulMemberCardAmount(List<PosOrderPay> pays)
        {
            return FindSuccessAmountByPaymentMethod(pays, MiveDorPaymentMethod.Member);
        }

        public static List<PosOrderPay> FindSuccessfulPays(List<PosOrderPay> source)
        {
            // A null source yields a fresh empty list; in every case the result is a new list, not
            // the source.
            var arr = source?.FindAll(o => o.Status == (int) PayStatus.Paid) ??
                      new List<PosOrderPay>();
            return arr;
        }

        public static List<PosOrderPay> FindSuccessfulPaysByType(List<PosOrderPay> source,
            MiveDorPaymentMethod paymentMethod)
        {
            return FindSuccessfulPays(source).FindAll(o => o.PaymentMethod == paymentMethod);
        }


        public static PosOrderPay FindNotClosedMobilePayExactOne(List<PosOrderPay> source)
        {
            // Keeps the records that are not Closed and whose method IsMobilePay. The assert
            // requires exactly one, so zero matches also fail, with all pays serialized into the
            // message.
            var notClosedMobilePays = source.FindAll(o => o.Status != (int)PayStatus.Closed && PayService.PayHelper.IsMobilePay(o.PaymentMethod));
            Assert.True(notClosedMobilePays.Count == 1, () =>"支付流水数据错误，发现了多条未关闭状态的支付流水，当前所有支付流水：" + JsonConvert.SerializeObject(source));
            return notClosedMobilePays.First();
        }

        public static List<PosOrderPay> FindNoPaidMobileOrderPays(List<PosOrderPay> orderPays)
        {
            // Returns mobile pays not yet Paid, Closed ones included.
            return orderPays.FindAll(o => PayService.PayHelper.IsMobilePay(o.PaymentMethod) && o.Status != (int) PayStatus.Paid);
        }
        public static bool ExistsAnySuccessful(List<PosOrderPay> source)
        {
            // source must be non-null here.
            return source.Any(o => o.Status == (int)PayStatus.Paid);
        }

        public static MiveDor.Cashier.Model.Enums.AmountFractionTrimMode GetAmountFractionTrimMode(Infrastructure.Model.SaleConfig saleconfig,
            ServerRoundingType serverRoundingType, bool isAmountTailTrimOnlyCash, out RoundingType roundingType)
        {
            int varId = 0;
            // The out value defaults to RoundedMaLing, so it is assigned on every path, including
            // Disabled.
            roundingType = RoundingType.RoundedMaLing;
            AmountFractionTrimMode varFractionTrimMode = AmountFractionTrimMode.Disabled;

            bool IsAutoMaLing = saleconfig?.IsAutoMaLing == true;

            // varId starts at 0 and is never changed, so this branch depends only on
            // serverRoundingType. Disabled leaves the trim mode Disabled. Any other value maps to
            // the same-named RoundingType; values without a case keep RoundedMaLing.
            if (varId == 0 && serverRoundingType != ServerRoundingType.Disabled)
            {
                switch (serverRoundingType)
                {
                    case ServerRoundingType.RoundedMaLing:
                        roundingType = RoundingType.RoundedMaLing;
                        break;
                    case ServerRoundingType.UpwardMaLing:
                        roundingType = RoundingType.UpwardMaLing;
                        break;
                    case ServerRoundingType.DownwardMaLing:
                        roundingType = RoundingType.DownwardMaLing;
                        break;
                    case ServerRoundingType.DownwardMaLingToYuan:
                        roundingType = RoundingType.DownwardMaLingToYuan;
                        break;
                    default:
                        break;
                }
                // Any enabled rounding trims to 角, and isAmountTailTrimOnlyCash selects the
                // cash-only variant. Example: UpwardMaLing with onlyCash true gives roundingType
                // UpwardMaLing and mode 抹零到角只修正Cash.
                varFractionTrimMode = isAmountTailTrimOnlyCash ? AmountFractionTrimMode.抹零到角只修正Cash : AmountFractionTrimMode.抹零到角;
            }
            return varFractionTrimMode;
        }
    }
}
