/*
 * Represents one bindable row of a purchase receipt. Each property stores a backing field and
 * returns early when the new value equals the old one, so nothing is notified and nothing
 * downstream is recomputed. Numeric values come in pairs with text properties. The text getter
 * shows the rounded number until text is typed. The text setter parses the input, with 0 for empty
 * or unparsable text, rounds it through PriceHelper, writes the numeric properties and recomputes
 * DifferenceQuantity, Amount, RetailPriceAmount or ProfitRate. ProductDateString and
 * ExpiryDateString keep production and expiry dates expireDays apart. Each one writes the raw date
 * before calling the other's setter, so the pair stops after one round.
 */
using System;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Product;

namespace MiveDor.Cashier.Model.Purchase
{
    public class PurchaseReceiptDetailListItem : NotifyPropertyChanged
    {
        private decimal _amount;
        private string _barCode;
        private string _categoryPath;
        private string _createDate;
        private string _createUser;
        private decimal _days7Quantity;
        private decimal _days7AvgQuantity;
        private decimal _days30Quantity;
        private decimal _days30AvgQuantity;
        private int _expireDays;
        private string _expiryDate;
        private long _id;
        private long _masterId;
        private string _memo;
        private string _mnemonicCode;
        private string _modifyDate;
        private string _modifyUser;
        private decimal _orderQty;
        private decimal _orderQuantity;
        private long _preDetailId;
        private decimal _price;
        private long _productId;
        private string _productName;
        private int _productType;
        private string _productionDate;
        private decimal _retailPriceAmount;
        private decimal _profitAmount;
        private decimal _profitRate;
        private decimal _purchaseSpec;
        private decimal _qty;
        private decimal _quantity;
        private string _refStatus;
        private decimal _returnQuantity;
        private decimal _returnSendQuantity;
        private long _rootCategoryId;
        private decimal _saleAmount;
        private decimal _salePrice;
        private decimal _sendQty;
        private decimal _sendQuantity;
        private long _specId;
        private string _specName;
        private decimal _storePurPrice;
        private decimal _stockQuantity;
        private string _subNo;
        private long _supplierId;
        private string _supplierName;
        private string _supplierNo;
        private long _tenantId;
        private long _unitId;
        private string _unitName;
        private decimal _vipAmount;
        private decimal _vipPrice;
        private int _weightWay;
        private int _number;
        private bool _isSelected;
        private decimal _differenceQuantity;
        /// <summary>
        /// These fields cache the text last typed into the paired text properties. While a field is
        /// null or empty, its getter formats the numeric value instead. Once text is set, the
        /// getter returns that text exactly, even if the numeric property is later changed
        /// directly.
        /// </summary>
        private string _vipPriceString;
        private string _salePriceString;
        private string _sendQuantityString;
        private string _quantityString;
        private string _orderQuantityString;
        private string _priceSting;
        /// <summary>
        /// These hold the text last set through ProductDateString and ExpiryDateString. While
        /// empty, those getters fall back to productionDate and expiryDate.
        /// </summary>
        public string _productDateString;
        public string _expiryDateString;

        public decimal Amount
        {
            get { return _amount; }
            set
            {
                // decimal.Equals compares by value, so 1.0 and 1.00 count as equal and cause no
                // notification.
                if (decimal.Equals(_amount, value))
                    return;
                _amount = value;
                OnPropertyChanged();
            }
        }

        public string barCode
        {
            get { return _barCode; }
            set
            {
                // string.Equals treats null and empty as different, so changing null to "" still
                // stores the value and notifies.
                if (string.Equals(_barCode, value))
                    return;
                _barCode = value;
                OnPropertyChanged();
            }
        }

        public string categoryPath
        {
            get { return _categoryPath; }
            set
            {
                if (string.Equals(_categoryPath, value))
                    return;
                _categoryPath = value;
                OnPropertyChanged();
            }
        }

        public string createDate
        {
            get { return _createDate; }
            set
            {
                if (string.Equals(_createDate, value))
                    return;
                _createDate = value;
                OnPropertyChanged();
            }
        }

        public string createUser
        {
            get { return _createUser; }
            set
            {
                if (string.Equals(_createUser, value))
                    return;
                _createUser = value;
                OnPropertyChanged();
            }
        }

        public decimal days7Quantity
        {
            get { return _days7Quantity; }
            set
            {
                if (decimal.Equals(_days7Quantity, value))
                    return;
                _days7Quantity = value;
                OnPropertyChanged();
            }
        }

