/*
 * Settings passed into every PaymentBase operation: the configured pay modes that EnsurePayMode
 * searches by Pmsign, the trim mode and rounding type as produced by GetAmountFractionTrimMode,
 * and the owner and paying member. It is a plain mutable holder with no validation, so
 * AllPaymentMethods must be set before EnsurePayMode calls Find on it.
 */
namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    using System.Collections.Generic;
    using MiveDor.Cashier.Common.Enums;
    using MiveDor.Cashier.Model;
    using MiveDor.Cashier.Model.DbEntity;
    using MiveDor.Cashier.Model.Enums;

    public class PayingContext
    {
        /// <summary>
        /// 系统中的支付方式信息
        /// </summary>
        public List<PosPayMode> AllPaymentMethods { get; set; }

        /// <summary>
        /// 抹零设置
        /// </summary>
        public AmountFractionTrimMode FractionTrimMode { get; set; }

        /// <summary>
        /// 抹零类型
        /// </summary>
        public RoundingType FractionTrimType { get; set; }

        /// <summary>
        /// 所有者信息
        /// </summary>
        public QueryMemberModel OwnerMember { get; set; }

        /// <summary>
        /// 支付人信息
        /// </summary>
        public QueryMemberModel PayMember { get; set; }
    }
}
