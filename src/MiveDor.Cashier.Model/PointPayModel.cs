/*
 * Models for member point activity: a point-change result (PointChangedModel with a Summary and
 * per-change ChangeItemsItem rows), request and info shapes for gift exchange and point payment,
 * and one bindable row type, PointExchangeGiftModel. That row type is the only one with behaviour.
 * Each setter skips a value equal to the current one; otherwise it stores the value and calls
 * OnPropertyChanged. Setting ExchangeQuantity recalculates CurPoint and TotalAmount from Point and
 * Amount and then calls ExchangedPointAction, so Point and Amount must be set before the quantity
 * for the totals to match.
 */
using Mapster;
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// One member card's point change: the overall figures go in summary and the individual
    /// movements in changeItems; both stay null unless assigned.
    /// </summary>
    public class PointChangedModel
    {
        public string memberCardId { get; set; }

        public Summary summary { get; set; }

        public System.Collections.Generic.List<ChangeItemsItem> changeItems { get; set; }
    }

    public class ChangeItemsItem
    {
        /// <summary>
        /// changeType is a decimal code, not an enum, and nothing in this file gives its values a
        /// meaning.
        /// </summary>
        public decimal changeType { get; set; }

        public decimal preValue { get; set; }

        public decimal changedValue { get; set; }

        public decimal afterValue { get; set; }
    }

    /// <summary>
    /// Bindable row for one exchangeable gift. Its properties fall into three groups: product
    /// identity (BarCode to SpecId), exchange state (IsChecked, ExchangeQuantity, RuleId and the
    /// derived CurPoint and TotalAmount), and per-unit inputs and limits (Price, Point, Amount and
    /// the string limit fields). Only ExchangeQuantity writes other properties, and only IsChecked
    /// and ExchangeQuantity call ExchangedPointAction.
    /// </summary>
    public class PointExchangeGiftModel : BaseModel
    {
        /// <summary>
        /// 兑换后刷新积分显示
        /// </summary>
        public System.Action ExchangedPointAction;


        /// <summary>
        /// Each backing field is written only by its own property setter, so every change passes
        /// through the equality check and the notification.
        /// </summary>
        private string barCode;

        private string subNo;

        private string productName;

        private string unitName;

        private long unitId;

        private string specName;

        private long specId;

        private bool _isChecked;

        private int exchangeQuantity;

        private long ruleId;

        /// <summary>
        /// curPoint and totalAmount are derived values. ExchangeQuantity's setter recomputes them,
        /// but they can also be set directly, and then they no longer equal quantity times Point or
        /// Amount until the quantity changes again.
        /// </summary>
        private int curPoint;

        private decimal price;

        private int point;

        private decimal amount;

        private decimal totalAmount;

        /// <summary>
        /// The limit and remaining counts are strings. Nothing in this class bounds
        /// ExchangeQuantity by them, and they must be parsed before any numeric comparison.
        /// </summary>
        private string limitQuantity;

        private string remainQuantity;

        private string memberRemainQuantity;

        private string exchangeRequirement;

        private string totalExchangeRequirement;

        /// <summary>
        /// 商品条码
        /// </summary>
        public string BarCode
        {
            get
            {
                return barCode;
            }

            set
            {
                // The comparison is ordinal, so it is case-sensitive and culture-insensitive, and
                // two nulls compare equal; assigning null again raises no notification.
                if (string.Equals(barCode, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                barCode = value;
                // The notification comes after the field is written, so a listener reading BarCode
                // gets the new value; the other setters follow the same order.
                OnPropertyChanged(nameof(BarCode));
            }
        }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string SubNo
        {
            get
            {
                return subNo;
            }

            set
            {
                if (string.Equals(subNo, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                subNo = value;
                OnPropertyChanged(nameof(SubNo));
            }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName
        {
            get
            {
                return productName;
            }

            set
            {
                if (string.Equals(productName, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                productName = value;
                OnPropertyChanged(nameof(ProductName));
            }
        }

        /// <summary>
        /// 商品计量单位
        /// </summary>
        public string UnitName
        {
            get
            {
                return unitName;
            }

            set
            {
                if (string.Equals(unitName, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                unitName = value;
                OnPropertyChanged(nameof(UnitName));
            }
        }

        /// <summary>
        /// 商品计量单位Id
        /// </summary>
        public long UnitId
        {
            get
            {
                return unitId;
            }

            set
            {
                // A long id of 0 is stored and notified like any other value; the class gives 0 no
                // special meaning.
                if (unitId == value)
                {
                    return;
                }
                unitId = value;
                OnPropertyChanged(nameof(UnitId));
            }
        }

        /// <summary>
        /// 商品规格
        /// </summary>
        public string SpecName
        {
            get
            {
                return specName;
            }

            set
            {
                if (string.Equals(specName, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                specName = value;
                OnPropertyChanged(nameof(SpecName));
            }
        }

        /// <summary>
        /// 商品规格Id
        /// </summary>
        public long SpecId
        {
            get
            {
                return specId;
            }

            set
            {
                if (specId == value)
                {
                    return;
                }
                specId = value;
                OnPropertyChanged(nameof(SpecId));
            }
        }

        /// <summary>
        /// 是否勾选
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // The guard keeps repeated assignments of the same state silent, so
                // ExchangedPointAction fires only on an actual toggle.
                if (_isChecked == value)
                {
                    return;
                }
                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
                // Called after the notification, so a handler that totals the checked rows sees
                // this row's new state. Unchecking does not reset ExchangeQuantity, CurPoint or
                // TotalAmount, so such a handler must filter on IsChecked itself.
                ExchangedPointAction?.Invoke();
            }
        }

        /// <summary>
        /// 兑换数量
        /// </summary>
        public int ExchangeQuantity
        {
            get
            {
                return exchangeQuantity;
            }

            set
            {
                // Assigning the current quantity again returns here and skips both the
                // recalculation and the callback.
                if (exchangeQuantity == value)
                {
                    return;
                }
                exchangeQuantity = value;
                OnPropertyChanged(nameof(ExchangeQuantity));
                // Assigned through the property, so CurPoint raises its own notification only when
                // the product differs. For example, Point 50 with quantity 3 gives 150. This is
                // int arithmetic, so quantity times Point must stay within int range.
                CurPoint = value * Point;
                    // Decimal product of the per-unit Amount and the quantity, for example 2.5 × 3
                    // = 7.5. A quantity of 0 drops both CurPoint and TotalAmount to 0.
                    TotalAmount = Amount * value;
                    // Runs last, after both derived values are updated, so the handler reads
                    // consistent totals. It is skipped when no action is attached.
                    ExchangedPointAction?.Invoke();
            }

        }

        /// <summary>
        /// 兑换id
        /// </summary>
        public long RuleId
        {
            get
            {
                return ruleId;
            }

            set
            {
                if (ruleId == value)
                {
                    return;
                }
                ruleId = value;
                OnPropertyChanged(nameof(RuleId));
            }
        }

        /// <summary>
        /// 需消耗积分
        /// </summary>
        public int CurPoint
        {
            get
            {
                return curPoint;
            }

            set
            {
                // CurPoint itself never calls ExchangedPointAction, so a direct assignment does
                // not refresh anything hooked to that action.
                if (curPoint == value)
                {
                    return;
                }
                curPoint = value;
                OnPropertyChanged(nameof(CurPoint));
            }
        }

        /// <summary>
        /// 会员销售价
        /// </summary>
        public decimal Price
        {
            get
            {
                return price;
            }

            set
            {
                // decimal.Equals compares numeric value, so 1.0 and 1.00 count as equal and raise
                // no notification.
                if (decimal.Equals(price, value))
                {
                    return;
                }
                // Price plays no part in any calculation here; TotalAmount is based on Amount.
                price = value;
                OnPropertyChanged(nameof(Price));
            }
        }

        /// <summary>
        /// 积分
        /// </summary>
        public int Point
        {
            get
            {
                return point;
            }

            set
            {
                if (point == value)
                {
                    return;
                }
                // A new Point leaves CurPoint unchanged until the next ExchangeQuantity change,
                // which is why Point must be set before the quantity.
                point = value;
                OnPropertyChanged(nameof(Point));
            }
        }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount
        {
            get
            {
                return amount;
            }

            set
            {
                if (decimal.Equals(amount, value))
                {
                    return;
                }
                // Likewise, a new Amount leaves TotalAmount unchanged until ExchangeQuantity next
                // changes.
                amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        /// <summary>
        /// 总价
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                return totalAmount;
            }

            set
            {
                if (decimal.Equals(totalAmount, value))
                {
                    return;
                }
                totalAmount = value;
                OnPropertyChanged(nameof(TotalAmount));
            }
        }

        /// <summary>
        /// 兑换次数限制
        /// </summary>
        public string LimitQuantity
        {
            get
            {
                return limitQuantity;
            }

            set
            {
                if (string.Equals(limitQuantity, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                limitQuantity = value;
                OnPropertyChanged(nameof(LimitQuantity));
            }

        }


        /// <summary>
        /// 总剩余次数
        /// </summary>
        public string RemainQuantity
        {
            get
            {
                return remainQuantity;
            }

            set
            {
                if (string.Equals(remainQuantity, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                remainQuantity = value;
                OnPropertyChanged(nameof(RemainQuantity));
            }

        }

        /// <summary>
        /// 会员剩余次数
        /// </summary>
        public string MemberRemainQuantity
        {
            get
            {
                return memberRemainQuantity;
            }

            set
            {
                if (string.Equals(memberRemainQuantity, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                memberRemainQuantity = value;
                OnPropertyChanged(nameof(MemberRemainQuantity));
            }

        }

        /// <summary>
        /// 消耗积分
        /// </summary>
        public string ExchangeRequirement
        {
            get
            {
                return exchangeRequirement;
            }

            set
            {
                if (string.Equals(exchangeRequirement, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                // ExchangeRequirement and TotalExchangeRequirement are text that is not derived
                // from Point or CurPoint; whoever fills the row sets them separately.
                exchangeRequirement = value;
                OnPropertyChanged(nameof(ExchangeRequirement));
            }

        }

        /// <summary>
        /// 总求积分
        /// </summary>
        public string TotalExchangeRequirement
        {
            get
            {
                return totalExchangeRequirement;
            }

            set
            {
                if (string.Equals(totalExchangeRequirement, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                totalExchangeRequirement = value;
                OnPropertyChanged(nameof(TotalExchangeRequirement));
            }

        }
    }

    /// <summary>
    /// 积分兑换实体
    /// </summary>
    public class PointExchangeGiftReqPar
    {
        /// <summary>
        /// Combines paging and sort fields (pageNum, pageSize, orderColumn, isAsc, searchValue)
        /// with the product, store, limit and date fields of one exchange entry in a single flat
        /// type.
        /// </summary>
        public decimal amount { get; set; }
        public string barCode { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public string endDate { get; set; }
        public string endDateStr { get; set; }
        public int id { get; set; }
        public bool isAsc { get; set; }
        public int limitQty { get; set; }
        public long memberId { get; set; }
        public int memberQty { get; set; }
        public string memo { get; set; }
        public string modifyDate { get; set; }
        public string modifyUser { get; set; }
        public string orderColumn { get; set; }
        public int pageNum { get; set; }
        public int pageSize { get; set; }
        /// <summary>
        /// point is int here but decimal in PointExchangeGiftInfo, so moving a value across needs
        /// an explicit conversion that drops any fraction.
        /// </summary>
        public int point { get; set; }
        public long productId { get; set; }
        public string productName { get; set; }
        public string puName { get; set; }
        public int quantity { get; set; }
        public decimal salePrice { get; set; }
        public string searchValue { get; set; }
        public long specId { get; set; }
        public string specName { get; set; }
        public string startDate { get; set; }
        public string startDateStr { get; set; }
        public long storeId { get; set; }
        public string storeName { get; set; }
        public string storeType { get; set; }
        public string subNo { get; set; }
        public long tenantId { get; set; }
        public string token { get; set; }
        public int totalQty { get; set; }
    }

    /// <summary>
    /// Exchange entry as read back. Its ids (id, productId, specId) are strings rather than the
    /// long ids of PointExchangeGiftReqPar and PointExchangeGiftModel, so they must be parsed
    /// before they are assigned to those types.
    /// </summary>
    public class PointExchangeGiftInfo
    {
        public string id { get; set; }
        public string createUser { get; set; }
        public string createDate { get; set; }
        public string productId { get; set; }
        public string barCode { get; set; }
        public string productName { get; set; }
        public string subNo { get; set; }
        public string specId { get; set; }
        public string specName { get; set; }
        public string puName { get; set; }
        public decimal point { get; set; }
        public decimal amount { get; set; }
        public decimal salePrice { get; set; }
        public int quantity { get; set; }
        public int totalQty { get; set; }
        public int limitQty { get; set; }
        public int memberQty { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        /// <summary>
        /// allStore and onlineStore are plain bools, so a value never set reads as false.
        /// </summary>
        public bool allStore { get; set; }
        public bool onlineStore { get; set; }
    }

    /// <summary>
    /// 积分兑换实体
    /// </summary>
    public class ExchangeProductReq
    {
        /// <summary>
        /// 积分兑换倍数列表
        /// </summary>
        public System.Collections.Generic.List<ExchangeProductRuleNumReqs> exchangeProductRuleNumReqs { get; set; }
        /// <summary>
        /// 会员id
        /// </summary>
        public long memberId { get; set; }
        /// <summary>
        ///支付方式默认值为POINTS
        /// </summary>
        public string paymentMethod { get; set; }
        /// <summary>
        /// 积分
        /// </summary>
        public decimal point { get; set; }
        /// <summary>
        /// token
        /// </summary>
        public string token { get; set; }
    }

    /// <summary>
    /// One entry per exchange rule: masterId picks the rule and num how many times it is exchanged.
    /// ExchangeProductReq carries a list of these, so one request can cover several rules.
    /// </summary>
    public class ExchangeProductRuleNumReqs
    {
        /// <summary>
        /// 兑换规则ID
        /// </summary>
        public long masterId { get; set; }

        /// <summary>
        /// 兑换次数
        /// </summary>
        public int num { get; set; }
    }

    public class PointExChangedModel
    {
        public decimal point { get; set; }
        public decimal amount { get; set; }

        /// <summary>
        /// Nullable, so null can mean "not supplied", as distinct from 0 or false. point and amount
        /// above are not nullable and default to 0.
        /// </summary>
        public long? memberLevelId { get; set; }
        public long? matchStoreId { get; set; }
        public bool? matchAll { get; set; }
    }
    /// <summary>
    /// Point payment for one order. point is an int while orderAmount is decimal, so a fractional
    /// point count cannot be expressed here.
    /// </summary>
    public class PointPayModel
    {
        public int sourceType { get; set; }
        public long memberId { get; set; }
        public long orderId { get; set; }
        public string orderNo { get; set; }
        public decimal orderAmount { get; set; }
        public int point { get; set; }
    }
    /// <summary>
    /// The same pre, changed and after figures as ChangeItemsItem but without changeType;
    /// PointChangedModel holds one as its overall summary.
    /// </summary>
    public class Summary
    {
        public decimal preValue { get; set; }

        public decimal changedValue { get; set; }

        public decimal afterValue { get; set; }
    }

}
