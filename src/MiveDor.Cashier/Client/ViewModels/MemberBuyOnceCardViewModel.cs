/*
 * Lets a member buy one or more once-cards with a mobile payment code. The card list comes from
 * LimitedCardService, and TotalPrice sums the checked cards; it is refreshed through a static
 * callback that each card model invokes when its check state changes. MobileOnceCard validates the
 * code and starts a payment for the checked total. On success, OnPaySuccess registers one purchase
 * per card with the server, prints a ticket per card and unchecks the cards. Failures are reported
 * through toasts and the log.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using NLog;
using Prism.Events;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member.OnceCard;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Model.ScanModel;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.MiveDorPay;
using MiveDor.Cashier.Service.PayService;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 会员购买次卡：列出可售次卡，勾选后由顾客出示付款码付款，付款成功后向服务器登记购买并打印小票
    /// </summary>
    public class MemberBuyOnceCardViewModel : MiveDorViewModelBase
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 次卡服务
        /// </summary>
        private readonly LimitedCardService _limitedCardService = new LimitedCardService();

        private readonly PayCodeValidator _payCodeValidator = new PayCodeValidator();

        /// <summary>
        /// 会员信息
        /// </summary>
        private readonly QueryMemberModel _memberInfo;

        public MemberBuyOnceCardViewModel(QueryMemberModel memberInfo) : base(null)
        {
            _memberInfo = memberInfo;
            OnceCardBuyList = new ObservableCollection<OnceCardBuyListModel>(_limitedCardService.GetLimitedCardList());
            // Static callback shared by every card model; the last constructed screen owns it.
            OnceCardBuyListModel.ExchangedCheckedAction = () => OnPropertyChanged(nameof(TotalPrice));
        }

        private ObservableCollection<OnceCardBuyListModel> _onceCardBuyList;

        /// <summary>
        /// 可售次卡
        /// </summary>
        public ObservableCollection<OnceCardBuyListModel> OnceCardBuyList
        {
            get => _onceCardBuyList;
            set
            {
                if (Equals(_onceCardBuyList, value))
                {
                    return;
                }
                _onceCardBuyList = value;
                OnPropertyChanged(nameof(OnceCardBuyList));
                OnPropertyChanged(nameof(TotalPrice));
            }
        }

        /// <summary>
        /// 勾选次卡的售价合计
        /// </summary>
        public decimal TotalPrice => OnceCardBuyList?.Where(o => o.IsChecked).Sum(o => o.salePrice) ?? 0m;

        /// <summary>
        /// 顾客出示付款码，付勾选次卡的合计
        /// </summary>
        public async void MobileOnceCard(string code)
        {
            // The checked cards are captured now, so later checkbox changes do not alter what is
            // paid for or registered.
            var cards = OnceCardBuyList.Where(o => o.IsChecked).ToList();
            if (cards.Count == 0)
            {
                Toast.Show("请选择需购买的次卡");
                return;
            }

            // A code that fails validation stops the flow before the payment service is touched.
            var payCodeModel = _payCodeValidator.ValidatePayCode(code);
            if (!payCodeModel.IsOk)
            {
                Toast.Show("付款码识别失败");
                return;
            }

            // Handlers are attached to the resolved service before the payment starts, and the
            // success handler carries the captured card list.
            var paymentService = GlobalContainer.Resolve<PaymentService>();
            paymentService.SuccessEvent += response => OnPaySuccess(cards);
            paymentService.PayFailEvent += response => Toast.Show(response?.ReturnMsg ?? "支付失败");
            paymentService.TimeOutEvent += () => Toast.Show("支付超时");

            // Example: checked cards priced 30.00 and 19.90 give 49.90, which YuanToFen converts
            // before it is sent as a string in total_fee.
            var payParameters = new SancPayParameters
            {
                total_fee = MoneyHelper.YuanToFen(cards.Sum(o => o.salePrice)).ToString(),
                auth_no = payCodeModel.PayCode,
                url = ApplicationConfig.Pay,
                order_body = "购买次卡",
                operator_id = Global.UserInfo.userId
            };
            await paymentService.ProcessPaymentAsync(payParameters, CancellationToken.None);
        }

        /// <summary>
        /// 付款成功：每张次卡一个订单号向服务器登记购买，登记成功后逐张打印小票
        /// </summary>
        private void OnPaySuccess(List<OnceCardBuyListModel> cards)
        {
            // One payment method type and one purchase time are shared by every card in this
            // payment.
            var paymentMethodType = PayHelper.ConvertPaymentMethodToUsualPayType(MiveDorPaymentMethod.Mobilepayment).ToInt();
            var buyDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Each card gets its own order number. reqs keeps the order of cards, which the
            // printing loop relies on when it pairs cards[i] with reqs[i].
            var reqs = cards.Select(o => new PurchaseOnceCardReq
            {
                buyDate = buyDate,
                limitedCardId = o.id,
                memberId = _memberInfo.id,
                memo = string.Empty,
                orderNo = OrderNoService.GenerateOrderNo(TradeOrderType.OnceCard),
                paidAmount = o.salePrice,
                paymentMethodType = paymentMethodType,
                posNo = Pos.Instance.LoginResultInfo.posNo
            }).ToList();

            try
            {
                // A null or empty result counts as a failed registration. In that case no ticket
                // is printed and the cards stay checked.
                var result = _limitedCardService.MemberLimitedCardPurchase(reqs);
                if (result == null || result.Count == 0)
                {
                    Toast.Show("次卡购买登记失败");
                    return;
                }

                Toast.Show("次卡购买成功");
                for (var i = 0; i < cards.Count; i++)
                {
                    // A print failure for one card is shown, but it does not stop the tickets for
                    // the other cards.
                    var printRes = PrintBuyOnceCardTicket(cards[i], reqs[i]);
                    if (!printRes.Item1)
                    {
                        Toast.Show(printRes.Item2);
                    }
                }
                foreach (var card in cards)
                {
                    card.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"次卡购买：{ex}");
                Toast.Show("次卡购买登记失败");
            }
        }

        /// <summary>
        /// 购买次卡小票
        /// </summary>
        private Tuple<bool, string> PrintBuyOnceCardTicket(OnceCardBuyListModel card, PurchaseOnceCardReq req)
        {
            var ticket = new BuyOnceCardTicket
            {
                TicketType = PrintTicketEnum.BuyTimeCardTicket
            };
            // Checked before any values are built, so nothing is filled in when this ticket type
            // is not enabled for printing.
            if (!PrintManager.Instance.CanPrint(ticket))
                return Tuple.Create(false, "请在小票打印类型中勾选该小票!");
            ticket.values = new List<VariableValueTemplate>
            {
                Value(TicketKeyType.OrderCode, req.orderNo),
                Value(TicketKeyType.ChargeBy, Pos.Instance.LoginResultInfo.loginName),
                Value(TicketKeyType.RechargeTime, req.buyDate),
                Value(TicketKeyType.ShopOnceCardTypeName, card.limitedCardTypeStr),
                Value(TicketKeyType.ShopOnceCardName, card.limitedCardName),
                Value(TicketKeyType.ShopOnceCardTimes, card.limitNumber.ToString()),
                Value(TicketKeyType.PayType, "移动支付"),
                Value(TicketKeyType.RechargeAmount, card.salePrice.ToString("0.00")),
                Value(TicketKeyType.MemberName, _memberInfo.mname),
                Value(TicketKeyType.MemberMobile, CommonMethods.MobileReplace(_memberInfo.mobile))
            };
            return PrintManager.Instance.DoPrint(ticket, true);
        }

        private static VariableValueTemplate Value(TicketKeyType key, string value)
        {
            // Every value is a plain Normal entry keyed by the TicketKeyType name, for example
            // "OrderCode".
            return new VariableValueTemplate
            {
                DataType = DataType.Normal,
                Key = key.ToString(),
                Value = value
            };
        }
    }
}
