/*
 * Holds one editable refund line for a product and spec: its row index, quantity, refund and sale
 * prices, amount, display conversion mode and a decimal-allowed flag. All ten properties follow
 * one pattern. The setter compares the new value with the backing field, returns early if they are
 * equal, and otherwise stores it and calls the base class's OnPropertyChanged with the property
 * name. No property reads or updates another, so a caller must set related values such as Amount
 * itself.
 */
using MiveDor.Cashier.Infrastructure.Model;
using Mapster;
using System;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 退货商品数量实体类
    /// </summary>
    public class RefundProductItemModel : BaseModel
    {
        #region Entity Model
        /// <summary>
        /// Backing fields are read and written only through the matching properties below, so every
        /// change made through this class goes through the equality guard.
        /// </summary>
        private long _productId;
        private long _specId;
        private string _productname;
        private int _index;
        private decimal _quantity;
        private decimal _RefundPrice;
        private decimal _SalePrice;
        private decimal _Amount;
        private int _weightWay;
        private int _allowdecimal;

        /// <summary>
        /// 商品Id
        /// </summary>
        public long ProductId
        {
            get { return _productId; }
            set
            {
                // Assigning the current value again changes nothing and raises no notification.
                if (_productId == value)
                {
                    return;
                }

                _productId = value;
                OnPropertyChanged(nameof(ProductId));
            }
        }

        /// <summary>
        /// 规格Id
        /// </summary>
        public long SpecId
        {
            get { return _specId; }
            set
            {
                if (_specId == value)
                {
                    return;
                }

                _specId = value;
                OnPropertyChanged(nameof(SpecId));
            }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName
        {
            get { return _productname; }
            set
            {
                // Ordinal comparison is exact and case-sensitive, so changing "Tea" to "tea"
                // notifies, while null to null counts as equal and returns early.
                if (string.Equals(_productname, value, StringComparison.Ordinal))
                {
                    return;
                }

                _productname = value;
                OnPropertyChanged(nameof(ProductName));
            }
        }

        /// <summary>
        /// 行号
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

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity
        {
            get { return _quantity; }
            set
            {
                // decimal.Equals compares numeric value and ignores scale, so setting 2.50 over a
                // stored 2.5 returns early and keeps 2.5 with its original scale.
                if (decimal.Equals(_quantity, value))
                {
                    return;
                }

                _quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }

        /// <summary>
        /// 退货价格
        /// </summary>
        public decimal RefundPrice
        {
            get { return _RefundPrice; }
            set
            {
                if (decimal.Equals(_RefundPrice, value))
                {
                    return;
                }

                _RefundPrice = value;
                OnPropertyChanged(nameof(RefundPrice));
            }
        }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal SalePrice
        {
            get { return _SalePrice; }
            set
            {
                if (decimal.Equals(_SalePrice, value))
                {
                    return;
                }

                _SalePrice = value;
                OnPropertyChanged(nameof(SalePrice));
            }
        }

        /// <summary>
        ///金额
        /// </summary>
        public decimal Amount
        {
            // Amount is stored as given and is never derived here from Quantity and RefundPrice,
            // so changing either of them leaves Amount stale until the caller sets it.
            get { return _Amount; }
            set
            {
                if (decimal.Equals(_Amount, value))
                {
                    return;
                }

                _Amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        /// <summary>
        /// 前端显示折算方式
        /// 1：先拆包再分装
        /// 2：分装
        /// 3：拆包
        /// 4：称重
        /// </summary>
        public int WeightWay
        {
            // Any int is accepted. Nothing here checks the value against the four modes listed in
            // the summary.
            get { return _weightWay; }
            set
            {
                if (_weightWay == value)
                {
                    return;
                }

                _weightWay = value;
                OnPropertyChanged(nameof(WeightWay));
            }
        }

        /// <summary>
        /// 允许小数
        /// </summary>
        public int allowDecimal
        {
            // The flag is not consulted by the Quantity setter, so a fractional quantity such as
            // 1.5 is stored even when this is zero.
            get
            {
                return _allowdecimal;
            }
            set
            {
                if (_allowdecimal == value)
                {
                    return;
                }

                _allowdecimal = value;
                // The notification carries the name exactly as declared, with a lowercase first
                // letter, so bindings must use that spelling.
                OnPropertyChanged(nameof(allowDecimal));
            }
        }

        #endregion
    }
}
