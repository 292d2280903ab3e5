/*
 * Models a paged inventory batch query. The response adds a data object holding paging fields,
 * sort orders and records to ProductResBase. Each record is a Prism BindableBase row that a list
 * can bind to and tick. Every row setter returns early when the value is unchanged, so
 * PropertyChanged fires only on real changes, and all string comparisons are ordinal. Two numeric
 * fields each have a paired display string that shows "--" for one particular value and parses
 * text back on set. Their numeric setters also notify the string, so bound text refreshes.
 */
using System;
using System.Collections.Generic;
using Product.Model.Response;
using System.Globalization;
using Product.Infrastructure.Extensions;
namespace Product.Model.Stock
{
    public class QueryBatchListResponse: ProductResBase
    {
        /// <summary>
        /// ResponseData is null unless it was assigned or deserialized, so check it before reading
        /// records.
        /// </summary>
        public QueryBatchListResponse_Data ResponseData { get; set; }
    }

    /// <summary>
    /// Paging metadata is kept alongside the rows; none of these numbers is computed here, they are
    /// stored as received.
    /// </summary>
    public class QueryBatchListResponse_Data
    {
        public string countId { set; get; }
        public long current { get; set; }
        public bool hitCount { get; set; }
        public long maxLimit { get; set; }
        public bool optimizeCountSql { get; set; }
        /// <summary>
        /// Each order pairs a column name with an ascending flag.
        /// </summary>
        public List<QueryBatchList_Order> orders { get; set; }
        public long pages { get; set; }
        public bool searchCount { get; set; }
        public long size { get; set; }
        public long total { get; set; }

        /// <summary>
        /// Null when the key is absent. Each element is a bindable row, so ticking or editing it
        /// raises change notifications.
        /// </summary>
        public List<QueryBatchList_InventoryBatch> records { get; set; }
    }

