/*
 * Holds a master product's fields, a few slave summary fields and a list of slave product DTOs as
 * a Prism BindableBase model that UI bindings can watch. Every setter first compares the incoming
 * value with the stored one and returns without raising PropertyChanged when they match, so
 * bindings hear only real changes. Clone gives a copy whose SlaveProductList is a new collection
 * over the same items, so the copy's list can gain or lose items without touching the original's.
 */
using Prism.Mvvm;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using System;
using System.Collections.ObjectModel;

namespace Product.Model.Pack
{
    /// <summary>
    ///  多规格打包信息传输对象
    /// </summary>
    public class MultiSpecProductInfo : BindableBase, ICloneable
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
                // SetProperty makes its own equality check as well, then stores the value and
                // raises PropertyChanged named IsSelected through its caller-name parameter.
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
                if (id == value)
                    return;
                // The field is assigned before the event is raised, so a handler that reads Id
                // already sees the new value; nameof keeps the event name in step if the property
                // is renamed.
                id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        private decimal masterNum;
        public decimal MasterNum
        {
            get => masterNum;
            set
            {
                // decimal.Equals compares numeric value, not scale, so changing 2.0m to 2.00m
                // raises no notification and the stored value keeps the scale of 2.0m.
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
                // Ordinal comparison is exact and case-sensitive and treats null and "" as
                // different, so setting "abc" over "ABC" or "" over null still notifies.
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

        private int masterSpecType;
        public int MasterSpecType
        {
            get => masterSpecType;
            set
            {
                if (masterSpecType == value)
                    return;
                masterSpecType = value;
                OnPropertyChanged(nameof(MasterSpecType));
            }
        }

        private int masterPType;
        public int MasterPType
        {
            get => masterPType;
            set
            {
                if (masterPType == value)
                    return;
                masterPType = value;
                OnPropertyChanged(nameof(MasterPType));
            }
        }

        private WeightWay masterWeightWay;
        public WeightWay MasterWeightWay
        {
            get => masterWeightWay;
            set
            {
                // Enum values compare by their underlying number, so only a different WeightWay
                // member triggers the event.
                if (masterWeightWay == value)
                    return;
                masterWeightWay = value;
                OnPropertyChanged(nameof(MasterWeightWay));
            }
        }

        /// <summary>
        /// SlaveSpecIds is kept as one string; the setter only compares it ordinally and never
        /// parses it.
        /// </summary>
        private string slaveSpecIds;
        public string SlaveSpecIds
        {
            get => slaveSpecIds;
            set
            {
                if (string.Equals(slaveSpecIds, value, StringComparison.Ordinal))
                    return;
                slaveSpecIds = value;
                OnPropertyChanged(nameof(SlaveSpecIds));
            }
        }

        private int slaveSumCount;
        public int SlaveSumCount
        {
            get => slaveSumCount;
            set
            {
                if (slaveSumCount == value)
                    return;
                slaveSumCount = value;
                OnPropertyChanged(nameof(SlaveSumCount));
            }
        }

        private int slaveCount;
        public int SlaveCount
        {
            get => slaveCount;
            set
            {
                if (slaveCount == value)
                    return;
                slaveCount = value;
                OnPropertyChanged(nameof(SlaveCount));
            }
        }

        private ObservableCollection<SelectProductModelDto> slaveProductList;
        public ObservableCollection<SelectProductModelDto> SlaveProductList
        {
            get => slaveProductList;
            set
            {
                // Equals here resolves to reference equality for ObservableCollection, so
                // assigning a different collection with the same items notifies, while adding or
                // removing items in the current collection raises nothing for SlaveProductList and
                // is reported only by the collection's own CollectionChanged.
                if (Equals(slaveProductList, value))
                    return;
                slaveProductList = value;
                OnPropertyChanged(nameof(SlaveProductList));
            }
        }
        /// <summary>
        /// MemberwiseClone makes a shallow copy: value fields are copied directly, and any
        /// reference field, the list included, starts out pointing at the same object as in the
        /// original.
        /// </summary>
        public object Clone()
        {
            var multiSpecProductInfo = (MultiSpecProductInfo)MemberwiseClone();
            // Only the list container is rebuilt; the SelectProductModelDto items inside are the
            // same objects in both, so editing an item through either copy shows in both. A null
            // list stays null in the clone.
            if (SlaveProductList != null)
                multiSpecProductInfo.SlaveProductList = new ObservableCollection<SelectProductModelDto>(SlaveProductList);
            return multiSpecProductInfo;
        }
    }
}
