/*
 * Row model for a member's product sales statistics that reports changes through
 * BaseModel.OnPropertyChanged. Every property follows one pattern. The setter compares the new
 * value with its backing field and returns without notifying when they are equal; otherwise it
 * stores the value and raises a change for its own name only. Prices, discount and total amount
 * are decimals, while current price, discount rate, total quantity, spec ID and sale date are
 * strings whose formatting is left to the caller.
 */
using System;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.MemberModel
{
    public class MemberSaleStaticsModel : BaseModel
    {
        private int _index;

        /// <summary>
        /// Int equality, so assigning 3 over 3 raises nothing.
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
                // nameof keeps the notified name in step with the property if it is renamed.
                OnPropertyChanged(nameof(Index));
            }
        }

        private string _productName;

        public string ProductName
        {
            get { return _productName; }
            set
            {
                // Ordinal comparison is case-sensitive: "Milk" over "milk" notifies, null over
                // null does not, and null over an empty string does.
                if (String.Equals(_productName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _productName = value;
                OnPropertyChanged(nameof(ProductName));
            }
        }

        private string _productBarCode;

        public string ProductBarCode
        {
            get { return _productBarCode; }
            set
            {
                if (String.Equals(_productBarCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _productBarCode = value;
                OnPropertyChanged(nameof(ProductBarCode));
            }
        }

        private decimal _previousPrice;

        public decimal PreviousPrice
        {
            get { return _previousPrice; }
            set
            {
                // Decimal.Equals ignores scale, so assigning 1.00 over 1.0 counts as equal.
                // Nothing is raised and the stored value keeps its old scale.
                if (Decimal.Equals(_previousPrice, value))
                {
                    return;
                }
                _previousPrice = value;
                OnPropertyChanged(nameof(PreviousPrice));
            }
        }

        private decimal _currentSalePrice;

        public decimal CurrentSalePrice
        {
            get { return _currentSalePrice; }
            set
            {
                if (Decimal.Equals(_currentSalePrice, value))
                {
                    return;
                }
                _currentSalePrice = value;
                OnPropertyChanged(nameof(CurrentSalePrice));
            }
        }

        private string _currentPrice;

        /// <summary>
        /// Text price kept apart from CurrentSalePrice; setting one never updates the other.
        /// </summary>
        public string CurrentPrice
        {
            get { return _currentPrice; }
            set
            {
                if (String.Equals(_currentPrice, value, StringComparison.Ordinal))
                {
                    return;
                }
                _currentPrice = value;
                OnPropertyChanged(nameof(CurrentPrice));
            }
        }

        private decimal _disCountAmount;

        /// <summary>
        /// Same scale rule as PreviousPrice: 5.0 over 5 raises no change.
        /// </summary>
        public decimal DisCountAmount
        {
            get { return _disCountAmount; }
            set
            {
                if (Decimal.Equals(_disCountAmount, value))
                {
                    return;
                }
                _disCountAmount = value;
                OnPropertyChanged(nameof(DisCountAmount));
            }
        }

        private string _currentDisCountRate;

        /// <summary>
        /// Rate held as text, so no numeric check or rounding happens here.
        /// </summary>
        public string CurrentDisCountRate
        {
            get { return _currentDisCountRate; }
            set
            {
                if (String.Equals(_currentDisCountRate, value, StringComparison.Ordinal))
                {
                    return;
                }
                _currentDisCountRate = value;
                OnPropertyChanged(nameof(CurrentDisCountRate));
            }
        }

        private string _totalQuantity;

        /// <summary>
        /// Quantity is a string, so "2" and "2.0" are different values and each raises a change.
        /// </summary>
        public string TotalQuantity
        {
            get { return _totalQuantity; }
            set
            {
                if (String.Equals(_totalQuantity, value, StringComparison.Ordinal))
                {
                    return;
                }
                _totalQuantity = value;
                OnPropertyChanged(nameof(TotalQuantity));
            }
        }

        private decimal _totalAmount;

        /// <summary>
        /// Decimal comparison, so only a change in numeric value notifies.
        /// </summary>
        public decimal TotalAmount
        {
            get { return _totalAmount; }
            set
            {
                if (Decimal.Equals(_totalAmount, value))
                {
                    return;
                }
                _totalAmount = value;
                OnPropertyChanged(nameof(TotalAmount));
            }
        }

        private string _recentlySaleDate;

        /// <summary>
        /// Date kept as text in whatever format the caller supplies.
        /// </summary>
        public string RecentlySaleDate
        {
            get { return _recentlySaleDate; }
            set
            {
                if (String.Equals(_recentlySaleDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                _recentlySaleDate = value;
                OnPropertyChanged(nameof(RecentlySaleDate));
            }
        }

        private string _specId;

        /// <summary>
        /// Spec ID held as a string here, although spec IDs are longs in other models.
        /// </summary>
        public string SpecId
        {
            get { return _specId; }
            set
            {
                if (String.Equals(_specId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _specId = value;
                OnPropertyChanged(nameof(SpecId));
            }
        }

        private string _specName;

        public string SpecName
        {
            get { return _specName; }
            set
            {
                if (String.Equals(_specName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _specName = value;
                OnPropertyChanged(nameof(SpecName));
            }
        }

        private string _promotionInfo;

        /// <summary>
        /// Free promotion text; the ordinal comparison means a case-only edit still notifies.
        /// </summary>
        public string PromotionInfo
        {
            get { return _promotionInfo; }
            set
            {
                if (String.Equals(_promotionInfo, value, StringComparison.Ordinal))
                {
                    return;
                }
                _promotionInfo = value;
                OnPropertyChanged(nameof(PromotionInfo));
            }
        }
    }
}
