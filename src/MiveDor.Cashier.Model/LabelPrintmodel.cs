/*
 * Holds one product's label print data as settable properties. Every setter returns early when the
 * new value equals the stored one, and otherwise stores it and calls OnPropertyChanged with the
 * property's name. Strings are compared ordinally, decimals by numeric value, and longs and the
 * enum with ==. The print count is kept as text, and the integer PrintCount is derived from it
 * with ToInt. Changing that text reports both names and then invokes a static action that every
 * instance shares.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model;
using System;
namespace MiveDor.Cashier.Model
{

    /// <summary>
    /// 标签打印模型
    /// </summary>
    public class LabelPrintmodel : BaseModel
    {
        /// <summary>
        /// 打印份数改变事件
        /// </summary>
        public static Action printCountChangedAction;
        /// <summary>
        /// Backing fields keep their type defaults except _printCountString, so a new label has
        /// null text fields and zero prices, ids and quantities until they are assigned.
        /// </summary>
        private string _name;
        /// <summary>
        /// Starts as "1", which is the text PrintCount converts. PrintCount has no field of its own
        /// and is recomputed on every read.
        /// </summary>
        private string _printCountString = "1";
        private decimal _price;
        private decimal _vipPrice;
        private decimal _specialPrice;
        private string _specialTime;
        private string _launchDate;
        private string _spec;
        private string _unit;
        private string _place;
        private string _pBarCode;
        private string _lifeDate;
        private string _produceDate;
        private long _specId;
        private string _weightText;
        private decimal _amount;
        private string _packageDate;
        private string _categoryPath;
        private long _categoryId;
        private string _categoryName;
        private WeightWay _WeightWay;
        private string _brandName;
        private string _supplierCode;
        private string _supplierName;
        private string _ownCoding;
        private decimal _purchaseSpec;
        private string _requesterName;
        private decimal _requestQuantity;
        private decimal _pickingQuantity;
        private decimal _quantity;
        /// <summary>
        /// 商品名
        /// </summary>
        public string name
        {
            // Returns the stored value without trimming or defaulting, so a name never assigned
            // reads as null.
            get => _name;
            set
            {
                // Ordinal comparison is case- and culture-sensitive. Changing "Apple" to "apple"
                // counts as a change and notifies. Setting null over null returns early, but null
                // to "" counts as a change.
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                // The property is lowercase "name", and nameof reports exactly that spelling, so
                // anything bound to "Name" would not match it.
                OnPropertyChanged(nameof(name));
            }
        }
        /// <summary>
        /// 打印份数
        /// </summary>
        public int PrintCount => PrintCountString.ToInt();
        /// <summary>
        /// 打印份数
        /// </summary>
        public string PrintCountString
        {
            // Holds the raw text as entered; nothing here checks that it is numeric.
            get => _printCountString;
            set
            {
                // An unchanged string returns before any notification, so the shared action below
                // fires only on a real edit.
                if (string.Equals(_printCountString, value, StringComparison.Ordinal)) return;
                _printCountString = value;
                // PrintCount is computed from this string and has no setter, so this setter
                // reports PrintCount too. Both names are reported after the new text is stored, so
                // a listener reading PrintCount gets the new number.
                OnPropertyChanged(nameof(PrintCount));
                OnPropertyChanged(nameof(PrintCountString));
                // The action is a static field, so one handler serves every instance. It gets no
                // argument saying which label changed, and the null-conditional call skips it when
                // no handler is assigned. It runs after both notifications.
                printCountChangedAction?.Invoke();
            }
        }
        /// <summary>
        /// 商品价格
        /// </summary>
        public decimal Price
        {
            get => _price;
            set
            {
                // Decimal Equals compares numeric value and ignores scale. Setting 1.00m over a
                // stored 1.0m returns early and keeps the old scale, and no notification is
                // raised.
                if (_price.Equals(value)) return;
                _price = value;
                OnPropertyChanged(nameof(Price));
            }
        }
        /// <summary>
        /// 会员价
        /// </summary>
        public decimal VipPrice
        {
            get => _vipPrice;
            set
            {
                // Same value comparison as Price: 0m and 0.00m are equal, so a zero member price
                // assigned to a new label does not notify.
                if (_vipPrice.Equals(value)) return;
                _vipPrice = value;
                OnPropertyChanged(nameof(VipPrice));
            }
        }
        /// <summary>
        /// 特价
        /// </summary>
        public decimal SpecialPrice
        {
            get => _specialPrice;
            set
            {
                if (_specialPrice.Equals(value)) return;
                _specialPrice = value;
                OnPropertyChanged(nameof(SpecialPrice));
            }
        }
        /// <summary>
        /// 特价期限
        /// </summary>
        public string SpecialTime
        {
            get => _specialTime;
            set
            {
                // Kept as free text rather than a date type, so no format or range is checked
                // here. The same holds for LaunchDate, LifeDate, ProduceDate and PackageDate.
                if (string.Equals(_specialTime, value, StringComparison.Ordinal)) return;
                _specialTime = value;
                OnPropertyChanged(nameof(SpecialTime));
            }
        }
        /// <summary>
        /// 上架日期
        /// </summary>
        public string LaunchDate
        {
            get => _launchDate;
            set
            {
                if (string.Equals(_launchDate, value, StringComparison.Ordinal)) return;
                _launchDate = value;
                OnPropertyChanged(nameof(LaunchDate));
            }
        }
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec
        {
            get => _spec;
            set
            {
                if (string.Equals(_spec, value, StringComparison.Ordinal)) return;
                _spec = value;
                OnPropertyChanged(nameof(Spec));
            }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get => _unit;
            set
            {
                if (string.Equals(_unit, value, StringComparison.Ordinal)) return;
                _unit = value;
                OnPropertyChanged(nameof(Unit));
            }
        }
        /// <summary>
        /// 产地
        /// </summary>
        public string Place
        {
            get => _place;
            set
            {
                if (string.Equals(_place, value, StringComparison.Ordinal)) return;
                _place = value;
                OnPropertyChanged(nameof(Place));
            }
        }
        /// <summary>
        /// 商品条码
        /// </summary>
        public string PBarCode
        {
            get => _pBarCode;
            set
            {
                // The barcode is stored as a string, so leading zeros survive. A change of "0123"
                // to "123" is a real change under ordinal comparison.
                if (string.Equals(_pBarCode, value, StringComparison.Ordinal)) return;
                _pBarCode = value;
                OnPropertyChanged(nameof(PBarCode));
            }
        }
        /// <summary>
        /// 保质期
        /// </summary>
        public string LifeDate
        {
            get => _lifeDate;
            set
            {
                if (string.Equals(_lifeDate, value, StringComparison.Ordinal)) return;
                _lifeDate = value;
                OnPropertyChanged(nameof(LifeDate));
            }
        }
        /// <summary>
        /// 生产日期
        /// </summary>
        public string ProduceDate
        {
            get => _produceDate;
            set
            {
                if (string.Equals(_produceDate, value, StringComparison.Ordinal)) return;
                _produceDate = value;
                OnPropertyChanged(nameof(ProduceDate));
            }
        }
        /// <summary>
        /// 规格Id
        /// </summary>
        public long SpecId
        {
            get => _specId;
            set
            {
                // Longs compare with ==, so re-assigning the same id raises nothing.
                if (_specId == value) return;
                _specId = value;
                OnPropertyChanged(nameof(SpecId));
            }
        }
        /// <summary>
        /// 重量
        /// </summary>
        public string WeightText
        {
            get => _weightText;
            set
            {
                // The weight is stored as display text, apart from the decimal Amount and Quantity
                // fields, and the setters never recompute one from another.
                if (string.Equals(_weightText, value, StringComparison.Ordinal)) return;
                _weightText = value;
                OnPropertyChanged(nameof(WeightText));
            }
        }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount
        {
            get => _amount;
            set
            {
                // Amount is stored as given. Nothing here derives it from Price or Quantity, so
                // callers must keep them consistent.
                if (_amount.Equals(value)) return;
                _amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }
        /// <summary>
        /// 包装日期
        /// </summary>
        public string PackageDate
        {
            get => _packageDate;
            set
            {
                if (string.Equals(_packageDate, value, StringComparison.Ordinal)) return;
                _packageDate = value;
                OnPropertyChanged(nameof(PackageDate));
            }
        }
        /// <summary>
        /// 分类名称组合
        /// </summary>
        public string CategoryPath
        {
            get => _categoryPath;
            set
            {
                // CategoryPath, CategoryId and CategoryName are independent fields. Setting one
                // does not update or notify the others.
                if (string.Equals(_categoryPath, value, StringComparison.Ordinal)) return;
                _categoryPath = value;
                OnPropertyChanged(nameof(CategoryPath));
            }
        }
        /// <summary>
        /// 分类ID
        /// </summary>
        public long CategoryId
        {
            get => _categoryId;
            set
            {
                if (_categoryId == value) return;
                _categoryId = value;
                OnPropertyChanged(nameof(CategoryId));
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string CategoryName
        {
            get => _categoryName;
            set
            {
                if (string.Equals(_categoryName, value, StringComparison.Ordinal)) return;
                _categoryName = value;
                OnPropertyChanged(nameof(CategoryName));
            }
        }
        /// <summary>
        /// 秤重方式
        /// </summary>
        public WeightWay weightWay
        {
            get => _WeightWay;
            set
            {
                // Enum values compare with ==, so setting the current WeightWay again returns
                // without notifying.
                if (_WeightWay == value) return;
                _WeightWay = value;
                // Raised under the lowercase property name weightWay, not the field's capitalised
                // spelling.
                OnPropertyChanged(nameof(weightWay));
            }
        }
        /// <summary>
        /// 品牌名称
        /// </summary>
        public string BrandName
        {
            get => _brandName;
            set
            {
                if (string.Equals(_brandName, value, StringComparison.Ordinal)) return;
                _brandName = value;
                OnPropertyChanged(nameof(BrandName));
            }
        }
        /// <summary>
        /// 供应商简码
        /// </summary>
        public string SupplierCode
        {
            get => _supplierCode;
            set
            {
                if (string.Equals(_supplierCode, value, StringComparison.Ordinal)) return;
                _supplierCode = value;
                OnPropertyChanged(nameof(SupplierCode));
            }
        }
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName
        {
            get => _supplierName;
            set
            {
                if (string.Equals(_supplierName, value, StringComparison.Ordinal)) return;
                _supplierName = value;
                OnPropertyChanged(nameof(SupplierName));
            }
        }
        /// <summary>
        /// 自编码
        /// </summary>
        public string OwnCoding
        {
            get => _ownCoding;
            set
            {
                if (string.Equals(_ownCoding, value, StringComparison.Ordinal)) return;
                _ownCoding = value;
                OnPropertyChanged(nameof(OwnCoding));
            }
        }
        /// <summary>
        /// 采购规格
        /// </summary>
        public decimal PurchaseSpec
        {
            get => _purchaseSpec;
            set
            {
                // Decimal value equality: 12m and 12.0m count as the same purchase spec and do not
                // notify.
                if (_purchaseSpec.Equals(value)) return;
                _purchaseSpec = value;
                OnPropertyChanged(nameof(PurchaseSpec));
            }
        }
        /// <summary>
        /// 要货人
        /// </summary>
        public string RequesterName
        {
            get => _requesterName;
            set
            {
                if (string.Equals(_requesterName, value, StringComparison.Ordinal)) return;
                _requesterName = value;
                OnPropertyChanged(nameof(RequesterName));
            }
        }

        /// <summary>
        /// 要货件数
        /// </summary>
        public decimal RequestQuantity
        {
            get => _requestQuantity;
            set
            {
                // RequestQuantity and PickingQuantity are separate values, and no rule here ties
                // picking to the requested amount.
                if (_requestQuantity.Equals(value)) return;
                _requestQuantity = value;
                OnPropertyChanged(nameof(RequestQuantity));
            }
        }
        /// <summary>
        /// 拣货件数
        /// </summary>
        public decimal PickingQuantity
        {
            get => _pickingQuantity;
            set
            {
                if (_pickingQuantity.Equals(value)) return;
                _pickingQuantity = value;
                OnPropertyChanged(nameof(PickingQuantity));
            }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity
        {
            get => _quantity;
            set
            {
                // Last of the setters; like the others, it calls OnPropertyChanged only after the
                // field already holds the new value.
                if (_quantity.Equals(value)) return;
                _quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }
    }
}
