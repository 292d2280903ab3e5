/*
 * Keeps one point-of-sale order together with its line items, payment records, discounts, optional
 * coupon and member info, and works out the order's payment figures from them. Most amounts are
 * read through OrderInfo, so OrderInfo must be set before they are used. Every "paid" figure
 * counts only payments whose Status equals PayStatus.Paid. UnreceivedAmount, IsFullyPaid and the
 * per-method totals are recalculated from the current lists on every read, so they follow any
 * later change to OrderPays or OrderDiscount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using NLog;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Model.Common.Extensions;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 维护订单与优惠、支付之间的1:0..n关系
    /// </summary>
    public class EntireOrder
    {
        /// <summary>
        /// The instance is built once, on first access, through the Lazy below, and every later
        /// read returns that same object. Any change made to it is therefore seen by every caller
        /// that uses Empty.
        /// </summary>
        public static EntireOrder Empty => _lazyEmpty.Value;
        private static readonly Lazy<EntireOrder> _lazyEmpty = new Lazy<EntireOrder>(CreateEmptyEntireOrder);
        private static EntireOrder CreateEmptyEntireOrder()
        {
            // OrderInfo is set to a new PosOrder, so the delegating properties such as OrderID and
            // OrderNo can be read without a null reference. The three lists keep their empty
            // initial values.
            return new EntireOrder { OrderInfo = new PosOrder() };
        }

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        
        public PosOrder OrderInfo { get; set; }

        /// <summary>
        /// 当前订单所使用的优惠券（目前单品仅支持使用一张）
        /// </summary>
        public MemberCouponItem CouponItem { get; set; }

        public List<PosOrderItem> OrderItems { get; set; } = new List<PosOrderItem>();
        
        public List<PosOrderPay> OrderPays { get; set; } = new List<PosOrderPay>();
        
        /// <summary>
        /// Each read builds a new list with FindAll. Adding to or removing from the result leaves
        /// OrderPays unchanged.
        /// </summary>
        public List<PosOrderPay> SuccessfulOrderPays => OrderPays.FindAll(o => o.Status == (int)PayStatus.Paid);

        public List<PosOrderDiscount> OrderDiscount { get; set; } = new List<PosOrderDiscount>();

        public SaleOrderType OrderType => OrderInfo.OrderType;

        /// <summary>
        /// Starts at -1, which is not a valid index into any list.
        /// </summary>
        public int SelectedItemIndex { get; set; } = -1;

        public QueryMemberModel MemberInfo { get; set; }
        public bool IsMember => MemberInfo != null;
        /// <summary>
        /// The null check runs first and short-circuits, so isPlusMember is never read when there
        /// is no member.
        /// </summary>
        public bool IsPlusMember => MemberInfo != null&& MemberInfo.isPlusMember;

        /// <summary>
        /// These properties and OrderType read straight through OrderInfo, so they throw
        /// NullReferenceException if OrderInfo is null.
        /// </summary>
        public long OrderID => OrderInfo.Id;
        public long OrderFlowCode => OrderInfo.SerialNo;
        public string OrderNo => OrderInfo.Orderno;
        public decimal TotalQuantity => OrderInfo.Totalquantity;
        public decimal ReceivableAmount => OrderInfo.Receivableamount;
        public decimal DiscountAmount => OrderInfo.Discountamount;


        /// <summary>
        /// Sums the Amount of all Paid records and passes the total through ToAmount. The property
        /// below is computed in exactly the same way.
        /// </summary>
        public decimal ReceivedAmount => FindSuccessfulPays().Sum(o => o.Amount).ToAmount();
        public decimal ReceivedAmountFractionTrimedExcluded => FindSuccessfulPays().Sum(o => o.Amount).ToAmount();

        public decimal UnreceivedAmount
        {
            get
            {
                // Receivable (after trimming) minus received. For example, if TotalAmount is 100,
                // the discounts are 5 and 3.5, and 50 has been paid, the result is 91.5 - 50 =
                // 41.5.
                var uncollectedAmount = FractionTrimedReceivableAmount - ReceivedAmountFractionTrimedExcluded;
                // Before the assertion runs, the whole order, its items, discounts and payments
                // are written to the log as JSON, so the data that led to a negative balance is
                // recorded.
                if (uncollectedAmount < 0)
                {
                    StringBuilder msgBuilder = new StringBuilder();
                    msgBuilder.Append("当前订单信息：" + OrderInfo.ToJson());
                    msgBuilder.Append("当前订单明细：" + OrderItems.ToJson());
                    msgBuilder.Append("当前订单优惠：" + OrderDiscount.ToJson());
                    msgBuilder.Append("当前订单支付：" + OrderPays.ToJson());
                    _logger.Info(msgBuilder.ToString());
                }
                Assert.NotNegative(uncollectedAmount, $"待收金额错误: 待收金额为负值[{uncollectedAmount}]，应收=[{FractionTrimedReceivableAmount}], 已收=[{ReceivedAmountFractionTrimedExcluded}]，其中金额都已抹零");
                return uncollectedAmount;
            }
        }

        /// <summary>
        /// Also needs at least one Paid record. An order whose receivable works out to 0 but has no
        /// successful payment is therefore not fully paid.
        /// </summary>
        public bool IsFullyPaid => UnreceivedAmount == 0 && FindSuccessfulPays().Any();
        public decimal ChangeAmount => OrderInfo.Changeamount;
        public decimal FractionAmount => OrderInfo.Malingamount;
        public decimal PreGlobalFractionAmount { get; set; }
        /// <summary>
        /// TotalAmount minus the sum of every discount of any type. With no discounts this equals
        /// TotalAmount.
        /// </summary>
        public decimal FractionTrimedReceivableAmount => OrderInfo.TotalAmount - OrderDiscount.Sum(o => o.DiscountAmount);
        public decimal CashPaidAmount => SumSuccesfulPaymentAmount("02");
        public decimal MobilePaidAmount => SumSuccesfulPaymentAmount("01");

        public decimal CouponPaidAmount
        {
            get
            {
                // Only the first discount whose type is Coupon is read. If there is none, the
                // result is 0.
                var discount = OrderDiscount.Find(o => o.PreferentialType == PreferentialType.Coupon);
                if (discount != null)
                {
                    return discount.DiscountAmount;
                }

                return 0m;
            }
        }

        public decimal PointPaidAmount => SumSuccesfulPaymentAmount("08");
        public decimal MemberCardPaidAmount => SumSuccesfulPaymentAmount("03");
        public decimal WalletPaidAmount => SumSuccesfulPaymentAmount("10");
        public decimal OtherPayAmount => SumSuccesfulPaymentAmount(MiveDorPaymentMethod.Other);
        public decimal DeliveryAmount => OrderInfo.Freightamount;
        public decimal CouponAmount => OrderInfo.CouponAmount;
        public string ContactName { get; set; }
        public string ContactMobile { get; set; }
        public string ConsigneeDetailAddress { get; set; }
        public string StrReceiveType { get; set; }
        public string DeliveryTime { get; set; }

        /// <summary>
        /// Matches PayNo exactly, using ordinal string equality. The code literals passed by the
        /// properties above are compared as they stand.
        /// </summary>
        private decimal SumSuccesfulPaymentAmount(string paymentSign)
        {
            return FindSuccessfulPays().FindAll(o => o.PayNo == paymentSign).Sum(o => o.Amount);
        }

        /// <summary>
        /// The same sum as the string overload, but it matches on the PaymentMethod enum instead of
        /// PayNo.
        /// </summary>
        private decimal SumSuccesfulPaymentAmount(MiveDorPaymentMethod paymentMethod)
        {
            return FindSuccessfulPays().FindAll(o => o.PaymentMethod == paymentMethod).Sum(o => o.Amount);
        }

        private List<PosOrderPay> FindSuccessfulPays()
        {
            return OrderPays.FindAll(o => o.Status == (int)PayStatus.Paid);
        }

        public bool IsExceedLimit { get; set; } 
        public bool IsPrompted { get; set; }

        public string ReadableIdentity => $"订单[{OrderNo}]";

        public Dictionary<long, decimal> SaleOrderProductCount = new Dictionary<long, decimal>();

    }
}
