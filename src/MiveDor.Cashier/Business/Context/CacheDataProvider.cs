/*
 * Looks up payment modes and member levels in the current POS data bag, optionally raising an
 * error through Assert.NotNull when nothing is found. The mobile lookup maps an online payment
 * type to a payment sign and then reuses the same sign lookup.
 */
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Common.Context;

namespace MiveDor.Cashier.Business.Context
{
    /// <summary>
    /// 基本资料缓存数据提供器
    /// </summary>
    public class CacheDataProvider
    {
        /// <summary>
        /// Expression-bodied, so each access reads Pos.Instance.Data again and sees whatever data
        /// bag is current.
        /// </summary>
        private static DataBag _dataBag => Pos.Instance.Data;

        /// <summary>
        /// 获取收款方式
        /// </summary>
        public static PosPayMode GetPayMode(string paymentSign, bool errorNotFound = false)
        {
            // The first payment mode whose Pmsign equals paymentSign, or null.
            var payMode = _dataBag.AllPaymentMethods.Find(a => a.Pmsign == paymentSign);
            // A points payment with no configured entry gets a synthesized mode built from the
            // points name and sign. A configured entry with that sign is returned instead.
            if (paymentSign == ((string)null).ZpcPointsPaysignName() && payMode == null)
            {
                return new PosPayMode() { Pmname = ((string)null).ZpcPointsPayName(), Pmsign = ((string)null).ZpcPointsPaysignName() };
            }
            // The message is built lazily in a lambda, with the unknown sign placed between two
            // text parts. When no exception is raised, a null payMode is returned.
            Assert.NotNull(errorNotFound, payMode, () => ((string)null).Notallowedtomodifypaymentbyposmachine() + paymentSign + ((string)null).Invalidpayment());
            return payMode;
        }

        public static PosPayMode GetMobilePayMode(OnlinePaymentMethodType onlinePaymentMethod, bool errorNotFound = false)
        {
            // Translates the online method to a payment sign, then follows the same lookup and
            // not-found handling as GetPayMode.
            var payCode = Service.PayService.PayHelper.MapToPaymentSign(onlinePaymentMethod);
            return GetPayMode(payCode, errorNotFound);
        }

        /// <summary>
        /// 根据会员级别Id查询会员级别信息
        /// </summary>
        /// <param name="memberLevelId">会员级别id</param>
        /// <param name="errorNotFound">未查询到会员级别信息是否抛出异常 默认false</param>
        /// <returns>会员级别信息</returns>
        public static PosMemberLevel GetMemberLevel(long memberLevelId, bool errorNotFound = false)
        {
            // The first level whose ID matches, or null.
            var memberLevelPrice = _dataBag.AllMemberLevels.Find(a => a.ID == memberLevelId);
            // Unlike GetPayMode, the message here is built eagerly, on every call.
            Assert.NotNull(errorNotFound, memberLevelPrice, ((string)null).Membershipissuanceeventcannotcontain_005());
            return memberLevelPrice;
        }
    }
}
