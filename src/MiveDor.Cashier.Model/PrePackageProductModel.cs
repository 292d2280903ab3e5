/*
 * Holds one pre-packaged product line whose Amount follows Weight and Price. Setting Weight or
 * Price notifies for that property, then recomputes Amount as their product rounded to two places;
 * StrPrice parses text into Price, which in turn updates Amount. The other properties only store
 * and notify on change.
 */
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    public class PrePackageProductModel:BaseModel
    {
        private string _pname;
        private decimal _weight;
        private string _unitName;
        private int _printSheets;
        private decimal _price;
        private string _strPrice;
        private decimal _amount;
        private string _barCode;
        private int _weightWay;

        public string Pname
        {
            get { return _pname; }
            set
            {
                if (string.Equals(_pname, value)) return;
                _pname = value;
                OnPropertyChanged(nameof(Pname));
            }
        }

        public decimal Weight
        {
            get { return _weight; }
            set
            {
                if (decimal.Equals(_weight, value)) return;
                _weight = value;
                OnPropertyChanged(nameof(Weight));
                // decimal.Round uses banker's rounding to two places: weight 1.5 at price 3.35
                // gives 5.025, stored as 5.02. Amount is set after Weight's own notification, so
                // Weight listeners still see the old Amount.
                Amount = decimal.Round(value * Price, 2); ;
            }
        }

        public string UnitName
        {
            get { return _unitName; }
            set
            {
                if (string.Equals(_unitName, value)) return;
                _unitName = value;
                OnPropertyChanged(nameof(UnitName));
            }
        }

        public int PrintSheets
        {
            get { return _printSheets; }
            set
            {
                if (_printSheets == value) return;
                _printSheets = value;
                OnPropertyChanged(nameof(PrintSheets));
            }
        }

        public decimal Price
        {
            get { return _price; }
            set
            {
                if (decimal.Equals(_price, value)) return;
                _price = value;
                OnPropertyChanged(nameof(Price));
                // Same recomputation from the Price side; an Amount assigned directly is
                // overwritten at the next change of either factor.
                Amount = decimal.Round(value * Weight, 2);
            }
        }

        public string StrPrice
        {
            get { return _strPrice; }
            set
            {
                if (string.Equals(_strPrice, value)) return;
                _strPrice = value;
                OnPropertyChanged(nameof(StrPrice));
                decimal price = 0;
                // TryParse uses the current culture and yields 0 on failure, so unparsable text
                // sets Price and then Amount to 0, while StrPrice keeps the raw text.
                decimal.TryParse(value, out price);
                Price = price;
            }
        }

        public decimal Amount
        {
            get { return _amount; }
            set
            {
                // Amount has no link back to Weight or Price; assigning it changes only the total
                // itself.
                if (decimal.Equals(_amount, value)) return;
                _amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        public string BarCode
        {
            get { return _barCode; }
            set
            {
                if (string.Equals(_barCode, value)) return;
                _barCode = value;
                OnPropertyChanged(nameof(BarCode));
            }
        }

        /// <summary>
        /// 计重方式
        /// 0手动称重  1自动称重   2原重
        /// </summary>
        public int WeightWay
        {
            get { return _weightWay; }
            set
            {
                if (_weightWay == value) return;
                _weightWay = value;
                OnPropertyChanged(nameof(WeightWay));
            }
        }
    }
}
