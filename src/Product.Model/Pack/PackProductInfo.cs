/*
 * Holds one master product and one slave product as two flat sets of fields in a Prism
 * BindableBase model for UI binding. Each setter compares the new value with the stored one and
 * raises PropertyChanged only on a change, so a binding that writes back an equal value triggers
 * nothing. Unlike MultiSpecProductInfo it has no slave list and no Clone; every slave detail is a
 * scalar property of its own.
 */
using Prism.Mvvm;
using System;

namespace Product.Model.Pack
{
    /// <summary>
    ///  打包信息传输对象
    /// </summary>
    public class PackProductInfo:BindableBase
    {
        private bool isSelected;
        /// <summary>
        /// 勾选
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // SetProperty repeats this equality check, then stores the value and raises
                // PropertyChanged for IsSelected through its caller-name parameter.
                if (isSelected == value)
                    return;
                SetProperty(ref isSelected, value);
            }
        }

        private long id;
        public long Id
        {
            get => id;
            set
            {
                // Id starts at 0, so setting 0 on a fresh instance raises nothing because the
                // values already match.
                if (id == value)
                    return;
                // The field is assigned before the event so that a handler reading Id already sees
                // the new value.
                id = value;
                OnPropertyChanged(nameof(Id));
            }
        }
        /// <summary>
        /// masterNum is a decimal, whereas the slave quantity SlaveNum further down is held as
        /// text.
        /// </summary>
        private decimal masterNum;

        public decimal MasterNum
        {
            get => masterNum;
            set
            {
                // decimal.Equals ignores scale, so 5m and 5.000m count as equal and no event fires
                // for that change.
                if (decimal.Equals(masterNum, value))
                    return;
                masterNum = value;
                OnPropertyChanged(nameof(MasterNum));
            }
        }

        private long masterId;

        public long MasterId
        {
            get => masterId;
            set
            {
                if (masterId == value)
                    return;
                masterId = value;
                OnPropertyChanged(nameof(MasterId));
            }
        }

        private long masterSpecId;

        public long MasterSpecId
        {
            get => masterSpecId;
            set
            {
                if (masterSpecId == value)
                    return;
                masterSpecId = value;
                OnPropertyChanged(nameof(MasterSpecId));
            }
        }

        private string masterName;

        public string MasterName
        {
            get => masterName;
            set
            {
                // Ordinal comparison is exact and case-sensitive, and null differs from "", so
                // changing a name from null to "" still notifies.
                if (string.Equals(masterName, value, StringComparison.Ordinal))
                    return;
                masterName = value;
                OnPropertyChanged(nameof(MasterName));
            }
        }

        private string masterBarCode;

        public string MasterBarCode
        {
            get => masterBarCode;
            set
            {
                if (string.Equals(masterBarCode, value, StringComparison.Ordinal))
                    return;
                masterBarCode = value;
                OnPropertyChanged(nameof(MasterBarCode));
            }
        }

        private decimal masterSalePrice;

        public decimal MasterSalePrice
        {
            get => masterSalePrice;
            set
            {
                if (decimal.Equals(masterSalePrice, value))
                    return;
                masterSalePrice = value;
                OnPropertyChanged(nameof(MasterSalePrice));
            }
        }

        private string masterGoodsImage;

        public string MasterGoodsImage
        {
            get => masterGoodsImage;
            set
            {
                // Image, unit and barcode strings are compared the same ordinal way, so paths such
                // as "A.png" and "a.png" count as different and notify.
                if (string.Equals(masterGoodsImage, value, StringComparison.Ordinal))
                    return;
                masterGoodsImage = value;
                OnPropertyChanged(nameof(MasterGoodsImage));
            }
        }

        private string masterUnit;

        public string MasterUnit
        {
            get => masterUnit;
            set
            {
                if (string.Equals(masterUnit, value, StringComparison.Ordinal))
                    return;
                masterUnit = value;
                OnPropertyChanged(nameof(MasterUnit));
            }
        }

        private decimal avgPurchasePrice;

        public decimal AvgPurchasePrice
        {
            get => avgPurchasePrice;
            set
            {
                if (decimal.Equals(avgPurchasePrice, value))
                    return;
                avgPurchasePrice = value;
                OnPropertyChanged(nameof(AvgPurchasePrice));
            }
        }

        private string slaveNum;

        public string SlaveNum
        {
            get => slaveNum;
            set
            {
                // SlaveNum is compared as text, so changing "2" to "2.0" raises PropertyChanged
                // even though the numbers match, unlike the decimal MasterNum.
                if (string.Equals(slaveNum, value, StringComparison.Ordinal))
                    return;
                slaveNum = value;
                OnPropertyChanged(nameof(SlaveNum));
            }
        }

        private long slaveId;

        public long SlaveId
        {
            get => slaveId;
            set
            {
                if (slaveId == value)
                    return;
                slaveId = value;
                OnPropertyChanged(nameof(SlaveId));
            }
        }

        private long slaveSpecId;

        public long SlaveSpecId
        {
            get => slaveSpecId;
            set
            {
                // SlaveId and SlaveSpecId are independent longs; setting one never raises the
                // other's notification.
                if (slaveSpecId == value)
                    return;
                slaveSpecId = value;
                OnPropertyChanged(nameof(SlaveSpecId));
            }
        }

        private string slaveName;

        public string SlaveName
        {
            get => slaveName;
            set
            {
                if (string.Equals(slaveName, value, StringComparison.Ordinal))
                    return;
                slaveName = value;
                OnPropertyChanged(nameof(SlaveName));
            }
        }

        private string slaveBarCode;

        public string SlaveBarCode
        {
            get => slaveBarCode;
            set
            {
                if (string.Equals(slaveBarCode, value, StringComparison.Ordinal))
                    return;
                slaveBarCode = value;
                OnPropertyChanged(nameof(SlaveBarCode));
            }
        }

        private decimal slaveSalePrice;

        public decimal SlaveSalePrice
        {
            get => slaveSalePrice;
            set
            {
                // SlaveSalePrice uses decimal.Equals like MasterSalePrice, so moving from 10.5m to
                // 10.50m does not notify.
                if (decimal.Equals(slaveSalePrice, value))
                    return;
                slaveSalePrice = value;
                OnPropertyChanged(nameof(SlaveSalePrice));
            }
        }

        private string slaveGoodsImage;

        public string SlaveGoodsImage
        {
            get => slaveGoodsImage;
            set
            {
                if (string.Equals(slaveGoodsImage, value, StringComparison.Ordinal))
                    return;
                slaveGoodsImage = value;
                OnPropertyChanged(nameof(SlaveGoodsImage));
            }
        }

        private string slaveUnit;

        public string SlaveUnit
        {
            get => slaveUnit;
            set
            {
                if (string.Equals(slaveUnit, value, StringComparison.Ordinal))
                    return;
                slaveUnit = value;
                OnPropertyChanged(nameof(SlaveUnit));
            }
        }

        /// <summary>
        /// SlaveWeightWay is a plain int here, while MultiSpecProductInfo keeps MasterWeightWay as
        /// the WeightWay enum, so moving a value between them takes an explicit cast.
        /// </summary>
        private int slaveWeightWay;

        public int SlaveWeightWay
        {
            get => slaveWeightWay;
            set
            {
                if (slaveWeightWay == value)
                    return;
                slaveWeightWay = value;
                OnPropertyChanged(nameof(SlaveWeightWay));
            }
        }

        private int slaveSumCount;

        public int SlaveSumCount
        {
            get => slaveSumCount;
            set
            {
                // Counts compare with ==, so only a different integer reaches listeners.
                if (slaveSumCount == value)
                    return;
                slaveSumCount = value;
                OnPropertyChanged(nameof(SlaveSumCount));
            }
        }

        private decimal slaveInvQuanity;

        public decimal SlaveInvQuanity
        {
            get => slaveInvQuanity;
            set
            {
                if (decimal.Equals(slaveInvQuanity, value))
                    return;
                slaveInvQuanity = value;
                OnPropertyChanged(nameof(SlaveInvQuanity));
            }
        }

        /// <summary>
        /// The backing field is named isWeightWay, while the property and the event name are
        /// SlaveIsWeightWay, so bindings must target SlaveIsWeightWay.
        /// </summary>
        private bool isWeightWay;

        public bool SlaveIsWeightWay
        {
            get => isWeightWay;
            set
            {
                // This bool sits beside the int SlaveWeightWay as a separate value; setting one
                // does not change or notify the other.
                if (isWeightWay == value)
                    return;
                isWeightWay = value;
                OnPropertyChanged(nameof(SlaveIsWeightWay));
            }
        }
    }
}