        public decimal days7AvgQuantity
        {
            get { return _days7AvgQuantity; }
            set
            {
                if (decimal.Equals(_days7AvgQuantity, value))
                    return;
                _days7AvgQuantity = value;
                OnPropertyChanged();
            }
        }

        public decimal days30Quantity
        {
            get { return _days30Quantity; }
            set
            {
                if (decimal.Equals(_days30Quantity, value))
                    return;
                _days30Quantity = value;
                OnPropertyChanged();
            }
        }

        public decimal days30AvgQuantity
        {
            get { return _days30AvgQuantity; }
            set
            {
                if (decimal.Equals(_days30AvgQuantity, value))
                    return;
                _days30AvgQuantity = value;
                OnPropertyChanged();
            }
        }

        public int expireDays
        {
            get { return _expireDays; }
            set
            {
                if (_expireDays == value)
                    return;
                _expireDays = value;
                OnPropertyChanged();
            }
        }

        public string expiryDate
        {
            get { return _expiryDate; }
            set
            {
                if (string.Equals(_expiryDate, value))
                    return;
                _expiryDate = value;
                // ExpiryDateString is notified as well, because its getter returns expiryDate
                // while its own cached text is empty.
                OnPropertyChanged("ExpiryDateString");
                OnPropertyChanged();
            }
        }

