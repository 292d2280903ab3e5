/*
 * Pays an order from the member's card balance and records the payment. MemberPayAsync runs the
 * blocking MemberCardPay call on a worker thread. It then builds a member-card pay detail and
 * appends it through MorePayViewModel, which may finish the order. The result is a success flag
 * with a message for the cashier. The debited flag lets the failure paths tell a failed charge
 * apart from a charge whose local record could not be added.
 */
using System;
using System.Threading.Tasks;
using Prism.Ioc;
using MiveDor.Cashier.Business.Context;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.ServerApi.Member;

namespace MiveDor.Cashier.Client.Business.Pay
{
    public class MemberPayProcess : LogBase, IMemberPay
    {
        private readonly IContainerProvider _containerProvider;

        private readonly MemberApi _memberHttpApi = new MemberApi();

        public MemberPayProcess(IContainerProvider containerProvider)
        {
            _containerProvider = containerProvider;
        }

        public async Task<Tuple<bool, string>> MemberPayAsync(EntireOrder entireOrder, decimal amount)
        {
            var debited = false;
            try
            {
                // debited is set only after this call returns, so an exception thrown by it
                // reaches the catch blocks with debited still false.
                await Task.Run(() => _memberHttpApi.MemberCardPay(entireOrder.MemberInfo.id, amount, string.Empty,
                    entireOrder.OrderID, entireOrder.OrderNo, false, 0m, 0m));
                debited = true;

                var payMode = CacheDataProvider.GetPayMode(MiveDorPaymentSigns.Member, true);
                var payDetail = OrderBuilder.BuildMemberCardPay(entireOrder.MemberInfo, payMode, amount, "");
                // MorePayViewModel is resolved from the container on each call rather than
                // injected.
                _containerProvider.Resolve<MorePayViewModel>().AppendPayAndFinishIfFullyPaid(payDetail, false);

                return Tuple.Create(true, "会员支付成功");
            }
            catch (ServiceException ex)
            {
                // Once the card has been charged, the message tells the cashier not to charge it
                // again instead of suggesting a retry.
                if (debited)
                {
                    return Tuple.Create(false, "会员卡已扣款成功，但支付记录添加失败，请勿重复扣款");
                }

                // Error code 99800 from the member API is turned into the fixed
                // insufficient-balance message; other service errors pass their own message
                // through.
                if ((int)ex.ErrorCode == 99800)
                {
                    return Tuple.Create(false, "会员卡余额不足，请更换会员卡支付");
                }

                return Tuple.Create(false, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Info("会员卡支付异常:", ex);
                if (debited)
                {
                    return Tuple.Create(false, "会员卡已扣款成功，但支付记录添加失败，请勿重复扣款");
                }

                return Tuple.Create(false, "会员卡扣款失败，请重试");
            }
        }
    }
}