    public class QueryBatchList_Order
    {
        public bool asc { get; set; }
        public string column { get; set; }
    }
    public class QueryBatchList_InventoryBatch: Prism.Mvvm.BindableBase
    {
        /// <summary>
        /// 是否选择状态
        /// </summary>
        private bool _isChecked;
        /// <summary>
        /// The early return skips SetProperty when the value is unchanged; otherwise SetProperty
        /// stores the value and raises PropertyChanged for IsChecked.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;
                SetProperty(ref _isChecked, value);
            }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        private string _batchNo;
        /// <summary>
        /// Ordinal comparison means a case-only change, such as "b01" to "B01", counts as a change
        /// and notifies, while null to null does not.
        /// </summary>
        public string batchNo
        {
            get
            {
                return this._batchNo;
            }
            set
            {
                if (string.Equals(this._batchNo, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._batchNo = value;
                this.OnPropertyChanged(nameof(this.batchNo));
            }
        }

        private string _batchNoSimple;
        /// <summary>
        /// BatchNoSimple is stored on its own and is not derived from batchNo, so it must be set
        /// separately.
        /// </summary>
        public string BatchNoSimple
        {
            get
            {
                return this._batchNoSimple;
            }
            set
            {
                if (string.Equals(this._batchNoSimple, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._batchNoSimple = value;
                this.OnPropertyChanged(nameof(this.BatchNoSimple));
            }
        }


        /// <summary>
        /// 生产日期
        /// </summary>
        private string _createDate;
        public string createDate
        {
            get
            {
                return this._createDate;
            }
            set
            {
                if (string.Equals(this._createDate, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._createDate = value;
                this.OnPropertyChanged(nameof(this.createDate));
            }
        }

        /// <summary>
        /// 到期时间(天)
        /// </summary>
        private long _expireDays = default;
        /// <summary>
        /// The setter raises expireDaystr before expireDays, so text bound to the display string
        /// refreshes whenever the number changes, including when the number is set through
        /// expireDaystr.
        /// </summary>
        public long expireDays
        {
            get
            {
                return this._expireDays;
            }
            set
            {
                if (this._expireDays == value)
                {
                    return;
                }

                this._expireDays = value;
                this.OnPropertyChanged(nameof(this.expireDaystr));
                this.OnPropertyChanged(nameof(this.expireDays));
            }
        }

        /// <summary>
        /// 到期时间(天)
        /// </summary>
        public string expireDaystr
        {
            // 0 is shown as "--" and any other value as its number. For example, 0 gives "--" and
            // 15 gives "15".
            get
            {
                if (expireDays == 0)
                    return "--";
                else
                    return expireDays.ToString();
            }
            // The new text is compared with the current display text, so assigning "--" while
            // expireDays is 0 does nothing. Any other text is passed to ToLong with
            // NumberStyles.Integer and stored through expireDays, whose setter notifies both
            // properties.
            set
            {
                if (string.Equals(this.expireDaystr, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.expireDays = value.ToLong(0L, NumberStyles.Integer);

                this.OnPropertyChanged(nameof(this.expireDaystr));
            }

        }

        /// <summary>
        /// 商品有效期（天）
        /// </summary>
        private string _productExpireDays;
        public string productExpireDays
        {
            get
            {
                return this._productExpireDays;
            }
            set
            {
                if (string.Equals(this._productExpireDays, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._productExpireDays = value;
                this.OnPropertyChanged(nameof(this.productExpireDays));
            }
        }

        /// <summary>
        ///  生产日期
        /// </summary>
        private string _productProductionTime;
        public string productProductionTime
        {
            get
            {
                return this._productProductionTime;
            }
            set
            {
                if (string.Equals(this._productProductionTime, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._productProductionTime = value;
                this.OnPropertyChanged(nameof(this.productProductionTime));
            }
        }

        /// <summary>
        ///  成本单价
        /// </summary>
        private string _productPurchasePrice;
        public string productPurchasePrice
        {
            get
            {
                return this._productPurchasePrice;
            }
            set
            {
                if (string.Equals(this._productPurchasePrice, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._productPurchasePrice = value;
                this.OnPropertyChanged(nameof(this.productPurchasePrice));
            }
        }

        /// <summary>
        ///  剩余数量
        /// </summary>
        private decimal _residualNum;
        /// <summary>
        /// Like expireDays, the setter notifies the display string first and then the number.
        /// </summary>
        public decimal residualNum
        {
            get
            {
                return this._residualNum;
            }
            set
            {
                if (this._residualNum == value)
                {
                    return;
                }

                this._residualNum = value;

                this.OnPropertyChanged(nameof(this.residualNumStr));
                this.OnPropertyChanged(nameof(this.residualNum));
            }
        }

        public string residualNumStr
        {
            get
            {
                // -1 is shown as "--". Other values use the "0.###" format, which drops trailing
                // zeros and rounds to three decimals: 2.500 gives "2.5", 4 gives "4", and 1.23456
                // gives "1.235".
                if (residualNum == -1)
                    return "--";
                else
                    return this.residualNum.ToString("0.###");
            }
            // The new text is compared with the current display text first, so writing "--" while
            // residualNum is -1 changes nothing. Other text goes to ToDecimal with
            // NumberStyles.Currency and is stored through residualNum. Since display rounds to
            // three decimals, writing back a shown value can differ from the stored one.
            set
            {
                if (string.Equals(this.residualNumStr, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.residualNum = value.ToDecimal(decimal.Zero, NumberStyles.Currency);

                this.OnPropertyChanged(nameof(this.residualNumStr));
            }
        }

        /// <summary>
        ///  总数量（履历中的入库数量）
        /// </summary>
        private decimal _totalNum;
        /// <summary>
        /// Decimal equality ignores scale, so setting 5.00 after 5 counts as unchanged. No
        /// notification fires, and the earlier value keeps its original scale.
        /// </summary>
        public decimal totalNum
        {
            get
            {
                return this._totalNum;
            }
            set
            {
                if (this._totalNum == value)
                {
                    return;
                }

                this._totalNum = value;
                this.OnPropertyChanged(nameof(this.totalNum));
            }
        }

        /// <summary>
        /// 是否可勾选
        /// </summary>
        private bool _canNotChecked;
        /// <summary>
        /// A plain flag with change notification. Nothing in this class ties it to IsChecked, so
        /// setting it does not clear an existing tick.
        /// </summary>
        public bool CanNotChecked
        {
            get
            {
                return this._canNotChecked;
            }
            set
            {
                if (this._canNotChecked == value)
                {
                    return;
                }

                this._canNotChecked = value;
                this.OnPropertyChanged(nameof(this.CanNotChecked));
            }
        }

        /// <summary>
        ///  是否是先进先出
        /// </summary>
        private bool _isFirstInOut;
        public bool IsFirstInOut
        {
            get
            {
                return this._isFirstInOut;
            }
            set
            {
                if (this._isFirstInOut == value)
                {
                    return;
                }

                this._isFirstInOut = value;
                this.OnPropertyChanged(nameof(this.IsFirstInOut));
            }
        }
    }

}
