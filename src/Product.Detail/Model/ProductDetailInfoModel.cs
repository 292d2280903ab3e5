/*
 * Bindable state for one product's detail screen: identifiers, display text, barcode strings, tag
 * and product collections, feature switches and a layout margin. Every property follows one
 * pattern: the setter compares the incoming value with its backing field, returns early when they
 * match, and otherwise stores it and raises change notification, so bound views refresh only on a
 * real change. Strings are compared ordinally, value types with ==, and objects and collections
 * with Equals. Several fields start non-null (nested info objects, empty collections, a preset
 * shelf text) and the oversell switch starts true, so bindings have something to show before any
 * data is assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Prism.Mvvm;
using Product.Model;
using Product.Model.Response;

namespace Product.Detail.Model
{
    /// <summary>
    /// Relies on the base type for OnPropertyChanged, which the setters call with no argument, and
    /// SetProperty, which only IsCombinationProduct uses.
    /// </summary>
    public class ProductDetailInfoModel : ProductBaseViewModel
    {
        #region 属性

        public long Id
        {
            get => id;
            set
            {
                // Assigning the same id again returns here, so listeners see no change event.
                if (id == value) return;
                id = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                // Ordinal comparison is case-sensitive, so "abc" replaced by "ABC" still notifies,
                // while null replaced by null returns early.
                if (string.Equals(name, value, StringComparison.Ordinal)) return;
                name = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// 规格id
        /// </summary>
        public string SpecId
        {
            get => specId;
            set
            {
                if (string.Equals(specId, value, StringComparison.Ordinal)) return;
                specId = value;
                OnPropertyChanged();
            }
        }


        public string GoodsBitmapImage
        {
            // Backed by goodsImage and holds plain text, not an image object, so the view has to
            // turn it into a picture.
            get => goodsImage;
            set
            {
                if (string.Equals(goodsImage, value, StringComparison.Ordinal)) return;
                goodsImage = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// 条码图片集合
        /// </summary>
        public List<string> CodeString
        {
            get => codeString;
            set
            {
                // List<string> does not override Equals, so this is a reference check: a new list
                // with the same contents still notifies, while adding to or removing from the
                // current list in place raises nothing here.
                if (Equals(codeString, value)) return;
                codeString = value;
                OnPropertyChanged();
            }
        }

        public ProductDetailInfo ProductDetailInfo
        {
            get => productDetailInfo;
            set
            {
                if (Equals(productDetailInfo, value)) return;
                productDetailInfo = value;
                OnPropertyChanged();
            }
        }

        public ProductInfo ProductInfo
        {
            get => productInfo;
            set
            {
                if (Equals(productInfo, value)) return;
                productInfo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>仓架位编码</summary>
        public string Shelves
        {
            get => _shelves;
            set
            {
                if (string.Equals(_shelves, value, StringComparison.Ordinal)) return;
                _shelves = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 标签集合
        /// </summary>
        public ObservableCollection<ComboBoxInfo> LabelList
        {
            get => _labelList;
            set
            {
                // Only replacing the whole collection is reported here; items added to or removed
                // from the existing ObservableCollection are reported through its own
                // CollectionChanged.
                if (Equals(_labelList, value)) return;
                _labelList = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// 标签集合
        /// </summary>
        public ObservableCollection<ComboBoxInfo> TagList
        {
            get => _tagList;
            set
            {
                if (Equals(_tagList, value)) return;
                _tagList = value;
                OnPropertyChanged();
            }
        }


        /// <summary>平台商品169</summary>
        public ObservableCollection<ProductInfo> GoodsList
        {
            get => _goodsList;
            set
            {
                if (Equals(_goodsList, value)) return;
                _goodsList = value;
                OnPropertyChanged();
            }
        }

        public bool IsShowViewCode
        {
            // Backed by showViewCode; the property and field names differ, so search for both when
            // tracing bindings.
            get => showViewCode;
            set
            {
                if (showViewCode == value) return;
                showViewCode = value;
                OnPropertyChanged();
            }
        }

        /// <summary> 是否称重商品 </summary>
        public bool IsWeightGoods
        {
            get => isWeightGoods;
            set
            {
                if (isWeightGoods == value) return;
                isWeightGoods = value;
                OnPropertyChanged();
            }
        }

        /// <summary>是否多条码 </summary>
        public bool IsMultiBarcode
        {
            get => isMultiBarcode;
            set
            {
                if (isMultiBarcode == value) return;
                isMultiBarcode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否组合商品
        /// </summary>
        public bool IsCombinationProduct
        {
            get => isCombinationProduct;
            set
            {
                if (isCombinationProduct == value) return;
                // This is the one setter that hands storing and notifying to SetProperty after the
                // early-return check. Observable behaviour still matches the others: notification
                // happens only when the value changes.
                SetProperty(ref isCombinationProduct, value);
            }
        }
        /// <summary>
        /// 条码 
        /// </summary>
        public string BarCodes
        {
            get => barCodes;
            set
            {
                if (string.Equals(barCodes, value, StringComparison.Ordinal)) return;
                barCodes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>批次
        /// </summary>
        public string BatchFlagStr
        {
            get => batchFlagStr;
            set
            {
                if (string.Equals(batchFlagStr, value, StringComparison.Ordinal)) return;
                batchFlagStr = value;
                OnPropertyChanged();
            }
        }

        /// <summary>生产日期-保质期
        /// </summary>
        public string ExpireStr
        {
            get => expireStr;
            set
            {
                if (string.Equals(expireStr, value, StringComparison.Ordinal)) return;
                expireStr = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否开启利润率
        /// </summary>
        public bool IsOpenProfitRate
        {
            get => isOpenProfitRate;
            set
            {
                if (isOpenProfitRate == value) return;
                isOpenProfitRate = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// 是否开启批次管理
        /// </summary>
        public bool IsOpenBatchFlag
        {
            get => isOpenBatchFlag;
            set
            {
                if (isOpenBatchFlag == value) return;
                isOpenBatchFlag = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否开启保质期
        /// </summary>
        public bool IsOpenExpire
        {
            get => isOpenExpire;
            set
            {
                if (isOpenExpire == value) return;
                isOpenExpire = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 详情行外边距
        /// </summary>
        public Thickness Row2Margin
        {
            get => _titleRowMargin;
            set
            {
                // Thickness equality compares all four sides, so changing only the bottom margin
                // from 0 to 4 still notifies.
                if (_titleRowMargin == value) return;
                _titleRowMargin = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否允许超售
        /// </summary>
        public bool OverSellFlag
        {
            get => overSellFlag;
            set
            {
                if (overSellFlag == value) return;
                overSellFlag = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region 字段
        private long id;
        private string name;
        private string specId;
        private string goodsImage;
        /// <summary>
        /// Created up front so a binding to a member of ProductDetailInfo or ProductInfo finds an
        /// object before the first real assignment.
        /// </summary>
        private ProductDetailInfo productDetailInfo = new ProductDetailInfo();
        private ProductInfo productInfo = new ProductInfo();
        /// <summary> 货架位编码 </summary>
        private string _shelves = "上架";
        /// <summary>
        /// No initializer, so CodeString stays null until a caller assigns a list; bindings and
        /// callers must allow for null.
        /// </summary>
        private List<string> codeString;
        /// <summary> 渠道标签</summary>
        private ObservableCollection<ComboBoxInfo> _labelList = new ObservableCollection<ComboBoxInfo>();
        /// <summary>门店标签</summary>
        private ObservableCollection<ComboBoxInfo> _tagList = new ObservableCollection<ComboBoxInfo>();
        /// <summary>平台商品169</summary>
        private ObservableCollection<ProductInfo> _goodsList = new ObservableCollection<ProductInfo>();

        /// <summary> 是否显示监管码 </summary>
        private bool showViewCode;
        /// <summary>是否称重商品 </summary>
        private bool isWeightGoods;

        /// <summary> 是否多条码 </summary>
        private bool isMultiBarcode;
        /// <summary> 是否组合商品 </summary>
        private bool isCombinationProduct;

        /// <summary> 条码 </summary>
        private string barCodes;

        /// <summary>
        /// Nothing in this class derives BatchFlagStr from IsOpenBatchFlag or ExpireStr from
        /// IsOpenExpire; each text and its switch are set separately by callers.
        /// </summary>
        private string batchFlagStr;

        private string expireStr;

        /// <summary> 是否开启利润率 </summary>
        private bool isOpenProfitRate;
        /// <summary>
        /// 是否开启批次管理(开启批次或保质期)
        /// </summary>
        private bool isOpenBatchFlag;
        /// <summary>
        /// 是否开启保质期
        /// </summary>
        private bool isOpenExpire;
        /// <summary> 详情行外边距 </summary>
        private Thickness _titleRowMargin = new Thickness(0, 0, 0, 0);
        /// <summary> 是否允许超售 </summary>
        private bool overSellFlag = true;
        #endregion
    }
}
