/*
 * Parses the proportional balance-deduction setting from two stored strings and trial-computes how
 * a payment would split between a member's general balance and gift balance, without deducting
 * anything. TryPay rejects a zero or negative total balance. It then either splits by the
 * configured percentages through DeductProportional or, when no setting is given, caps the payment
 * at the total balance through DeductDefault. Every outcome is written onto the
 * BalanceDeductResult created in TryPay, so callers read the paid amounts and the insufficiency
 * flags from it.
 */
using NLog;
using Newtonsoft.Json;
using MiveDor.Cashier.Model.Member.Pay;
using MiveDor.Cashier.Model.Member.Setting;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model;
using System;

namespace MiveDor.Cashier.Service.Member.Balance.Pay
{
    public class MemberBalanceProportionalPay
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns null when the enabled flag is empty or not true. Otherwise it returns what the
        /// JSON deserializer yields for the second string. Errors inside the try are caught and
        /// passed to ExceptionHandler.Handle.
        /// </summary>
        public ForceBalancePayAccountsProportionalSetting ParseProportionalSetting(string enabledValue, string proportiionValue)
        {
            ForceBalancePayAccountsProportionalSetting proportionSetting = null;
            try
            {
                if (enabledValue.IsNotNullAndEmpty() && enabledValue.ToBoolean())
                {
                    proportionSetting = JsonConvert.DeserializeObject<ForceBalancePayAccountsProportionalSetting>(proportiionValue);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "解析余额比例付款设置出错");
            }
            
            return proportionSetting;
        }

        /// <summary>
        /// 试算余额消费结果，并非真正的余额消费
        /// </summary>
        /// <param name="amountToPay">消费总额</param>
        /// <param name="member">会员实体</param>
        /// <param name="proportionalSetting">比例设置</param>
        public BalanceDeductResult TryPay(decimal amountToPay, QueryMemberModel member, ForceBalancePayAccountsProportionalSetting proportionalSetting)
        {
            BalanceDeductResult result = new BalanceDeductResult()
            {
                AmountToPay = amountToPay
            };

            // A zero or negative total balance returns before any split, with TotalPaid left at
            // its default.
            if (member.totalBalanceAmount <= 0)
            {
                result.IsBalanceInsufficient = true;
                result.ErrorMessage = "余额为0，不可支付";
                result.InsufficientDescription = "余额为0";
                return result;
            }

            // A null setting, which ParseProportionalSetting returns when the feature is off,
            // means no split by account.
            if (proportionalSetting != null)
            {
                DeductProportional(amountToPay, member, proportionalSetting, result);
            }
            else
            {
                DeductDefault(amountToPay, member, result);
            }
            return result;
        }