        public long id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged();
            }
        }

        public long masterId
        {
            get { return _masterId; }
            set
            {
                if (_masterId == value)
                    return;
                _masterId = value;
                OnPropertyChanged();
            }
        }

        public string memo
        {
            get { return _memo; }
            set
            {
                if (string.Equals(_memo, value))
                    return;
                _memo = value;
                OnPropertyChanged();
            }
        }

        public string mnemonicCode
        {
            get { return _mnemonicCode; }
            set
            {
                if (string.Equals(_mnemonicCode, value))
                    return;
                _mnemonicCode = value;
                OnPropertyChanged();
            }
        }

        public string modifyDate
        {
            get { return _modifyDate; }
            set
            {
                if (string.Equals(_modifyDate, value))
                    return;
                _modifyDate = value;
                OnPropertyChanged();
            }
        }

        public string modifyUser
        {
            get { return _modifyUser; }
            set
            {
                if (string.Equals(_modifyUser, value))
                    return;
                _modifyUser = value;
                OnPropertyChanged();
            }
        }

        public decimal orderQty
        {
            get { return _orderQty; }
            set
            {
                if (decimal.Equals(_orderQty, value))
                    return;
                _orderQty = value;
                OnPropertyChanged();
            }
        }

        public decimal orderQuantity
        {
            get { return _orderQuantity; }
            set
            {
                if (decimal.Equals(_orderQuantity, value))
                    return;
                _orderQuantity = value;
                // OrderQuantityString reads orderQuantity while it has no cached text, so bindings
                // on the text form are refreshed here as well.
                OnPropertyChanged("OrderQuantityString");
                OnPropertyChanged();
            }
        }

        public long preDetailId
        {
            get { return _preDetailId; }
            set
            {
                if (_preDetailId == value)
                    return;
                _preDetailId = value;
                OnPropertyChanged();
            }
        }

        public decimal price
        {
            get { return _price; }
            set
            {
                if (decimal.Equals(_price, value))
                    return;
                _price = value;
                // The notified name matches the PriceSting property exactly, so its binding
                // refreshes when price changes.
                OnPropertyChanged("PriceSting");
                OnPropertyChanged();
            }
        }

        public long productId
        {
            get { return _productId; }
            set
            {
                if (_productId == value)
                    return;
                _productId = value;
                OnPropertyChanged();
            }
        }

        public string productName
        {
            get { return _productName; }
            set
            {
                if (string.Equals(_productName, value))
                    return;
                _productName = value;
                OnPropertyChanged();
            }
        }

        public int productType
        {
            get { return _productType; }
            set
            {
                if (_productType == value)
                    return;
                _productType = value;
                OnPropertyChanged();
            }
        }

        public string productionDate
        {
            get { return _productionDate; }
            set
            {
                if (string.Equals(_productionDate, value))
                    return;
                _productionDate = value;
                // ProductDateString falls back to productionDate while its cached text is empty,
                // so it is notified alongside.
                OnPropertyChanged("ProductDateString");
                OnPropertyChanged();
            }
        }

        public decimal RetailPriceAmount
        {
            get
            {
                // A stored value of 0 means the total has not been set. In that case the total is
                // derived from quantity times salePrice, so quantity 3 at salePrice 2.5 reads as
                // 7.5. Setting the property back to 0 brings back this derived value.
                if (_retailPriceAmount == 0)
                    return quantity * salePrice;
                return _retailPriceAmount;
            }
            set
            {
                if (decimal.Equals(_retailPriceAmount, value))
                    return;
                // saleAmount is given the same value before the field is stored, so the two stay
                // equal whenever the total is set through this setter.
                saleAmount = value;
                _retailPriceAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal profitAmount
        {
            get { return _profitAmount; }
            set
            {
                if (decimal.Equals(_profitAmount, value))
                    return;
                _profitAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal ProfitRate
        {
            get { return _profitRate; }
            set
            {
                // The stored rate is not derived on read. Only SalePriceString and PriceSting
                // recompute it, so changing price or salePrice directly leaves the rate unchanged.
                if (decimal.Equals(_profitRate, value))
                    return;
                _profitRate = value;
                OnPropertyChanged();
            }
        }

        public decimal purchaseSpec
        {
            get { return _purchaseSpec; }
            set
            {
                if (decimal.Equals(_purchaseSpec, value))
                    return;
                _purchaseSpec = value;
                OnPropertyChanged();
            }
        }

        public decimal qty
        {
            get { return _qty; }
            set
            {
                if (decimal.Equals(_qty, value))
                    return;
                _qty = value;
                OnPropertyChanged();
            }
        }

        public decimal quantity
        {
            get { return _quantity; }
            set
            {
                if (decimal.Equals(_quantity, value))
                    return;
                _quantity = value;
                // The RetailPriceAmount getter multiplies quantity when its stored value is 0, so
                // that name is notified too. Amount and DifferenceQuantity are not touched here;
                // only QuantityString recomputes them.
                OnPropertyChanged("RetailPriceAmount");
                OnPropertyChanged("QuantityString");
                OnPropertyChanged();
            }
        }

        public string refStatus
        {
            get { return _refStatus; }
            set
            {
                if (string.Equals(_refStatus, value))
                    return;
                _refStatus = value;
                OnPropertyChanged();
            }
        }

        public decimal returnQuantity
        {
            get { return _returnQuantity; }
            set
            {
                if (decimal.Equals(_returnQuantity, value))
                    return;
                _returnQuantity = value;
                OnPropertyChanged();
            }
        }

        public decimal returnSendQuantity
        {
            get { return _returnSendQuantity; }
            set
            {
                if (decimal.Equals(_returnSendQuantity, value))
                    return;
                _returnSendQuantity = value;
                OnPropertyChanged();
            }
        }

        public long rootCategoryId
        {
            get { return _rootCategoryId; }
            set
            {
                if (_rootCategoryId == value)
                    return;
                _rootCategoryId = value;
                OnPropertyChanged();
            }
        }

        public decimal saleAmount
        {
            get { return _saleAmount; }
            set
            {
                if (decimal.Equals(_saleAmount, value))
                    return;
                _saleAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal salePrice
        {
            get { return _salePrice; }
            set
            {
                if (decimal.Equals(_salePrice, value))
                    return;
                _salePrice = value;
                // salePrice feeds the same derived RetailPriceAmount value, so it is notified with
                // the text form.
                OnPropertyChanged("RetailPriceAmount");
                OnPropertyChanged("SalePriceString");
                OnPropertyChanged();
            }
        }

        public decimal sendQty
        {
            get { return _sendQty; }
            set
            {
                if (decimal.Equals(_sendQty, value))
                    return;
                _sendQty = value;
                OnPropertyChanged();
            }
        }

        public decimal sendQuantity
        {
            get { return _sendQuantity; }
            set
            {
                if (decimal.Equals(_sendQuantity, value))
                    return;
                _sendQuantity = value;
                OnPropertyChanged("SendQuantityString");
                OnPropertyChanged();
            }
        }

        public long specId
        {
            get { return _specId; }
            set
            {
                if (_specId == value)
                    return;
                _specId = value;
                OnPropertyChanged();
            }
        }

        public string specName
        {
            get { return _specName; }
            set
            {
                if (string.Equals(_specName, value))
                    return;
                _specName = value;
                OnPropertyChanged();
            }
        }

        public decimal storePurPrice
        {
            get { return _storePurPrice; }
            set
            {
                if (decimal.Equals(_storePurPrice, value))
                    return;
                _storePurPrice = value;
                OnPropertyChanged();
            }
        }

        public decimal stockQuantity
        {
            get { return _stockQuantity; }
            set
            {
                if (decimal.Equals(_stockQuantity, value))
                    return;
                _stockQuantity = value;
                OnPropertyChanged();
            }
        }

        public string subNo
        {
            get { return _subNo; }
            set
            {
                if (string.Equals(_subNo, value))
                    return;
                _subNo = value;
                OnPropertyChanged();
            }
        }

        public long supplierId
        {
            get { return _supplierId; }
            set
            {
                if (_supplierId == value)
                    return;
                _supplierId = value;
                OnPropertyChanged();
            }
        }

        public string supplierName
        {
            get { return _supplierName; }
            set
            {
                if (string.Equals(_supplierName, value))
                    return;
                _supplierName = value;
                OnPropertyChanged();
            }
        }

        public string supplierNo
        {
            get { return _supplierNo; }
            set
            {
                if (string.Equals(_supplierNo, value))
                    return;
                _supplierNo = value;
                OnPropertyChanged();
            }
        }

        public long tenantId
        {
            get { return _tenantId; }
            set
            {
                if (_tenantId == value)
                    return;
                _tenantId = value;
                OnPropertyChanged();
            }
        }

        public long unitId
        {
            get { return _unitId; }
            set
            {
                if (_unitId == value)
                    return;
                _unitId = value;
                OnPropertyChanged();
            }
        }

        public string unitName
        {
            get { return _unitName; }
            set
            {
                if (string.Equals(_unitName, value))
                    return;
                _unitName = value;
                OnPropertyChanged();
            }
        }

        public decimal vipAmount
        {
            get { return _vipAmount; }
            set
            {
                if (decimal.Equals(_vipAmount, value))
                    return;
                _vipAmount = value;
                OnPropertyChanged();
            }
        }

        public decimal vipPrice
        {
            get { return _vipPrice; }
            set
            {
                if (decimal.Equals(_vipPrice, value))
                    return;
                _vipPrice = value;
                // VipPriceString formats vipPrice while it has no cached text, so it is notified
                // here.
                OnPropertyChanged("VipPriceString");
                OnPropertyChanged();
            }
        }

        public int weightWay
        {
            get { return _weightWay; }
            set
            {
                if (_weightWay == value)
                    return;
                _weightWay = value;
                OnPropertyChanged();
            }
        }

        public int Number
        {
            get { return _number; }
            set
            {
                if (_number == value)
                    return;
                _number = value;
                OnPropertyChanged();
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        public decimal DifferenceQuantity
        {
            get { return _differenceQuantity; }
            set
            {
                if (decimal.Equals(_differenceQuantity, value))
                    return;
                _differenceQuantity = value;
                OnPropertyChanged();
            }
        }

        public string VipPriceString
        {
            get
            {
                // With no typed text, the getter shows vipPrice after PriceHelper.RoundPrice,
                // formatted by decimal.ToString.
                if (string.IsNullOrEmpty(_vipPriceString))
                    return PriceHelper.RoundPrice(vipPrice).ToString();
                return _vipPriceString;
            }
            set
            {
                if (string.Equals(_vipPriceString, value))
                    return;
                _vipPriceString = value;
                // Empty input clears the price to 0 rather than leaving the old value in place.
                if (string.IsNullOrEmpty(_vipPriceString))
                {
                    vipPrice = 0;
                }
                else
                {
                    decimal num;
                    // decimal.TryParse sets num to 0 on failure, so unparsable text stores a price
                    // of 0, while the getter keeps returning the typed text.
                    decimal.TryParse(_vipPriceString, out num);
                    vipPrice = PriceHelper.RoundPrice(num);
                    OnPropertyChanged();
                }
            }
        }

        public string SalePriceString
        {
            get
            {
                // Until sale price text is typed, the getter shows salePrice after
                // PriceHelper.RoundPrice.
                if (string.IsNullOrEmpty(_salePriceString))
                    return PriceHelper.RoundPrice(salePrice).ToString();
                return _salePriceString;
            }
            set
            {
                if (string.Equals(_salePriceString, value))
                    return;
                // The raw text is cached before parsing so the getter returns exactly what was
                // typed.
                _salePriceString = value;
                if (string.IsNullOrEmpty(_salePriceString))
                {
                    salePrice = 0;
                }
                else
                {
                    decimal num;
                    // When parsing fails, num is 0, so salePrice becomes 0, which then sets
                    // ProfitRate to 0 below.
                    decimal.TryParse(_salePriceString, out num);
                    salePrice = PriceHelper.RoundPrice(num);
                }
                // The profit rate is the margin on the sale price as a percentage. For price 8 and
                // salePrice 10 it is (1 - 0.8) * 100 = 20. A salePrice of 0 yields 0 instead of
                // dividing by zero.
                ProfitRate = salePrice == 0 ? 0 : (1 - price / salePrice) * 100;
                // Storing a total here replaces the derived fallback in the RetailPriceAmount
                // getter, and its setter also copies the value into saleAmount.
                RetailPriceAmount = PriceHelper.RoundAmount(quantity * salePrice);
                OnPropertyChanged();
            }
        }

        public string SendQuantityString
        {
            get
            {
                // With no typed text, the getter shows sendQuantity after
                // PriceHelper.RoundQuantity.
                if (string.IsNullOrEmpty(_sendQuantityString))
                    return PriceHelper.RoundQuantity(sendQuantity).ToString();
                return _sendQuantityString;
            }
            set
            {
                if (string.Equals(_sendQuantityString, value))
                    return;
                _sendQuantityString = value;
                if (string.IsNullOrEmpty(_sendQuantityString))
                {
                    // Both quantity fields are cleared together so they cannot disagree.
                    sendQuantity = 0;
                    sendQty = 0;
                }
                else
                {
                    decimal num;
                    decimal.TryParse(_sendQuantityString, out num);
                    // sendQuantity and sendQty receive the same rounded value. No totals depend on
                    // them, so nothing else is recomputed.
                    sendQuantity = PriceHelper.RoundQuantity(num);
                    sendQty = PriceHelper.RoundQuantity(num);
                }
                OnPropertyChanged();
            }
        }

        public string QuantityString
        {
            get
            {
                // With no typed text, the getter shows quantity after PriceHelper.RoundQuantity.
                if (string.IsNullOrEmpty(_quantityString))
                    return PriceHelper.RoundQuantity(quantity).ToString();
                return _quantityString;
            }
            set
            {
                if (string.Equals(_quantityString, value))
                    return;
                _quantityString = value;
                if (string.IsNullOrEmpty(_quantityString))
                {
                    // Empty text clears both quantity and qty to 0.
                    quantity = 0;
                    qty = 0;
                }
                else
                {
                    decimal num;
                    decimal.TryParse(_quantityString, out num);
                    // Unlike the order and send quantities, the received quantity is stored as
                    // parsed, without rounding. Unparsable text yields 0.
                    quantity = num;
                    qty = num;
                }
                // The difference is received minus ordered. Receiving 12 against an order of 10
                // gives 2, and receiving 8 gives -2.
                DifferenceQuantity = quantity - orderQuantity;
                // The line cost follows the new quantity. For quantity 12 at price 2.5,
                // RoundAmount is given 30.
                Amount = PriceHelper.RoundAmount(quantity *price);
                // The retail total is stored, not left to the getter's fallback, so it is also
                // copied into saleAmount. For quantity 12 at salePrice 3, RoundAmount is given 36.
                RetailPriceAmount = PriceHelper.RoundAmount(quantity * salePrice);
                OnPropertyChanged();
            }
        }

        public string OrderQuantityString
        {
            get
            {
                // With no typed text, the getter shows orderQuantity after
                // PriceHelper.RoundQuantity.
                if (string.IsNullOrEmpty(_orderQuantityString))
                    return PriceHelper.RoundQuantity(orderQuantity).ToString();
                return _orderQuantityString;
            }
            set
            {
                if (string.Equals(_orderQuantityString, value))
                    return;
                _orderQuantityString = value;
                if (string.IsNullOrEmpty(_orderQuantityString))
                {
                    orderQuantity = 0;
                    orderQty = 0;
                }
                else
                {
                    decimal num;
                    decimal.TryParse(_orderQuantityString, out num);
                    // orderQuantity and orderQty receive the same rounded value, so the two stay
                    // equal.
                    orderQuantity = PriceHelper.RoundQuantity(num);
                    orderQty = PriceHelper.RoundQuantity(num);
                }
                // Only the difference depends on the ordered quantity, so Amount and the retail
                // total are left as they are.
                DifferenceQuantity = quantity - orderQuantity;
                OnPropertyChanged();
            }
        }
        public string PriceSting
        {
            get
            {
                if (string.IsNullOrEmpty(_priceSting))
                    return PriceHelper.RoundQuantity(price).ToString();
                return _priceSting;
            }
            set
            {
                if (string.Equals(_priceSting, value))
                    return;
                // The typed cost text is cached so the getter shows it unchanged.
                _priceSting = value;
                if (string.IsNullOrEmpty(_priceSting))
                {
                    price = 0;
                }
                else
                {
                    decimal num;
                    decimal.TryParse(_priceSting, out num);
                    // The cost is stored as parsed, without rounding. Unparsable text yields 0.
                    price = num;
                }
                // The rate is recomputed against the new cost using the same formula as
                // SalePriceString. For price 6 and salePrice 8, it is (1 - 0.75) * 100 = 25.
                ProfitRate = salePrice == 0 ? 0 : (1 - price / salePrice) * 100;
                // Amount follows the new cost. For quantity 4 at price 2.5, 10 goes into the
                // rounding.
                Amount = PriceHelper.RoundPrice(quantity * price);
                OnPropertyChanged();
            }
        }

        public string ProductDateString
        {
            get
            {
                // Text cached by this setter wins over productionDate. While the cache is empty,
                // the raw production date is shown.
                if (_productDateString.IsNotNullAndEmpty())
                    return _productDateString;
                return productionDate;
            }
            set
            {
                if (string.Equals(_productDateString, value))
                    return;
                _productDateString = value;
                // If productionDate already holds this value, nothing is recalculated. This is the
                // point where a call coming back from ExpiryDateString stops.
                if (productionDate != value)
                {
                    productionDate = value;
                    // Convert.ToDateTime throws on text it cannot parse. A null or empty expiry date
                    // becomes the minimum date, so its time of day is 00:00:00.
                    var oldExpiry = string.IsNullOrEmpty(expiryDate) ? DateTime.MinValue : Convert.ToDateTime(expiryDate);
                    // The expiry is the new production day plus expireDays, carrying the old
                    // expiry's time of day. For example, day D with expireDays 30 and an old
                    // expiry at 18:00 gives day D+30 at 18:00. An expireDays of 0 or less empties
                    // the expiry. A production value that Convert.ToDateTime cannot parse throws
                    // here.
                    var epDate = expireDays > 0 ? Convert.ToDateTime(productionDate).AddDays(expireDays).Date.Add(new TimeSpan(oldExpiry.Hour, oldExpiry.Minute, oldExpiry.Second)).ToDateTimeString() : "";
                    expiryDate = epDate;
                    // expiryDate already equals the new value, so the ExpiryDateString setter only
                    // caches the text and notifies, without recomputing the production date.
                    ExpiryDateString = expiryDate;
                }
                OnPropertyChanged();
            }
        }
        public string ExpiryDateString
        {
            get
            {
                // Text cached by this setter wins over expiryDate. While the cache is empty, the
                // raw expiry date is shown.
                if (_expiryDateString.IsNotNullAndEmpty())
                    return _expiryDateString;
                return expiryDate;
            }
            set
            {
                if (string.Equals(_expiryDateString, value))
                    return;
                _expiryDateString = value;
                // If expiryDate already holds this value, nothing is recalculated. This stops a
                // call coming back from ProductDateString.
                if (expiryDate != value)
                {
                    expiryDate = value;
                    if (!string.IsNullOrEmpty(expiryDate))
                    {
                        // The production date must be null or text that Convert.ToDateTime can
                        // parse, or this line throws. A null production date reads as the minimum
                        // date, so the new production time of day becomes 00:00:00.
                        var oldProduction = Convert.ToDateTime(productionDate);
                        // The production date is the expiry minus the shelf life, keeping the old
                        // production time of day. An empty expiry leaves the production date as it is.
                        productionDate = Convert.ToDateTime(expiryDate).AddDays(-expireDays).Date.Add(new TimeSpan(oldProduction.Hour, oldProduction.Minute, oldProduction.Second)).ToDateTimeString();
                        // productionDate was just set to this value, so the ProductDateString
                        // setter only caches the text and notifies, without recomputing the
                        // expiry.
                        ProductDateString = productionDate;
                    }
                }
                OnPropertyChanged();
            }
        }
    }
}
