/*
 * Bindable record for a selected product's display fields. Each setter compares the new value with
 * the stored one and returns early when they match. Otherwise it stores the value and passes the
 * matching ModelPropertyNames key to OnPropertyChanged, so assigning the same value again causes
 * no extra call.
 */
using System;
using System.Linq;

namespace MiveDor.Cashier.Model
{
    using Infrastructure.Model;
    /// <summary>
    /// 已选择商品的实体
    /// </summary>
    public class SelectedProductModel:BaseModel
    {
        /// <summary>
        /// 商品需要属性值
        /// </summary>
        private int index;
        /// <summary>
        /// Backing fields start at their defaults: null strings, a zero price, index and spec id.
        /// Assigning null to a string that is still null is treated as no change.
        /// </summary>
        private string barCode;
        private string productName;
        private decimal salePrice;
        private string unitName;
        private string specName;
        private long specId;

        /// <summary>
        /// 商品索引
        /// </summary>
        public int Index
        {
            get { return index; }
            set
            {
                if (index == value)
                    return;
                index = value;
                OnPropertyChanged(ModelPropertyNames.Index);
            }
        }

        /// <summary>
        /// 商品条码
        /// </summary>
        public string BarCode
        {
            get { return barCode; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing "abc" to "ABC" counts as a
                // change and triggers OnPropertyChanged.
                if (string.Equals(barCode,value,StringComparison.Ordinal))
                    return;
                barCode = value;
                OnPropertyChanged(ModelPropertyNames.BarCode);
            }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            set
            {
                if (string.Equals(productName, value, StringComparison.Ordinal))
                    return;
                productName = value;
                OnPropertyChanged(ModelPropertyNames.ProductName);
            }
        }

        /// <summary>
        /// 商品价格
        /// </summary>
        public decimal SalePrice
        {
            get { return salePrice; }
            set
            {
                // decimal.Equals compares numeric value, so going from 1.0m to 1.00m is not a
                // change: the field keeps 1.0m and OnPropertyChanged is not called.
                if (decimal.Equals(salePrice, value))
                    return;
                salePrice = value;
                OnPropertyChanged(ModelPropertyNames.SalePrice);
            }
        }

        /// <summary>
        /// 单品单位
        /// </summary>
        public string UnitName
        {
            get { return unitName; }
            set
            {
                if (string.Equals(unitName, value, StringComparison.Ordinal))
                    return;
                unitName = value;
                OnPropertyChanged(ModelPropertyNames.UnitName);
            }
        }

        /// <summary>
        /// 商品规格
        /// </summary>
        public string SpecName
        {
            get { return specName; }
            set
            {
                if (string.Equals(specName, value, StringComparison.Ordinal))
                    return;
                specName = value;
                OnPropertyChanged(ModelPropertyNames.SpecName);
            }
        }

        /// <summary>
        /// 商品规格Id
        /// </summary>
        public long SpecId
        {
            get { return specId; }
            set
            {
                // Index and SpecId use plain equality; any different number, including a negative
                // one, is stored without range checks.
                if (specId == value)
                    return;
                specId = value;
                OnPropertyChanged(ModelPropertyNames.SpecId);
            }
        }
    }
}