        /// <summary>
        /// Splits amountToPay into a general share and a gift share by the configured percentages,
        /// each rounded by ComputeProportionAmount, then picks a case by whether the total covers
        /// the amount and which account falls short. Example: paying 100 at 70/30 gives shares of
        /// 70 and 30. With balances of 80 and 50, both accounts cover their shares, so 70 + 30 is
        /// paid.
        /// </summary>
        private void DeductProportional(decimal amountToPay, QueryMemberModel member, ForceBalancePayAccountsProportionalSetting proportionalSetting, BalanceDeductResult result)
        {
            result.IsDeductedProportional = true;
            result.DeductRule = $"已开启按比例扣款（实收{proportionalSetting.generalAccountProportion}% + 赠送{proportionalSetting.giftAccountProportion}%）。";

            decimal generalAmount = ComputeProportionAmount(amountToPay, proportionalSetting.generalAccountProportion);
            decimal giftAmount = ComputeProportionAmount(amountToPay, proportionalSetting.giftAccountProportion);

            // The total covers the payment, but one account may still be short of its share.
            if (member.totalBalanceAmount >= amountToPay)
            {
                if (member.balanceAmount >= generalAmount && member.giftAmount >= giftAmount)
                {
                    result.GeneralPaid = generalAmount;
                    result.GiftPaid = giftAmount;
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug("余额按比例分账户扣减，满足场景：总余额足够，普通账户与赠送账户余额都够比例金额。本次可付清待付金额。");
                    }
                }
                else if (member.balanceAmount >= generalAmount)
                {
                    // Example at 70/30 paying 100 with general 90 and gift 10: gift pays all 10
                    // and general pays 90. This is at least its 70 share, because the total covers
                    // the payment.
                    result.GiftPaid = member.giftAmount;  //全额扣减赠送余额
                    result.GeneralPaid = amountToPay - member.giftAmount; //扣减完赠送余额后，剩余应付金额支付给普通余额
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug($"余额按比例分账户扣减，满足场景：总余额足够，普通账户余额够比例金额，但赠送账户不够。将先扣完全部赠送余额{member.giftAmount}元，再扣除普通账户{result.GeneralPaid}元。本次可付清待付金额。");
                    }
                }
                else
                {
                    // Here the general balance is below its share. All of general is taken and
                    // gift is scaled by gift% / general% against it, so the payment stays partial
                    // even though the total would cover it. Example at 70/30: general 40 and gift
                    // 80 pay 40 and the rounded 40 × 30 / 70 (about 17.14).
                    result.IsBalanceInsufficient = true;

                    result.GeneralPaid = member.balanceAmount;
                    // A zero or negative general percentage would divide by zero, so gift pays 0
                    // instead.
                    result.GiftPaid = proportionalSetting.generalAccountProportion <= 0 ? 0 :
                        PriceHelper.RoundAmount(member.balanceAmount * proportionalSetting.giftAccountProportion / proportionalSetting.generalAccountProportion);
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug($"余额按比例分账户扣减，满足场景：总余额足够，赠送账户够扣减比例，但实收账户不够。普通账户将扣完剩余的{member.balanceAmount}元，赠送账户扣除普通金额支付额相应的比例{result.GiftPaid}元");
                    }
                }
            }
            else
            {
                // The total is below the amount, so every branch here pays only part. A 100% rule
                // on one account takes that account's whole balance and nothing from the other.
                result.IsBalanceInsufficient = true;
                if (proportionalSetting.giftAccountProportion == 100)
                {
                    result.GiftPaid = member.giftAmount;
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug($"余额按比例分账户扣减，满足场景：总余额不足，赠送扣减比例为100%，本次只扣减赠送余额{member.giftAmount}元");
                    }
                }
                else if (proportionalSetting.generalAccountProportion == 100)
                {
                    result.GeneralPaid = member.balanceAmount;
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug($"余额按比例分账户扣减，满足场景：总余额不足，普通账户扣减比例为100%，本次只扣减普通余额{member.balanceAmount}元");
                    }
                }
                else
                {
                    // Compares the member's general-to-gift balance ratio with the configured
                    // general-to-gift percentage ratio. An empty gift balance or a zero gift
                    // percentage becomes decimal.MaxValue, so that division is never performed.
                    decimal balanceRatio = member.giftAmount <= 0.0M ? decimal.MaxValue : member.balanceAmount / member.giftAmount;
                    decimal ratioBenchmark = proportionalSetting.giftAccountProportion <= 0 ? decimal.MaxValue : ((decimal)(proportionalSetting.generalAccountProportion)) / proportionalSetting.giftAccountProportion;

                    // If general holds at least its proportional weight, both balances are
                    // emptied. Otherwise general is emptied and gift is scaled to it. Example at
                    // 70/30 (benchmark about 2.33): balances of 60 and 20 give a ratio of 3, so 60
                    // + 20 is paid. Balances of 30 and 40 give a ratio of 0.75, so 30 plus the
                    // rounded 30 × 30 / 70 is paid.
                    if (balanceRatio >= ratioBenchmark)
                    {
                        result.GeneralPaid = member.balanceAmount;
                        result.GiftPaid = member.giftAmount;
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug($"余额按比例分账户扣减，满足场景：总余额不足，且普通余额比例更大，将扣减完普通余额{member.balanceAmount}元和赠送余额{member.giftAmount}元");
                        }
                    }
                    else
                    {
                        result.GeneralPaid = member.balanceAmount;
                        result.GiftPaid = PriceHelper.RoundAmount(member.balanceAmount * proportionalSetting.giftAccountProportion / proportionalSetting.generalAccountProportion);
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug($"余额按比例分账户扣减，满足场景：总余额不足，且赠送余额比例更大，将先扣减完普通余额{member.balanceAmount}，再以实际扣减的普通金额为基准，等比例扣减赠送余额{result.GiftPaid}元");
                        }
                    }
                }
            }
            // TotalPaid is summed for every proportional case and then compared with amountToPay
            // to choose the insufficiency text.
            result.TotalPaid = result.GeneralPaid + result.GiftPaid;

            if (result.TotalPaid < amountToPay)
            {
                result.IsBalanceInsufficient = true;
                // The detailed message is used only when general paid less than its rounded share,
                // e.g. 40 paid against a share of 70. Otherwise the generic text is used.
                if (result.GeneralPaid < generalAmount)
                {
                    result.InsufficientDescription = $"余额不足！实收账户余额仅剩{member.balanceAmount}元，不足以支付应付比例金额{generalAmount}元！";
                }
                else
                {
                    result.InsufficientDescription = "余额不足";
                }
            }
        }

        /// <summary>
        /// Rounds totalAmount × proportion / 100 with PriceHelper.RoundAmount; e.g. 99.99 at 30% is
        /// 29.997 before rounding.
        /// </summary>
        private decimal ComputeProportionAmount(decimal totalAmount, int proportion)
        {
            var propAmount = PriceHelper.RoundAmount(totalAmount * proportion / 100M);
            return propAmount;
        }

        /// <summary>
        /// Sets only TotalPaid, as the smaller of the amount and the total balance; GeneralPaid and
        /// GiftPaid are not touched. Example: paying 100 from a total of 60 gives TotalPaid 60 and
        /// marks the payment insufficient.
        /// </summary>
        private BalanceDeductResult DeductDefault(decimal amountToPay, QueryMemberModel member, BalanceDeductResult result)
        {
            result.TotalPaid = Math.Min(amountToPay, member.totalBalanceAmount);
            result.IsBalanceInsufficient = result.TotalPaid < amountToPay;

            if (result.IsBalanceInsufficient)
            {
                result.InsufficientDescription = "余额不足";
            }

            return result;
        }
    }
}
