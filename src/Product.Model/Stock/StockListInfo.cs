/*
 * Represents one row of the stock list for data binding and implements INotifyPropertyChanged by
 * hand instead of through a base class. Every setter returns early when the new value equals the
 * stored one, so PropertyChanged fires only on real changes. Strings compare ordinally, numbers by
 * value, and Tag through the default object comparer. Values are stored as given: nothing here
 * converts between the string Price and the decimal cost fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace Product.Model.Stock
{
    ///<summary>
    /// 商品库存显示
    /// </summary>
    public class StockListInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The ?. call means raising the event with no subscribers does nothing. The name passed
        /// must match a property exactly for bindings on that property to refresh.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 商品ID
        /// </summary>
        private long _id;
        public long Id
        {
            get
            {
                return this._id;
            }
            set
            {
                if (this._id == value)
                {
                    return;
                }

                this._id = value;
                this.OnPropertyChanged(nameof(this.Id));
            }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        private string _pName;
        public string pName
        {
            get
            {
                return this._pName;
            }
            set
            {
                // Ordinal comparison: changing "abc" to "ABC" notifies, while null to null does
                // not.
                if (string.Equals(this._pName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._pName = value;
                this.OnPropertyChanged(nameof(this.pName));
            }
        }

        ///<summary>
        /// 商品规格Id
        /// </summary>
        private long _specId;
        public long SpecId
        {
            get
            {
                return this._specId;
            }
            set
            {
                if (this._specId == value)
                {
                    return;
                }

                this._specId = value;
                this.OnPropertyChanged(nameof(this.SpecId));
            }
        }

        /// <summary>
        /// 商品条码
        /// </summary>
        private string _barCode;
        public string BarCode
        {
            get
            {
                return this._barCode;
            }
            set
            {
                if (string.Equals(this._barCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._barCode = value;
                this.OnPropertyChanged(nameof(this.BarCode));
            }
        }

        /// <summary>
        /// 商品单位id
        /// </summary>
        private long _unitId;
        public long UnitId
        {
            get
            {
                return this._unitId;
            }
            set
            {
                if (this._unitId == value)
                {
                    return;
                }

                this._unitId = value;
                this.OnPropertyChanged(nameof(this.UnitId));
            }
        }

        /// <summary>
        /// 商品单位名称
        /// </summary>
        private string _puName;
        public string puName
        {
            get
            {
                return this._puName;
            }
            set
            {
                if (string.Equals(this._puName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._puName = value;
                this.OnPropertyChanged(nameof(this.puName));
            }

        }

        /// <summary>
        /// 当前库存
        /// </summary>
        private string _invQuantity;
        /// <summary>
        /// invQuantity and Price are strings stored exactly as given. No parsing, rounding or
        /// formatting happens here.
        /// </summary>
        public string invQuantity
        {
            get
            {
                return this._invQuantity;
            }
            set
            {
                if (string.Equals(this._invQuantity, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._invQuantity = value;
                this.OnPropertyChanged(nameof(this.invQuantity));
            }
        }

        /// <summary>
        /// 滚动加权平均成本
        /// </summary>
        private decimal _AvgPurchasePrice;
        public decimal AvgPurchasePrice
        {
            get
            {
                return this._AvgPurchasePrice;
            }
            set
            {
                // Decimal equality ignores scale, so setting 12.50 after 12.5 counts as no change.
                // The stored 12.5 keeps its scale, which affects how ToString shows it.
                if (this._AvgPurchasePrice == value)
                {
                    return;
                }

                this._AvgPurchasePrice = value;
                // This change is raised with the literal "AvgPurchasePrice" rather than nameof. If
                // the property is renamed, this string must be changed too, or bindings will stop
                // refreshing.
                this.OnPropertyChanged("AvgPurchasePrice");
            }
        }

        /// <summary>
        /// 当前成本单价
        /// </summary>
        private decimal _LastPurchasePrice;
        public decimal LastPurchasePrice
        {
            get
            {
                return this._LastPurchasePrice;
            }
            set
            {
                if (this._LastPurchasePrice == value)
                {
                    return;
                }

                this._LastPurchasePrice = value;
                this.OnPropertyChanged(nameof(this.LastPurchasePrice));
            }
        }

        /// <summary>
        /// 商品售价
        /// </summary>
        private string _price;
        public string Price
        {
            get
            {
                return this._price;
            }
            set
            {
                if (string.Equals(this._price, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._price = value;
                this.OnPropertyChanged(nameof(this.Price));
            }
        }

        /// <summary>
        ///  额外数据
        /// </summary>
        private object _tag;
        /// <summary>
        /// Tag holds any extra object a caller attaches to the row. Its setter notifies like the
        /// other properties.
        /// </summary>
        public object Tag
        {
            get
            {
                return this._tag;
            }
            set
            {
                // EqualityComparer<object>.Default accepts null on either side and otherwise calls
                // the object's own Equals. So reassigning the same instance, or an equal boxed
                // number such as 5 after 5, raises nothing.
                if (System.Collections.Generic.EqualityComparer<object>.Default.Equals(this._tag, value))
                {
                    return;
                }

                this._tag = value;
                this.OnPropertyChanged(nameof(this.Tag));
            }
        }
    }
}
