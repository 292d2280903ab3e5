/*
 * Holds one product line of a batch stock-in or stock-out list as a bindable model. Each setter
 * returns early on an equal value and otherwise raises PropertyChanged, so bound views refresh
 * only on real changes. The quantity and purchase price arrive as text. Setting either one parses
 * both and, when both parse, recomputes the purchase subtotal. The price setter also refreshes the
 * warning flag and the used purchase price. A real change of subtotal invokes AllPriceCallBack,
 * and setting Batch derives FirstInOut from the chosen batch.
 */
using System;
using Prism.Mvvm;
using Product.Model.Stock;
using Newtonsoft.Json;

namespace Product.Model
{
    public class BetchInOrOutStockInfo : BindableBase
    {
        /// <summary>
        /// The PurPriceSubtotal setter invokes this after each actual change of subtotal; it may
        /// stay null, in which case nothing is called. JsonIgnore keeps Newtonsoft from serializing
        /// the delegate.
        /// </summary>
        [JsonIgnore]//不序列化
        public Action AllPriceCallBack;

        /// <summary>
        /// 商品id
        /// </summary>
        private long _id;
        public long Id
        {
            get { return _id; }
            set { if (_id == value) { return; } _id = value;OnPropertyChanged(); }
        }

        /// <summary>
        /// sku id
        /// </summary>
        private long _spcId;
        public long SpcId
        {
            get { return _spcId; }
            set { if (_spcId == value) { return; } _spcId = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        private string _productName;
        public string ProductName
        {
            get { return _productName; }
            set { if (String.Equals(_productName, value, StringComparison.Ordinal)) { return; } _productName = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 当前库存
        /// </summary>
        private decimal _currentStock;
        public decimal CurrentStock
        {
            get { return _currentStock; }
            set { if (decimal.Equals(_currentStock, value)) { return; } _currentStock = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 要入库的数量
        /// </summary>
        private string inStockNumber;
        /// <summary>
        /// Kept as raw text and parsed with decimal.TryParse under the current culture, so a blank
        /// or non-numeric entry is still stored and still raises PropertyChanged.
        /// </summary>
        public string InStockNumber
        {
            get { return inStockNumber; }
            set
            {
                if (string.Equals(inStockNumber, value, StringComparison.Ordinal)) { return; }
                inStockNumber = value;
                OnPropertyChanged();
                // The subtotal is recomputed only when this text parses and PurPrice parses;
                // otherwise the previous subtotal stays. Example: "3" with PurPrice "2.5" gives
                // 7.5.
                decimal parseValue;
                var parse = decimal.TryParse(value, out parseValue);
                decimal priceValue;
                if(parse && decimal.TryParse(PurPrice, out priceValue))
                {
                    PurPriceSubtotal = parseValue * priceValue;
                }
            }
        }

        /// <summary>
        /// 采购价
        /// </summary>
        private string purPrice;

        /// <summary>
        /// Text like InStockNumber, but unlike that setter this one also updates ShowWarn and
        /// UsePurPrice, so changing only the quantity leaves those as they were computed from the
        /// last price entry.
        /// </summary>
        public string PurPrice
        {
            get { return purPrice; }
            set
            {
                if (String.Equals(purPrice, value, StringComparison.Ordinal)) { return; }
                purPrice = value;
                OnPropertyChanged();
                decimal parseValue;
                // Subtotal, ShowWarn and UsePurPrice change only when this text parses and
                // InStockNumber parses; otherwise they keep their previous values.
                var parse = decimal.TryParse(value, out parseValue);
                decimal numberValue;
                if (parse && decimal.TryParse(InStockNumber, out numberValue))
                {
                    PurPriceSubtotal = parseValue * numberValue;
                    // A zero selling price would make the division below throw
                    // DivideByZeroException, so the warning is cleared instead.
                    if (Price == 0)
                    {
                        ShowWarn = false;
                    }
                    else
                    {
                        // True when the margin (Price - purchase) / Price is under 20%. With Price
                        // 10, a purchase of 9 gives 0.1, so true; 7 gives 0.3, so false; 12 gives
                        // -0.2, also true.
                        ShowWarn = 0.2m > Decimal.Divide(Price - parseValue, Price);
                    }
                    UsePurPrice = parseValue;
                }
            }
        }

        /// <summary>
        /// 最近进价
        /// </summary>
        private decimal lastPurchasePrice;
        public decimal LastPurchasePrice
        {
            get { return lastPurchasePrice; }
            set { if (lastPurchasePrice == value) { return; } lastPurchasePrice = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 平均进价
        /// </summary>
        private decimal avgPurchasePrice;
        public decimal AvgPurchasePrice
        {
            get { return avgPurchasePrice; }
            set { if (avgPurchasePrice == value) { return; } avgPurchasePrice = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 实际进价
        /// </summary>
        private decimal usePurPrice;
        public decimal UsePurPrice
        {
            get { return usePurPrice; }
            set { if (decimal.Equals(usePurPrice, value)) { return; } usePurPrice = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 销售价
        /// </summary>
        private decimal price;
        /// <summary>
        /// The PurPrice setter reads this for the warning, but changing Price itself does not
        /// recompute ShowWarn.
        /// </summary>
        public decimal Price
        {
            get { return price; }
            set { if (decimal.Equals(price, value)) { return; } price = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 采购价小计
        /// </summary>
        private decimal _purPriceSubtotal;
        /// <summary>
        /// Written by the InStockNumber and PurPrice setters as quantity times price. Because an
        /// equal value exits early, AllPriceCallBack runs only on an actual change, after
        /// PropertyChanged has been raised.
        /// </summary>
        public decimal PurPriceSubtotal
        {
            get { return _purPriceSubtotal; }
            set { if (decimal.Equals(_purPriceSubtotal, value)) { return; } _purPriceSubtotal = value;OnPropertyChanged(); AllPriceCallBack?.Invoke(); }
        }
        /// <summary>
        /// 生产日期
        /// </summary>
        private DateTime? dateOfManufacture;
        /// <summary>
        /// DateTime.Equals binds to object.Equals on the nullable values here, so two nulls match
        /// and assigning null again raises no event.
        /// </summary>
        public DateTime? DateOfManufacture
        {
            get { return dateOfManufacture; }
            set { if (DateTime.Equals(dateOfManufacture, value)) { return; } dateOfManufacture = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        private string unitName;
        public string UnitName
        {
            get { return unitName; }
            set { if (String.Equals(unitName, value, StringComparison.Ordinal)) { return; } unitName = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 商品图片
        /// </summary>
        private string coverImageAddress;
        public string CoverImageAddress
        {
            get { return coverImageAddress; }
            set { if (String.Equals(coverImageAddress, value, StringComparison.Ordinal)) { return; } coverImageAddress = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 条码
        /// </summary>
        private string barCode;
        public string BarCode
        {
            get { return barCode; }
            set { if (String.Equals(barCode, value, StringComparison.Ordinal)) { return; } barCode = value; OnPropertyChanged(); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { if (_isSelected == value) { return; } _isSelected = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// 是否显示红色提示
        /// </summary>
        private bool _showWarn;
        public bool ShowWarn
        {
            get { return _showWarn; }
            set { if (_showWarn == value) { return; } _showWarn = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// 是否显示日期
        /// </summary>
        private bool _isShowDate;
        public bool IsShowDate
        {
            get { return _isShowDate; }
            set { if (_isShowDate == value) { return; } _isShowDate = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// 是否隐藏批次选择按钮
        /// </summary>
        private string _firstInOut;
        /// <summary>
        /// When assigned through Batch it holds either "先进先出" or an empty string; the setter itself
        /// adds no logic beyond change notification.
        /// </summary>
        public string FirstInOut
        {
            get { return _firstInOut; }
            set
            {
                if (String.Equals(_firstInOut, value, StringComparison.Ordinal)) { return; }
                _firstInOut = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// 批次
        /// </summary>
        private QueryBatchList_InventoryBatch _batch;
        /// <summary>
        /// Equals skips the same batch or two nulls. SetProperty then stores the batch and raises
        /// PropertyChanged. FirstInOut becomes "先进先出" when there is no batch or the batch number is
        /// that text, and an empty string for any other batch.
        /// </summary>
        public QueryBatchList_InventoryBatch Batch
        {
            get { return _batch; }
            set
            {
                if (Equals(_batch, value))
                {
                    return;
                }

                SetProperty(ref _batch, value);
                if (_batch == null || _batch.batchNo == "先进先出")
                {
                    FirstInOut = "先进先出";
                }
                else
                {
                    FirstInOut = "";
                }
                
            }
        }

        /// <summary>
        /// 计价方式
        /// </summary>
        private int _weightWay;

        public int WeightWay
        {
            get { return _weightWay; }
            set { if (_weightWay == value) { return; } _weightWay = value; OnPropertyChanged(); }
        }
    }
}
