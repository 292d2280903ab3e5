using System;
using System.ComponentModel.DataAnnotations;
using Prism.Mvvm;

namespace Product.Model
{
    /// <summary>
    /// Row for price or shelf labels. Amount is worked out from Weight and SalePrice when Weight is
    /// set.
    /// </summary>
    public  class PM_PriceOrSignLabelModel : PM_ProductDateGridModel
    {
        /// <summary>
        /// 数量
        /// </summary>
        public int? Quantity
        {
            get { return quantity; }
            set
            {
                if (Equals(quantity, value)) return;
                SetProperty(ref quantity, value);
            }
        }

        /// <summary>
        /// Starts at 1. Null is allowed for an empty quantity.
        /// </summary>
        private int? quantity = 1;

        /// <summary>
        /// 称重商品的重量
        /// </summary>
        public string Weight
        {
            get { return weight; }
            set
            {
                if (string.Equals(weight, value))
                {
                    return;
                }
                // The field is stored first because the parse below reads weight, not value.
                SetProperty(ref weight, value);
                if (!string.IsNullOrEmpty(weight))
                {
                    // Uses SalePrice as it is now: "1.5" at 12.00 gives 18.000. A later change to
                    // SalePrice leaves Amount as it was. Parsing follows the current culture, and
                    // text that is not a number, including whitespace-only text, gives zero.
                    decimal parsedWeight;
                    Amount = Decimal.TryParse(weight, out parsedWeight) ? parsedWeight * SalePrice : Decimal.Zero;
                }
                else
                {
                    Amount = Decimal.Zero;
                }
            }
        }

        private string weight = "";

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount
        {
            get { return amount; }
            set
            {
                if (Equals(amount, value)) return;
                SetProperty(ref amount, value);
            }
        }

        private decimal amount;
    }
}
