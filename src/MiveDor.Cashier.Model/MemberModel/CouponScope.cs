/*
 * Declares the coupon data shapes: plain property bags for a coupon request, applicable store and
 * product rows, time windows and a response envelope that wraps a list of MemberCouponItem.
 * MemberCouponItem builds on BaseModel, and each of its setters skips equal values and otherwise
 * stores the value and raises OnPropertyChanged, so bound views refresh only on real changes.
 * faceAmount, maxAmount and point are rounded to two places on assignment. InitDisplayInfo turns
 * cmode, amounts, useCondition, dates and effectiveMode into the Display texts, showCashUnit,
 * IsEnabled and mcStatus. No setter calls it, so those derived values reflect the data as of its
 * last call. GetRightDetails chooses between the two product detail lists.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.Product;


namespace MiveDor.Cashier.Model.MemberModel
{
    /// <summary>
    /// 会员折扣券
    /// </summary>
    public  class MemberCoupon
    {

        public string id { get; set; }

        public decimal deductionAmount { get; set; }

        public decimal driveAmount { get; set; }
        /// <summary>
        /// ids is a List&lt;Int64&gt; that stays null until assigned, while id is a string, so the
        /// two are not interchangeable.
        /// </summary>
        public List<Int64> ids { get; set; }
        public long orderId { get; set; }
        public string orderNo { get; set; }

    }

    /// <summary>
    /// 适用门店
    /// </summary>
    public  class CouponStoreListItem
    {

        /// <summary>
        /// Every value here, ids included, is a string; storeId and couponId are neither parsed nor
        /// checked.
        /// </summary>
        public string id { get; set; }

        public string tenantId { get; set; }

        public string createUser { get; set; }

        public string createDate { get; set; }

        public string couponId { get; set; }

        public string storeId { get; set; }

        public string storeSign { get; set; }

    }
    /// <summary>
    /// 适用商品
    /// </summary>
    public  class CouponDetailsItem
    {

        /// <summary>
        /// id and masterId are strings while categoryId, productId, specId and unitId are long;
        /// purPrice and salePrice are decimals that are not rounded, unlike the amounts on
        /// MemberCouponItem.
        /// </summary>
        public string id { get; set; }

        public string tenantId { get; set; }

        public string createUser { get; set; }

        public string createDate { get; set; }

        public string masterId { get; set; }

        public long categoryId { get; set; }

        public string categoryName { get; set; }

        public string categoryNo { get; set; }

        public long productId { get; set; }

        public long specId { get; set; }

        public long unitId { get; set; }

        public string unitName { get; set; }

        public string effectiveFlag { get; set; }

        public string barCode { get; set; }

        public string memo { get; set; }

        public string modifyDate { get; set; }

        public string productName { get; set; }

        public decimal purPrice { get; set; }

        public decimal salePrice { get; set; }

        public string specName { get; set; }

        public string subNo { get; set; }

    }

    /// <summary>
    /// startTime and endTime stay raw strings; nothing here parses them or checks that start
    /// precedes end.
    /// </summary>
    public  class TimeData
    {

        public string endTime { get; set; }

        public string startTime { get; set; }

    }

    //会员卡券
    public class MemberCouponModel
    {
        /// <summary>
        /// code and msg travel next to data; nothing here reads code, and data stays null until
        /// assigned.
        /// </summary>
        public Int32 code { get; set; }
        public List<MemberCouponItem> data { get; set; }

        public String msg { get; set; }
    }
    /// <summary>
    /// 会员卡券
    /// </summary>
    public  class MemberCouponItem: BaseModel
    {
        private Int64 _id;
        /// <summary>
        /// Every property below uses the same pattern: return early when the new value equals the
        /// stored one, so a no-op assignment raises no PropertyChanged, otherwise store it and call
        /// OnPropertyChanged with a nameof name, which keeps the name right after a rename.
        /// </summary>
        public Int64 id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                OnPropertyChanged(nameof(id));
            }
        }

        private String _tenantId;
        public  String tenantId
        {
            get { return _tenantId; }
            set
            {
                // Static string.Equals compares ordinally and treats two nulls as equal, so null
                // over null raises nothing, while null versus an empty string counts as a change.
                if (string.Equals(_tenantId, value))
                {
                    return;
                }
                _tenantId = value;
                OnPropertyChanged(nameof(tenantId));
            }
        }

        private String _createUser;
        public  String createUser
        {
            get { return _createUser; }
            set
            {
                if (string.Equals(_createUser, value))
                {
                    return;
                }
                _createUser = value;
                OnPropertyChanged(nameof(createUser));
            }
        }

        private String _createDate;
        public String createDate
        {
            get { return _createDate; }
            set
            {
                if (string.Equals(_createDate, value))
                {
                    return;
                }
                _createDate = value;
                OnPropertyChanged(nameof(createDate));
            }
        }


        private decimal _faceAmount;
        public decimal faceAmount
        {
            get { return _faceAmount; }

            set
            {
                if (_faceAmount == value)
                {
                    return;
                }
                // The equality test uses the raw value before rounding, so assigning 1.234 over a
                // stored 1.23 passes the test, stores Math.Round(1.234, 2) = 1.23 again and still
                // raises PropertyChanged. Math.Round defaults to rounding half to even: 2.345
                // becomes 2.34 and 2.355 becomes 2.36.
                _faceAmount = Math.Round(value, 2);
                OnPropertyChanged(nameof(faceAmount));
            }
        }


        private Int32 _startDay;
        public Int32 startDay
        {
            get { return _startDay; }

            set
            {
                if (_startDay == value)
                {
                    return;
                }
                _startDay = value;
                OnPropertyChanged(nameof(startDay));
            }
        }

        private Int32 _endDay;
        public Int32 endDay
        {
            get { return _endDay; }

            set
            {
                if (_endDay == value)
                {
                    return;
                }
                _endDay = value;
                OnPropertyChanged(nameof(endDay));
            }
        }


        private bool _releaseFlag;
        public bool releaseFlag
        {
            get { return _releaseFlag; }

            set
            {
                if (_releaseFlag == value)
                {
                    return;
                }
                _releaseFlag = value;
                OnPropertyChanged(nameof(releaseFlag));
            }
        }


        private Int32 _qty;
        public Int32 qty
        {
            get { return _qty; }

            set
            {
                if (_qty == value)
                {
                    return;
                }
                _qty = value;
                OnPropertyChanged(nameof(qty));
            }
        }

        private Int32 _useQty;
        public Int32 useQty
        {
            get { return _useQty; }

            set
            {
                if (_useQty == value)
                {
                    return;
                }
                _useQty = value;
                OnPropertyChanged(nameof(useQty));
            }
        }



        private decimal _maxAmount;
        public decimal maxAmount
        {
            get { return _maxAmount; }

            set
            {
                if (_maxAmount == value)
                {
                    return;
                }
                // Same compare-then-round rule as faceAmount; InitDisplayInfo prints this value
                // with two decimals in DisplayScope for every mode but Product.
                _maxAmount = Math.Round(value, 2);
                OnPropertyChanged(nameof(maxAmount));
            }
        }

        private Int32 _exchangeMode;
        public Int32 exchangeMode
        {
            get { return _exchangeMode; }

            set
            {
                if (_exchangeMode == value)
                {
                    return;
                }
                _exchangeMode = value;
                OnPropertyChanged(nameof(exchangeMode));
            }
        }

        private decimal _point;
        public decimal point
        {
            get { return _point; }

            set
            {
                if (_point == value)
                {
                    return;
                }
                // Rounded to two places like faceAmount and maxAmount, but InitDisplayInfo does
                // not read it.
                _point = Math.Round(value, 2);
                OnPropertyChanged(nameof(point));
            }
        }


        private bool _printFlag;
        public bool printFlag
        {
            get { return _printFlag; }

            set
            {
                if (_printFlag == value)
                {
                    return;
                }
                _printFlag = value;
                OnPropertyChanged(nameof(printFlag));
            }
        }


        private Int64 _couponId;
        public Int64 couponId
        {
            get { return _couponId; }

            set
            {
                if (_couponId == value)
                {
                    return;
                }
                _couponId = value;
                OnPropertyChanged(nameof(couponId));
            }
        }

        private String _memberId;
        public  String memberId
        {
            get { return _memberId; }
            set
            {
                if (string.Equals(_memberId, value))
                {
                    return;
                }
                _memberId = value;
                OnPropertyChanged(nameof(memberId));
            }
        }
        private String _startDate;
        public  String startDate
        {
            get { return _startDate; }
            set
            {
                if (string.Equals(_startDate, value))
                {
                    return;
                }
                _startDate = value;
                OnPropertyChanged(nameof(startDate));
            }
        }
        private String _endDate;
        public  String endDate
        {
            get { return _endDate; }
            set
            {
                if (string.Equals(_endDate, value))
                {
                    return;
                }
                _endDate = value;
                OnPropertyChanged(nameof(endDate));
            }
        }

        /// <summary>
        /// InitDisplayInfo treats 2 specially: it shows the permanent validity text and skips both
        /// the expiry and the not-yet-effective checks; any other value goes through startDate and
        /// endDate.
        /// </summary>
        private int _effectiveMode;
        public int effectiveMode
        {
            get { return _effectiveMode; }

            set
            {
                if (_effectiveMode == value)
                {
                    return;
                }
                _effectiveMode = value;
                OnPropertyChanged(nameof(effectiveMode));
            }
        }

        /// <summary>
        /// Apart from direct assignment, InitDisplayInfo sets this to AvailabilityStatus.Expired
        /// when the end date has passed; it sets no other status.
        /// </summary>
        private AvailabilityStatus _mcStatus;
        public AvailabilityStatus mcStatus
        {
            get { return _mcStatus; }

            set
            {
                if (_mcStatus == value)
                {
                    return;
                }
                _mcStatus = value;
                OnPropertyChanged(nameof(mcStatus));
            }
        }

        private String _shareMemberId;
        public  String shareMemberId
        {
            get { return _shareMemberId; }
            set
            {
                if (string.Equals(_shareMemberId, value))
                {
                    return;
                }
                _shareMemberId = value;
                OnPropertyChanged(nameof(shareMemberId));
            }
        }

        private bool _shareFlag;
        public bool shareFlag
        {
            get { return _shareFlag; }

            set
            {
                if (_shareFlag == value)
                {
                    return;
                }
                _shareFlag = value;
                OnPropertyChanged(nameof(shareFlag));
            }
        }

        private bool _allStore;
        public bool allStore
        {
            get { return _allStore; }

            set
            {
                if (_allStore == value)
                {
                    return;
                }
                _allStore = value;
                OnPropertyChanged(nameof(allStore));
            }
        }

        private bool _offLineStore;
        public bool offLineStore
        {
            get { return _offLineStore; }

            set
            {
                if (_offLineStore == value)
                {
                    return;
                }
                _offLineStore = value;
                OnPropertyChanged(nameof(offLineStore));
            }
        }

        private bool _onlineStore;
        public bool onlineStore
        {
            get { return _onlineStore; }

            set
            {
                if (_onlineStore == value)
                {
                    return;
                }
                _onlineStore = value;
                OnPropertyChanged(nameof(onlineStore));
            }
        }

        /// <summary>
        /// The static Equals on a List compares references, so assigning the same instance raises
        /// nothing, and adding or removing items inside the list raises no notification either.
        /// </summary>
        private List<CouponStoreListItem> _couponStoreList;
        public List<CouponStoreListItem> couponStoreList
        {
            get { return _couponStoreList; }

            set
            {
                if (Equals(_couponStoreList, value))
                {
                    return;
                }
                _couponStoreList = value;
                OnPropertyChanged(nameof(couponStoreList));
            }
        }

        private bool _cstatus;
        public bool cstatus
        {
            get { return _cstatus; }

            set
            {
                if (_cstatus == value)
                {
                    return;
                }
                _cstatus = value;
                OnPropertyChanged(nameof(cstatus));
            }
        }

        private ProductScope _ctype;
        public ProductScope ctype
        {
            get { return _ctype; }

            set
            {
                if (_ctype == value)
                {
                    return;
                }
                _ctype = value;
                OnPropertyChanged(nameof(ctype));
            }
        }

        private String _cname;
        public  String cname
        {
            get { return _cname; }
            set
            {
                if (string.Equals(_cname, value))
                {
                    return;
                }
                _cname = value;
                OnPropertyChanged(nameof(cname));
            }
        }
        /// <summary>
        /// InitDisplayInfo branches on this value: Discount, Cash and Product each get their own
        /// DisplayName, and Product alone gets the useCondition scope text.
        /// </summary>
        private CouponMode _cmode;
        public CouponMode cmode
        {
            get { return _cmode; }

            set
            {
                if (_cmode == value)
                {
                    return;
                }
                _cmode = value;
                OnPropertyChanged(nameof(cmode));
            }
        }

        private String _useCondition;
        public String useCondition
        {
            get { return _useCondition; }
            set
            {
                if (string.Equals(_useCondition, value))
                {
                    return;
                }
                _useCondition = value;
                OnPropertyChanged(nameof(useCondition));
            }
        }
        /// <summary>
        /// Same reference-equality rule as couponStoreList; GetRightDetails uses this list as the
        /// fallback when couponDetailVos is null.
        /// </summary>
        private List<CouponDetailsItem> _couponDetails;
        public List<CouponDetailsItem> couponDetails
        {
            get { return _couponDetails; }

            set
            {
                if (Equals(_couponDetails, value))
                {
                    return;
                }
                _couponDetails = value;
                OnPropertyChanged(nameof(couponDetails));
            }
        }


        private List<CouponDetailsItem> _couponDetailVos;
        public List<CouponDetailsItem> couponDetailVos
        {
            get { return _couponDetailVos; }

            set
            {
                if (Equals(_couponDetailVos, value))
                {
                    return;
                }
                _couponDetailVos = value;
                OnPropertyChanged(nameof(couponDetailVos));
            }
        }
        /// <summary>
        /// Prefers couponDetailVos, then couponDetails, and returns a fresh empty list when both
        /// are null, so callers can enumerate without a null check. An empty but non-null
        /// couponDetailVos still wins over a filled couponDetails. The fresh list is not stored, so
        /// items added to it are lost.
        /// </summary>
        public List<CouponDetailsItem> GetRightDetails()
        {
            return couponDetailVos ?? couponDetails ?? new List<CouponDetailsItem>();
        }

        private int _memberDayQuantityAvailable;
        public int memberDayQuantityAvailable
        {
            get { return _memberDayQuantityAvailable; }

            set
            {
                if (_memberDayQuantityAvailable == value)
                {
                    return;
                }
                _memberDayQuantityAvailable = value;
                OnPropertyChanged(nameof(memberDayQuantityAvailable));
            }
        }

        private int _memberDayUseQuantity;
        public int memberDayUseQuantity
        {
            get { return _memberDayUseQuantity; }

            set
            {
                if (_memberDayUseQuantity == value)
                {
                    return;
                }
                _memberDayUseQuantity = value;
                OnPropertyChanged(nameof(memberDayUseQuantity));
            }
        }

        private int _memberUseLimitPerDay;
        public int memberUseLimitPerDay
        {
            get { return _memberUseLimitPerDay; }

            set
            {
                if (_memberUseLimitPerDay == value)
                {
                    return;
                }
                _memberUseLimitPerDay = value;
                OnPropertyChanged(nameof(memberUseLimitPerDay));
            }
        }

        private bool _outerSuperposition;
        public bool outerSuperposition
        {
            get { return _outerSuperposition; }

            set
            {
                if (_outerSuperposition == value)
                {
                    return;
                }
                _outerSuperposition = value;
                OnPropertyChanged(nameof(outerSuperposition));
            }
        }

        private bool _selfSuperposition;
        public bool selfSuperposition
        {
            get { return _selfSuperposition; }

            set
            {
                if (_selfSuperposition == value)
                {
                    return;
                }
                _selfSuperposition = value;
                OnPropertyChanged(nameof(selfSuperposition));
            }
        }

        private bool _superposition;
        public bool superposition
        {
            get { return _superposition; }

            set
            {
                if (_superposition == value)
                {
                    return;
                }
                _superposition = value;
                OnPropertyChanged(nameof(superposition));
            }
        }

        private Int32 _superpositionQuantity;
        public Int32 superpositionQuantity
        {
            get { return _superpositionQuantity; }

            set
            {
                if (_superpositionQuantity == value)
                {
                    return;
                }
                _superpositionQuantity = value;
                OnPropertyChanged(nameof(superpositionQuantity));
            }
        }

        private bool _timeLimit;
        public bool timeLimit
        {
            get { return _timeLimit; }

            set
            {
                if (_timeLimit == value)
                {
                    return;
                }
                _timeLimit = value;
                OnPropertyChanged(nameof(timeLimit));
            }
        }

        private String _timeStr;
        public  String timeStr
        {
            get { return _timeStr; }
            set
            {
                if (string.Equals(_timeStr, value))
                {
                    return;
                }
                _timeStr = value;
                OnPropertyChanged(nameof(timeStr));
            }
        }
        private Int32 _dateLimit;
        public Int32 dateLimit
        {
            get { return _dateLimit; }

            set
            {
                if (_dateLimit == value)
                {
                    return;
                }
                _dateLimit = value;
                OnPropertyChanged(nameof(dateLimit));
            }
        }

        private String _dateStr;
        public  String dateStr
        {
            get { return _dateStr; }
            set
            {
                if (string.Equals(_dateStr, value))
                {
                    return;
                }
                _dateStr = value;
                OnPropertyChanged(nameof(dateStr));
            }
        }

        private List<TimeData> _timeDataVoList;
        public List<TimeData> timeDataVoList
        {
            get { return _timeDataVoList; }

            set
            {
                if (Equals(_timeDataVoList, value))
                {
                    return;
                }
                _timeDataVoList = value;
                OnPropertyChanged(nameof(timeDataVoList));
            }
        }

        private String _couponCode;
        public  String couponCode
        {
            get { return _couponCode; }
            set
            {
                if (string.Equals(_couponCode, value))
                {
                    return;
                }
                _couponCode = value;
                OnPropertyChanged(nameof(couponCode));
            }
        }
        private String _memo;
        public  String memo
        {
            get { return _memo; }
            set
            {
                if (string.Equals(_memo, value))
                {
                    return;
                }
                _memo = value;
                OnPropertyChanged(nameof(memo));
            }
        }
        /// <summary>
        /// Starts true; InitDisplayInfo can only turn it off, for expired or not-yet-effective
        /// coupons, and nothing here turns it back on.
        /// </summary>
        private bool _IsEnabled=true;
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if(_IsEnabled == value) return;
                _IsEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
        private bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value)
                {
                    return;
                }
                _IsChecked = value;
                // IsCheckedContent is computed from IsChecked and has no setter, so its change
                // notice has to be raised here by hand; without it a bound label would keep
                // showing the old text.
                OnPropertyChanged(nameof(IsCheckedContent));
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        /// <summary>
        /// Returns the cancel-use text while checked and the go-use text otherwise.
        /// </summary>
        public string IsCheckedContent => IsChecked ? "取消使用" : "去使用";

        private string _DisplayName;

        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                if (string.Equals(_DisplayName, value))
                {
                    return;
                }
                _DisplayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        private string _DisplayScope;

        public string DisplayScope
        {
            get { return _DisplayScope; }
            set
            {
                if (string.Equals(_DisplayScope, value))
                {
                    return;
                }
                _DisplayScope = value;
                OnPropertyChanged(nameof(DisplayScope));
            }
        }

        private string _DisplayAvailableDate;

        public string DisplayAvailableDate
        {
            get { return _DisplayAvailableDate; }
            set
            {
                if (string.Equals(_DisplayAvailableDate, value))
                {
                    return;
                }
                _DisplayAvailableDate = value;
                OnPropertyChanged(nameof(DisplayAvailableDate));
            }
        }

        private object _Tag;

        public object Tag
        {
            get { return _Tag; }
            set
            {
                // Static object.Equals treats two nulls as equal and otherwise lets the stored
                // value's own Equals decide.
                if (Equals(_Tag, value))
                {
                    return;
                }
                _Tag = value;
                OnPropertyChanged(nameof(Tag));
            }
        }

        private CouponChannel _Channel;

        public CouponChannel Channel
        {
            get { return _Channel; }
            set
            {
                if (_Channel == value)
                {
                    return;
                }
                _Channel = value;
                OnPropertyChanged(nameof(Channel));
            }
        }

        private string _DisplayReason;

        /// <summary>
        /// InitDisplayInfo does not touch this text; it changes only when assigned.
        /// </summary>
        public string DisplayReason
        {
            get { return _DisplayReason; }
            set
            {
                if (string.Equals(_DisplayReason, value))
                {
                    return;
                }
                _DisplayReason = value;
                OnPropertyChanged(nameof(DisplayReason));
            }
        }

        /// <summary>
        /// Starts true; InitDisplayInfo sets it to false for Discount coupons and never back to
        /// true for the other modes.
        /// </summary>
        private bool _showCashUnit=true;

        public bool showCashUnit
        {
            get { return _showCashUnit; }
            set
            {
                if (_showCashUnit == value)
                {
                    return;
                }
                _showCashUnit = value;
                OnPropertyChanged(nameof(showCashUnit));
            }
        }

        /// <summary>
        /// Reads faceAmount, maxAmount, useCondition, startDate, endDate and effectiveMode, so
        /// those must be set before calling. It writes DisplayName, DisplayScope and
        /// DisplayAvailableDate, and it may clear IsEnabled and set mcStatus. Running it again
        /// after the dates move never re-enables an item.
        /// </summary>
        public void InitDisplayInfo()
        {
            // Stays empty for any cmode other than Discount, Cash or Product.
            var name = "";
            if (cmode == CouponMode.Discount)
            {
                // Discount label: faceAmount is converted to an integer and divided by 10, so if
                // ToInt returns 85 the value is 8.5, which then passes through
                // PriceHelper.RoundPrice and RemoveLastZero before the 折 suffix is added.
                // showCashUnit is cleared because the label is a rate and not an amount.
                name = $"{ PriceHelper.RoundPrice(faceAmount.ToInt() / 10m).RemoveLastZero()}折";
                showCashUnit = false;
            }
            else if(cmode == CouponMode.Cash)
            {
                // Cash label with exactly two decimals in the current culture's format, so 5 shows
                // as 5.00 and 12.5 as 12.50.
                name = faceAmount.ToString("0.00") ?? "";
            }
            else if (cmode == CouponMode.Product)
            {
                // Product coupons get a fixed label that the \r\n splits over two lines.
                name = $"  商品\r\n抵扣券";
            }
            DisplayName = name;
            if (cmode == CouponMode.Product)
            {
                // Uses useCondition as given; a null useCondition leaves only the prefix, because
                // string concatenation treats null as empty.
                DisplayScope = "适应范围:" + useCondition;
            }
            else
            {
                // Shows a minimum spend taken from maxAmount, so maxAmount 100 gives 消费满100.00可用.
                DisplayScope = $"消费满{maxAmount.ToString("0.00")}可用";

            }

            // Both dates are converted even when empty; startTime is compared only after
            // isNotEmptyStart confirms there is a start date, while endTime is always used.
            var startTime = startDate.ToDateTime();
            var endTime = endDate.ToDateTime();
            var isNotEmptyStart = startDate.IsNotNullAndEmpty();
            // With no start date the start part stays blank, so the range reads 至 followed by the
            // end date.
            var startDateStr = isNotEmptyStart ? startDate.ToDateTime().ToDateString() : "";
            DisplayAvailableDate = effectiveMode == 2 ? "有效期：永久" : $"{startDateStr}至{endTime.ToDateString()}";
            // Today's date at local midnight, so an end date of today is not earlier than now and
            // the coupon stays usable for the whole day.
            var now = DateTime.Now.Date;
            // An end of yesterday falls before today's midnight, so the text becomes 已过期, mcStatus
            // becomes Expired and the item is disabled.
            if (effectiveMode != 2 && endTime < now)
            {
                DisplayAvailableDate = "已过期";
                mcStatus = AvailabilityStatus.Expired;
                IsEnabled = false;
            }

            // Runs after the expiry check, so when both conditions hold, the not-yet-effective
            // text replaces the expired text while mcStatus stays Expired. A start tomorrow
            // qualifies, and so does a start later today if the converted value carries a time
            // after midnight; this branch leaves mcStatus unchanged.
            if (effectiveMode != 2 && isNotEmptyStart && startTime > now)
            {
                DisplayAvailableDate = "未生效";
                IsEnabled = false;
            }

        }
    }

}
