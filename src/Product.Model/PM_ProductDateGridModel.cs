/*
 * Holds one product row for a grid as bindable properties built on Prism's BindableBase, so bound
 * views refresh when a value changes. Each setter returns early when the new value equals the old
 * one, so no change notification fires then. Most setters then call SetProperty, while Id,
 * UnitName, IsShowLabelTypeName and ProductLable assign the field and raise the notification
 * through the lambda form of OnPropertyChanged. The properties are independent: setting one
 * recalculates none of the others.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using Prism.Mvvm;
using Product.Infrastructure.Enums;

namespace Product.Model
{
    public class PM_ProductDateGridModel : BindableBase
    {
        /// <summary>
        /// Id
        /// </summary>
        public long Id
        {
            get { return id; }
            set
            {
                if (id == value)
                {
                    return;
                }
                id = value;
                // The lambda gives the event the property's name, so renaming Id keeps the
                // notification in step with it.
                OnPropertyChanged(() => Id);
            }
        }

        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value)
                {
                    return;
                }
                SetProperty(ref isSelected, value);
            }
        }

        private bool isSelected;

        /// <summary>
        /// 图片链接地址
        /// </summary>
        public ImageSource BitImagePath
        {
            get { return bitImagePath; }
            set
            {
                // object.Equals skips a repeat of the same ImageSource instance; whether a
                // different instance with the same content counts as equal depends on that type's
                // Equals.
                if (Equals(bitImagePath, value))
                {
                    return;
                }
                SetProperty(ref bitImagePath, value);
            }
        }

        private ImageSource bitImagePath;

        /// <summary>
        /// 商品名字
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            set
            {
                // string.Equals is ordinal and case-sensitive, and null differs from the empty
                // string, so changing null to "" still raises a notification.
                if (string.Equals(productName, value))
                {
                    return;
                }
                SetProperty(ref productName, value);
            }
        }

        private string productName;

        /// <summary>
        /// 商品条码
        /// </summary>
        public string BarCode
        {
            get { return barCode; }
            set
            {
                if (string.Equals(barCode, value))
                {
                    return;
                }
                SetProperty(ref barCode, value);
            }
        }

        private string barCode;

        /// <summary>
        /// 商品销售价
        /// </summary>
        public decimal SalePrice
        {
            get { return salePrice; }
            // PM_PriceOrSignLabelModel multiplies its weight by this price only when its Weight is
            // set, so changing the price later leaves that Amount as it was.
            set
            {
                // Decimals compare by numeric value, so 12.00 counts as equal to 12.0 and the
                // stored value keeps its old scale of 12.0.
                if (Equals(salePrice, value))
                {
                    return;
                }
                SetProperty(ref salePrice, value);
            }
        }

        private decimal salePrice;

        /// <summary>
        /// 会员价
        /// </summary>
        public decimal ViePrice
        {
            // The public name ViePrice reads and writes the vipPrice field, so bindings must use
            // ViePrice.
            get { return vipPrice; }
            set
            {
                if (Equals(vipPrice, value))
                {
                    return;
                }
                SetProperty(ref vipPrice, value);
            }
        }

        private decimal vipPrice;

        /// <summary>
        /// 平均进价
        /// </summary>
        public decimal AveragePurchasePrice
        {
            get { return averagePurchasePrice; }
            set
            {
                if (Equals(averagePurchasePrice, value))
                {
                    return;
                }
                SetProperty(ref averagePurchasePrice, value);
            }
        }

        private decimal averagePurchasePrice;

        /// <summary>
        ///毛利率
        /// </summary>
        public decimal GrossProfitRate
        {
            // The rate is stored as given; nothing here derives it from SalePrice or
            // AveragePurchasePrice.
            get { return grossProfitRate; }
            set
            {
                if (Equals(grossProfitRate, value))
                {
                    return;
                }
                SetProperty(ref grossProfitRate, value);
            }
        }

        private decimal grossProfitRate;

        /// <summary>
        /// 商品类型   条码称  普通条码  散称
        /// </summary>
        public ProductType LabelTypeName
        {
            get { return labelTypeName; }
            set
            {
                if (Equals(labelTypeName, value))
                {
                    return;
                }
                SetProperty(ref labelTypeName, value);
            }
        }

        /// <summary>
        /// Each instance starts with its own ProductType set to the Weight type, so LabelTypeName
        /// is not null unless a caller assigns null.
        /// </summary>
        private ProductType labelTypeName = new ProductType() { Type = ProductTypeEnum.Weight, Name = "称重" };

        /// <summary>
        /// 是否上架
        /// </summary>
        public bool IsListingProducts
        {
            get { return isListingProducts; }
            set
            {
                if (isListingProducts == value)
                {
                    return;
                }
                SetProperty(ref isListingProducts, value);
            }
        }
        
        /// <summary>
        /// New rows start as listed unless a caller sets this to false.
        /// </summary>
        private bool isListingProducts = true;

        private long id;
        private string unitName;

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            get { return unitName; }
            set
            {
                if (string.Equals(unitName, value))
                {
                    return;
                }
                unitName = value;
                OnPropertyChanged(() => UnitName);
            }
        }

        private bool isShowLabelTypeName;

        /// <summary>
        /// 商品类型是否显示
        /// </summary>
        public bool IsShowLabelTypeName
        {
            get { return isShowLabelTypeName; }
            set
            {
                if (isShowLabelTypeName == value)
                {
                    return;
                }
                isShowLabelTypeName = value;
                OnPropertyChanged(() => IsShowLabelTypeName);
            }
        }

        private ProductLable productLable;

        /// <summary>
        /// 商品标签类
        /// </summary>
        public ProductLable ProductLable
        {
            get { return productLable; }
            set
            {
                // The comparison uses ProductLable's Equals, so whether a different object with
                // the same content raises a notification depends on that type.
                if (Equals(productLable, value))
                {
                    return;
                }
                productLable = value;
                OnPropertyChanged(() => ProductLable);
            }
        }



    }
}
