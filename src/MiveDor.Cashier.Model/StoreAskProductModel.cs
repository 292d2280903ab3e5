/*
 * Holds one product line of a request order as a bindable object. Each property keeps a private
 * field and announces a change under its own name through OnPropertyChanged, inherited from
 * BaseModel, but only when the value differs. Quantity is the one input that drives derived
 * values: after storing it, its setter calls RenewAmountData, which sets PostAmount and SaleAmount
 * from the prices and Qty from the purchase spec through PriceHelper. The price and spec setters
 * do not recompute, so prices and PurchaseSpec must be in place before Quantity is set, or
 * RenewAmountData must be called afterwards.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Serialization.Converter;
using System;
using MiveDor.Cashier.Model.Product;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 请货单数据模型
    /// </summary>
    public class StoreAskProductModel : BaseModel
    {
        /// <summary>
        /// Ids here are long and compared with ==; 0 is the unset default.
        /// </summary>
        private long _specId;

        /// <summary>
        /// 规格ID
        /// </summary>
        public long SpecId
        {
            get { return _specId; }
            set
            {
                if (_specId == value)
                    return;
                _specId = value;
                OnPropertyChanged(nameof(SpecId));
            }
        }

        private string _productName;

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName
        {
            get { return _productName; }
            set
            {
                if (string.Equals(_productName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _productName = value;
                OnPropertyChanged(nameof(ProductName));
            }
        }

        private decimal _quantity;

        /// <summary>
        /// 请货数量
        /// </summary>
        public decimal Quantity
        {
            get { return _quantity; }
            set
            {
                // Setting the same quantity again returns here, before RenewAmountData, so
                // re-entering an unchanged quantity after editing a price does not refresh the
                // amounts.
                if (Decimal.Equals(_quantity, value))
                {
                    return;
                }
                _quantity = value;
                OnPropertyChanged(nameof(Quantity));
				// This runs after the Quantity notification, so handlers of that event still see
				// the old PostAmount, Qty and SaleAmount. Each derived setter then raises its own
				// notification if its value changed.
				RenewAmountData();
			}
        }

		private decimal _postPrice;
        /// <summary>
        /// 配送单价
        /// </summary>
        public decimal PostPrice
        {
            get { return _postPrice; }
            set
            {
                // Changing PostPrice only stores and announces it; PostAmount keeps its old value
                // until Quantity changes or RenewAmountData is called.
                if (Decimal.Equals(_postPrice, value))
                {
                    return;
                }
                _postPrice = value;
                OnPropertyChanged(nameof(PostPrice));
            }
        }

        /// <summary>
        /// _costAmount backs PostAmount, not CostPrice. RenewAmountData normally writes it, but the
        /// public setter lets callers overwrite it, and the next Quantity change replaces that
        /// value.
        /// </summary>
        private decimal _costAmount;

        /// <summary>
        /// 配送金额
        /// </summary>
        public decimal PostAmount
        {
            get { return _costAmount; }
            set
            {
                if (Decimal.Equals(_costAmount, value))
                {
                    return;
                }
                _costAmount = value;
                OnPropertyChanged(nameof(PostAmount));
            }
        }

        /// <summary>
        /// Index is stored as given; nothing here keeps it unique or in sequence across lines.
        /// </summary>
        private int _index;
        /// <summary>
        /// 商品序号
        /// </summary>
        public int Index
        {
            get { return _index; }
            set
            {
                if (_index == value)
                {
                    return;
                }

                _index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        private string _barCode;

        public string BarCode
        {
            get { return _barCode; }
            set
            {
                if (string.Equals(_barCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _barCode = value;
                OnPropertyChanged(nameof(BarCode));
            }
        }

        private string _subNo;

        public string SubNo
        {
            get { return _subNo; }
            set
            {
                if (string.Equals(_subNo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _subNo = value;
                OnPropertyChanged(nameof(SubNo));
            }
        }

        /// <summary>
        /// SalePrice feeds SaleAmount only through RenewAmountData, in the same way PostPrice feeds
        /// PostAmount.
        /// </summary>
        private decimal _salePrice;

        /// <summary>
        /// 销售价
        /// </summary>
        public decimal SalePrice
        {
            get { return _salePrice; }
            set
            {
                if (Decimal.Equals(_salePrice, value))
                {
                    return;
                }
                _salePrice = value;
                OnPropertyChanged(nameof(SalePrice));
            }
        }

        private decimal _saleAmount;

        /// <summary>
        /// 门店金额
        /// </summary>
        public decimal SaleAmount
        {
            get { return _saleAmount; }
            set
            {
                if (Decimal.Equals(_saleAmount, value))
                {
                    return;
                }
                _saleAmount = value;
                OnPropertyChanged(nameof(SaleAmount));
            }
        }

        private long _productId;

        public long ProductId
        {
            get { return _productId; }
            set
            {
                if (_productId == value)
                    return;
                _productId = value;
                OnPropertyChanged(nameof(ProductId));
            }
        }

        private string _specName;

        public string SpecName
        {
            get { return _specName; }
            set
            {
                if (string.Equals(_specName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _specName = value;
                OnPropertyChanged(nameof(SpecName));
            }
        }

        private long _unitId;

        public long UnitId
        {
            get { return _unitId; }
            set
            {
                if (_unitId == value)
                    return;
                _unitId = value;
                OnPropertyChanged(nameof(UnitId));
            }
        }

        private string _unitName;

        public string UnitName
        {
            get { return _unitName; }
            set
            {
                if (string.Equals(_unitName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _unitName = value;
                OnPropertyChanged(nameof(UnitName));
            }
        }

        /// <summary>
        /// Selection state; it has no effect on the amounts.
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;
                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        private long _categoryId;

        public long CategoryId
        {
            get { return _categoryId; }
            set
            {
                if (_categoryId == value)
                    return;
                _categoryId = value;
                OnPropertyChanged(nameof(CategoryId));
            }
        }

        private string _categoryName;

        public string CategoryName
        {
            get { return _categoryName; }
            set
            {
                if (string.Equals(_categoryName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _categoryName = value;
                OnPropertyChanged(nameof(CategoryName));
            }
        }

        /// <summary>
        /// RenewAmountData does not use CostPrice, and no amount here is derived from it.
        /// </summary>
        private decimal _costPrice;

        /// <summary>
        /// 总部成本价
        /// </summary>
        public decimal CostPrice
        {
            get { return _costPrice; }
            set
            {
                if (Decimal.Equals(_costPrice, value))
                {
                    return;
                }
                _costPrice = value;
                OnPropertyChanged(nameof(CostPrice));
            }
        }

        /// <summary>
        /// PurchaseSpec is the second input to ComputePackingQuantity; set it before Quantity so
        /// that Qty is computed against the right spec.
        /// </summary>
        private decimal _purchaseSpec;
        //采购规格
        public decimal PurchaseSpec {
            get { return _purchaseSpec; }
            set
            {
                if (Decimal.Equals(_purchaseSpec, value))
                {
                    return;
                }
                _purchaseSpec = value;
                OnPropertyChanged(nameof(PurchaseSpec));
            }
        }

        /// <summary>
        /// RenewAmountData derives Qty from Quantity and PurchaseSpec, so it is separate from
        /// Quantity itself. Its public setter allows an override, which the next Quantity change
        /// discards.
        /// </summary>
        private decimal _qty;
        public decimal Qty
        {
            get { return _qty; }
            set
            {
                if (Decimal.Equals(_qty, value))
                {
                    return;
                }
                _qty = value;
                OnPropertyChanged(nameof(Qty));
            }
        }
        

        /// <summary>
        /// RefStatus is stored as a raw int; nothing here restricts its range.
        /// </summary>
        private int _refStatus;
        /// <summary>
        /// 请货商品审核状态
        /// </summary>
        public int RefStatus
        {
            get { return _refStatus; }
            set {
                if (_refStatus == value)
                {
                    return;
                }
                _refStatus = value;
                OnPropertyChanged(nameof(RefStatus));
            }
                
        }

        /// <summary>
        /// _isEdit starts true, so IsEdit reads true on a new line until something sets it to
        /// false.
        /// </summary>
        private bool _isEdit = true;
        public bool IsEdit
        {
            get { return _isEdit; }

            set
            {
                if (_isEdit == value)
                {
                    return;
                }
                _isEdit = value;
                OnPropertyChanged(nameof(IsEdit));
            }


        }

        /// <summary>
        /// strApprovalStatus keeps its lower-case name, which is the exact name sent to
        /// OnPropertyChanged.
        /// </summary>
        private string _strApprovalStatus;
        /// <summary>
        /// 请货商品账审状态
        /// </summary>
        public string strApprovalStatus
        {
            get { return _strApprovalStatus; }
            set {
                if (string.Equals(_strApprovalStatus, value, StringComparison.Ordinal))
                {
                    return;
                }
                _strApprovalStatus = value;
                OnPropertyChanged(nameof(strApprovalStatus));
            }
        }


        /// <summary>
        /// allowDecimal and weightWay are stored as raw ints and play no part in RenewAmountData,
        /// so Quantity is not rounded or checked against them here.
        /// </summary>
        private int _allowDecimal;
        public int allowDecimal
        {
            get { return _allowDecimal; }
            set {
                if (_allowDecimal == value)
                {
                    return;
                }
                _allowDecimal = value;
                OnPropertyChanged(nameof(allowDecimal));


            }
        }

        private int _weightWay;

        public int weightWay
        {
            get { return _weightWay; }
            set
            {

                if (_weightWay == value)
                {
                    return;
                }
                _weightWay = value;
                OnPropertyChanged(nameof(weightWay));
            }

        }

        /// <summary>
        /// Recomputes the three derived values from the current Quantity, PostPrice, SalePrice and
        /// PurchaseSpec. For example, PostPrice 2.5, Quantity 4 and SalePrice 3 give products of
        /// 10.0 and 12, which are passed to PriceHelper.RoundAmount, so the rounding rule is
        /// PriceHelper's. Because the method is virtual, an override replaces this logic and still
        /// runs on every Quantity change.
        /// </summary>
        public virtual void RenewAmountData()
        {
            PostAmount = PriceHelper.RoundAmount(PostPrice * Quantity);
            // Qty is written between the two amounts, so a view receives the PostAmount, Qty and
            // SaleAmount notifications in that order, each only if its value changed.
            Qty = PriceHelper.ComputePackingQuantity(Quantity, PurchaseSpec);
            SaleAmount = PriceHelper.RoundAmount(Quantity * SalePrice);
        }

    }
}
