/*
 * Holds one product record for the cashier side as private backing fields, each exposed through a
 * property whose setter compares the incoming value with the stored one and returns early when
 * they are equal. Otherwise the setter stores the value and passes a name from the nested Keys
 * class to the inherited OnPropertyChanged. Strings are compared ordinally, decimals by numeric
 * value, the child-product reference through object.Equals, and other value types with ==. Three
 * integer codes also have read-only enum views, and their setters announce both the view and the
 * raw property. No setter validates or converts its input, so range rules for prices, flags or
 * quantities must be kept by whatever code fills this object.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using System;

namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 销售商品dto
    /// </summary>
    public class PosProductModelDto : ProductBase
    {
        #region 成员字段

        /// <summary>
        /// 商品Id
        /// </summary>
        private long _id;

        /// <summary>
        /// 商品类型，详见商品类型枚举
        /// </summary>
        private int _ptype;

        /// <summary>
        /// 多类商品的类型(字符)，1父2子3孙
        /// </summary>
        private string _slaveProductType;

        /// <summary>
        /// 商品条码
        /// </summary>
        private string _barCode;

        /// <summary>
        /// 子单位条码
        /// </summary>
        private string _subNo;

        /// <summary>
        /// 商品名称
        /// </summary>
        private string _name;

        /// <summary>
        /// 显示名称
        /// </summary>
        private string _showName;

        /// <summary>
        /// 采购单位（引用类型：采购单位表 ）
        /// </summary>
        private long _unitId;

        /// <summary>
        /// 商品品牌
        /// </summary>
        private long _brandId;

        /// <summary>
        /// 商品简称
        /// </summary>
        private string _shortName;

        /// <summary>
        /// 助记码
        /// </summary>
        private string _mnemonicCode;

        /// <summary>
        /// 商品大类
        /// </summary>
        private long _categoryId;

        /// <summary>
        /// 分类路径
        /// </summary>
        private string _categoryPath;

        /// <summary>
        /// 分类名称
        /// </summary>
        private string _categoryName;

        /// <summary>
        /// 分类编号
        /// </summary>
        private string _categoryNo;

        /// <summary>
        /// 商品仓位（货架、柜子等存储位置）
        /// </summary>
        private string _storageAddress;

        /// <summary>
        /// 供货商
        /// </summary>
        private long _supplierId;

        /// <summary>
        /// 供应商编号
        /// </summary>
        private string _supplierCode;

        /// <summary>
        /// 供应商名称
        /// </summary>
        private string _supplierName;

        /// <summary>
        /// 商品产地
        /// </summary>
        private string _productArea;

        /// <summary>
        /// 商品原产地
        /// </summary>
        private string _productData;

        /// <summary>
        /// 库存管理，0 无库存 , 1 有库存
        /// </summary>
        private int _stockFlag;

        /// <summary>
        /// 超卖控制 0不控制,1按单位超卖,2按规格超卖
        /// </summary>
        private string _overSellFlag;

        /// <summary>
        /// 商品是否继续销售，0可以，1不可以
        /// </summary>
        private bool _isSellOut;

        /// <summary>
        /// 商品库存
        /// </summary>
        private decimal _stockQuantity;

        /// <summary>
        /// 快速盘点，0表不盘点，1表盘点
        /// </summary>
        private int _quickInventoryFlag;

        /// <summary>
        /// 称重方式，详见称重方式枚举
        /// </summary>
        private int _weightWay;

        /// <summary>
        /// 电子秤编号
        /// </summary>
        private string _steelyardCode;

        /// <summary>
        /// 积分标识，0参与积分，1不参与
        /// </summary>
        private int _pointFlag;

        /// <summary>
        /// 积分值
        /// </summary>
        private decimal _pointValue;

        /// <summary>
        /// 利益率
        /// </summary>
        private decimal _lyRate;

        /// <summary>
        /// 删除标识，0未删除，1已删除
        /// </summary>
        private int _deleteFlag;

        /// <summary>
        /// 创建人
        /// </summary>
        private string _createUser;

        /// <summary>
        /// 创建时间
        /// </summary>
        private string _createDate;

        /// <summary>
        /// 规格名称
        /// </summary>
        private string _specName;

        /// <summary>
        /// 规格Id
        /// </summary>
        private long _specId;

        /// <summary>
        /// 计量单位名称
        /// </summary>
        private string _puName;

        /// <summary>
        /// 品牌名称
        /// </summary>
        private string _brandName;

        /// <summary>
        /// 建议最低价
        /// </summary>
        private decimal _minPrice;

        /// <summary>
        /// 建议最高价
        /// </summary>
        private decimal _maxPrice;

        /// <summary>
        /// 标准价
        /// </summary>
        private decimal _postPrice;

        /// <summary>
        /// 成本价
        /// </summary>
        private decimal _costPrice;

        /// <summary>
        /// 购入价
        /// </summary>
        private decimal _purPrice;

        /// <summary>
        /// 销售价
        /// </summary>
        private decimal _salePrice;

        /// <summary>
        /// 门店购入价
        /// </summary>
        private decimal _storePurPrice;

        /// <summary>
        /// 会员价
        /// </summary>
        private decimal _vipPrice;

        /// <summary>
        /// 标准换算-扩展的包装规格数量
        /// </summary>
        private decimal _purchaseSpec;

        /// <summary>
        /// 管理类别，详见管理类别枚举
        /// </summary>
        private int _Managertype;

        /// <summary>
        /// 是否有有效期管理
        /// </summary>
        private bool _Expire;

        /// <summary>
        /// 商品有效期预警天数
        /// </summary>
        private int _expireDays;

        /// <summary>
        /// 商品有效期时间
        /// </summary>
        private string _expiryDate;

        /// <summary>
        /// 时价商品标识
        /// </summary>
        private bool _TimePriceFlag;

        /// <summary>
        /// 状态（使用枚举：无用 “2”，启用“0”，停用“1”）
        /// </summary>
        private string _Pstatus;

        /// <summary>
        /// 会员价2
        /// </summary>
        private decimal _vipPrice2;

        /// <summary>
        /// 会员价3
        /// </summary>
        private decimal _vipPrice3;

        /// <summary>
        /// 会员价4
        /// </summary>
        private decimal _vipPrice4;

        /// <summary>
        /// 会员价5
        /// </summary>
        private decimal _vipPrice5;

        /// <summary>
        /// 是否从ai识图查询而来
        /// </summary>
        private bool _IsFromAiSearch;

        /// <summary>
        /// 本次ai识图的相关Id
        /// </summary>
        private string _AiMatchId;

        /// <summary>
        /// 添加的方式（用于上报监管码溯源）
        /// </summary>
        private OrderItemAddSource _AddSource;

        /// <summary>
        /// 本次交易实际使用的会员价
        /// </summary>
        private decimal _finalVolatileMemberPrice = -1;

        /// <summary>
        /// 本次交易实际使用的会员id
        /// </summary>
        private long _volatileMemberLevelId;

        /// <summary>
        /// 计价单位是否允许小数
        /// </summary>
        private int _allowDecimal;

        /// <summary>
        /// 计价单位名称
        /// </summary>
        private string _unitNameOld;

        /// <summary>
        /// 是否金价
        /// </summary>
        private bool _IsJinPrice;

        /// <summary>
        /// 到家销售价
        /// </summary>
        private decimal _MallSalePrice;

        /// <summary>
        /// 到家会员价
        /// </summary>
        private decimal _MallVipPrice;

        /// <summary>
        /// 单位ID（换算之后的ID）
        /// </summary>
        private string _UnitId;

        /// <summary>
        /// 拼音码
        /// </summary>
        private string _PinYinCode;

        /// <summary>
        /// 一次性套餐信息
        /// </summary>
        private ChildrenContactedProductDto _ChildProduct;

        /// <summary>
        /// ShopCardSaleNum is a public field, not a property, so writes to it skip both the
        /// equality guard and OnPropertyChanged and send no change notification. Keys has no name
        /// for it. It starts at 0m, like any decimal field.
        /// </summary>
        public decimal ShopCardSaleNum;

        /// <summary>
        /// 商品套餐标志
        /// </summary>
        private int _packageType;

        /// <summary>
        /// 规格类型
        /// </summary>
        private int _specType;

        /// <summary>
        /// 父商品库存，只有子商品，父商品库存不足的时候会赋值
        /// </summary>
        private decimal _MasterInvQuantity;

        /// <summary>
        /// 父商品Id
        /// </summary>
        private long _MasterId;

        /// <summary>
        /// 父商品规格Id
        /// </summary>
        private long _MasterSpecId;

        /// <summary>
        /// 父商品超卖标识
        /// </summary>
        private string _MasterOverSellFlag;

        /// <summary>
        /// 父商品单位名称
        /// </summary>
        private string _MasterPuName;

        #endregion

        /// <summary>
        /// 商品Id
        /// </summary>
        public long id
        {
            // Reads return the backing field directly with nothing computed or cached, so the
            // value is whatever the last accepted assignment stored, or 0 for a fresh instance.
            get => _id;
            set
            {
                // This early return is the guard every setter here shares. Assigning the current
                // value, for example id = 5 when it is already 5, changes nothing and sends no
                // notification, so a listener that writes the same value back does not trigger
                // another round.
                if (_id == value) return;
                // The field is updated before OnPropertyChanged runs, so a handler that reads id
                // during the notification already sees the new value. If these two lines were
                // swapped, listeners would read the old one.
                _id = value;
                // Keys.id is the string "id", spelled exactly like the property, so listeners
                // matching on the property name see this change.
                OnPropertyChanged(Keys.id);
            }
        }

        /// <summary>
        /// 商品类型，详见商品类型枚举
        /// </summary>
        public int ptype
        {
            get => _ptype;
            set
            {
                if (_ptype == value) return;
                _ptype = value;
                // ProductTypeEnum has no setter or field of its own and recomputes
                // (ProductType)ptype on every read, so this extra call is the only notice
                // listeners get that it changed. The cast does not check the value: a ptype with
                // no matching ProductType member yields an unnamed enum value rather than an
                // exception.
                OnPropertyChanged(Keys.ProductTypeEnum);
                // The raw name is sent second, so a listener handling both names sees the enum
                // view announced before the integer it derives from.
                OnPropertyChanged(Keys.ptype);
            }

        }

        /// <summary>
        /// 多类商品的类型(字符)，1父2子3孙
        /// </summary>
        public string slaveProductType
        {
            get => _slaveProductType;
            set
            {
                // string.Equals with StringComparison.Ordinal compares code units, so the check is
                // case-sensitive and null-safe. Null to null returns early, but null to "" or "1"
                // to " 1" counts as a change and is announced.
                if (string.Equals(_slaveProductType, value, StringComparison.Ordinal)) return;
                _slaveProductType = value;
                OnPropertyChanged(Keys.slaveProductType);
            }
        }

        /// <summary>
        /// 商品类型
        /// </summary>
        public ProductType ProductTypeEnum => (ProductType)ptype;

        /// <summary>
        /// 商品条码
        /// </summary>
        public string barCode
        {
            get => _barCode;
            set
            {
                // Because the comparison is exact, a barcode that differs only by letter case or
                // trailing whitespace, such as "ABC" versus "abc", is stored and announced as a
                // new value. Nothing here trims or normalizes it.
                if (string.Equals(_barCode, value, StringComparison.Ordinal)) return;
                _barCode = value;
                OnPropertyChanged(Keys.barCode);
            }
        }

        /// <summary>
        /// 子单位条码
        /// </summary>
        public string subNo
        {
            get => _subNo;
            set
            {
                if (string.Equals(_subNo, value, StringComparison.Ordinal)) return;
                _subNo = value;
                OnPropertyChanged(Keys.subNo);
            }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                OnPropertyChanged(Keys.name);
            }
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string showName
        {
            get => _showName;
            set
            {
                // showName is stored independently of name. Setting one never updates or announces
                // the other, so a caller that wants both changed must assign both.
                if (string.Equals(_showName, value, StringComparison.Ordinal)) return;
                _showName = value;
                OnPropertyChanged(Keys.showName);
            }
        }

        /// <summary>
        /// 采购单位（引用类型：采购单位表 ）
        /// </summary>
        public long unitId
        {
            get => _unitId;
            set
            {
                // This long unitId is a separate member from the string UnitId further down; the
                // two names differ only in case. Assigning one leaves the other, and its
                // notification, untouched.
                if (_unitId == value) return;
                _unitId = value;
                OnPropertyChanged(Keys.unitId);
            }
        }

        /// <summary>
        /// 商品品牌
        /// </summary>
        public long brandId
        {
            get => _brandId;
            set
            {
                if (_brandId == value) return;
                _brandId = value;
                OnPropertyChanged(Keys.brandId);
            }
        }

        /// <summary>
        /// 商品简称
        /// </summary>
        public string shortName
        {
            get => _shortName;
            set
            {
                if (string.Equals(_shortName, value, StringComparison.Ordinal)) return;
                _shortName = value;
                OnPropertyChanged(Keys.shortName);
            }
        }

        /// <summary>
        /// 助记码
        /// </summary>
        public string mnemonicCode
        {
            get => _mnemonicCode;
            set
            {
                if (string.Equals(_mnemonicCode, value, StringComparison.Ordinal)) return;
                _mnemonicCode = value;
                OnPropertyChanged(Keys.mnemonicCode);
            }
        }

        /// <summary>
        /// 商品大类
        /// </summary>
        public long categoryId
        {
            get => _categoryId;
            set
            {
                // categoryId, categoryPath, categoryName and categoryNo are four independent
                // fields that nothing here keeps consistent. Changing the id alone leaves the
                // path, name and number as they were.
                if (_categoryId == value) return;
                _categoryId = value;
                OnPropertyChanged(Keys.categoryId);
            }
        }

        /// <summary>
        /// 分类路径
        /// </summary>
        public string categoryPath
        {
            get => _categoryPath;
            set
            {
                if (string.Equals(_categoryPath, value, StringComparison.Ordinal)) return;
                _categoryPath = value;
                OnPropertyChanged(Keys.categoryPath);
            }
        }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string categoryName
        {
            get => _categoryName;
            set
            {
                if (string.Equals(_categoryName, value, StringComparison.Ordinal)) return;
                _categoryName = value;
                OnPropertyChanged(Keys.categoryName);
            }
        }

        /// <summary>
        /// 分类编号
        /// </summary>
        public string categoryNo
        {
            get => _categoryNo;
            set
            {
                if (string.Equals(_categoryNo, value, StringComparison.Ordinal)) return;
                _categoryNo = value;
                OnPropertyChanged(Keys.categoryNo);
            }
        }

        /// <summary>
        /// 商品仓位（货架、柜子等存储位置）
        /// </summary>
        public string storageAddress
        {
            get => _storageAddress;
            set
            {
                if (string.Equals(_storageAddress, value, StringComparison.Ordinal)) return;
                _storageAddress = value;
                OnPropertyChanged(Keys.storageAddress);
            }
        }

        /// <summary>
        /// 供货商
        /// </summary>
        public long supplierId
        {
            get => _supplierId;
            set
            {
                if (_supplierId == value) return;
                _supplierId = value;
                OnPropertyChanged(Keys.supplierId);
            }
        }

        /// <summary>
        /// 供应商编号
        /// </summary>
        public string SupplierCode
        {
            get => _supplierCode;
            set
            {
                // The property is SupplierCode with a capital S, while its field and neighbours
                // use lower case. The notification name is Keys.SupplierCode, i.e. "SupplierCode",
                // so listeners must use that exact spelling.
                if (string.Equals(_supplierCode, value, StringComparison.Ordinal)) return;
                _supplierCode = value;
                OnPropertyChanged(Keys.SupplierCode);
            }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string supplierName
        {
            get => _supplierName;
            set
            {
                if (string.Equals(_supplierName, value, StringComparison.Ordinal)) return;
                _supplierName = value;
                OnPropertyChanged(Keys.supplierName);
            }
        }

        /// <summary>
        /// 商品产地
        /// </summary>
        public string productArea
        {
            get => _productArea;
            set
            {
                if (string.Equals(_productArea, value, StringComparison.Ordinal)) return;
                _productArea = value;
                OnPropertyChanged(Keys.productArea);
            }
        }
        /// <summary>
        /// 商品原产地
        /// </summary>
        public string productData
        {
            get => _productData;
            set
            {
                if (string.Equals(_productData, value, StringComparison.Ordinal)) return;
                _productData = value;
                OnPropertyChanged(Keys.productData);
            }
        }

        /// <summary>
        /// 库存管理，0 无库存 , 1 有库存
        /// </summary>
        public int stockFlag
        {
            get => _stockFlag;
            set
            {
                // stockFlag is a plain int. The setter accepts any value, not only the 0 and 1
                // named in the summary, and announces it the same way.
                if (_stockFlag == value) return;
                _stockFlag = value;
                OnPropertyChanged(Keys.stockFlag);
            }
        }

        /// <summary>
        /// 超卖控制
        /// </summary>
        public string overSellFlag
        {
            get => _overSellFlag;
            set
            {
                // The over-sell setting is kept as a string, so "1", "01" and "1 " are different
                // values here, and each assignment between them is announced.
                if (string.Equals(_overSellFlag, value, StringComparison.Ordinal)) return;
                _overSellFlag = value;
                OnPropertyChanged(Keys.overSellFlag);
            }
        }

        /// <summary>
        /// 商品是否继续销售，0可以，1不可以
        /// </summary>
        public bool isSellOut
        {
            get => _isSellOut;
            set
            {
                // This is a bool comparison, so only a real flip between true and false gets past
                // this line.
                if (_isSellOut == value) return;
                _isSellOut = value;
                OnPropertyChanged(Keys.isSellOut);
            }
        }

        /// <summary>
        /// 商品库存
        /// </summary>
        public decimal stockQuantity
        {
            get => _stockQuantity;
            set
            {
                // decimal.Equals compares numeric value and ignores scale. With 5.0m stored,
                // assigning 5.00m returns here, so the field keeps 5.0m, and any formatting that
                // shows trailing zeros still prints the old scale.
                if (decimal.Equals(_stockQuantity, value)) return;
                // Negative or fractional quantities are stored exactly as given; nothing here
                // rounds or clamps them.
                _stockQuantity = value;
                OnPropertyChanged(Keys.stockQuantity);
            }
        }

        /// <summary>
        /// 快速盘点，0表不盘点，1表盘点（盘点现在不弄了）
        /// </summary>
        public int quickInventoryFlag
        {
            get => _quickInventoryFlag;
            set
            {
                if (_quickInventoryFlag == value) return;
                _quickInventoryFlag = value;
                OnPropertyChanged(Keys.quickInventoryFlag);
            }
        }

        /// <summary>
        /// 称重方式，详见称重方式枚举
        /// </summary>
        public int weightWay
        {
            get => _weightWay;
            set
            {
                if (_weightWay == value) return;
                _weightWay = value;
                // As with ptype, WeightWayEnum is a cast recomputed from weightWay on each read,
                // so it is announced here, ahead of weightWay itself. An int outside WeightWay's
                // members casts without error.
                OnPropertyChanged(Keys.WeightWayEnum);
                OnPropertyChanged(Keys.weightWay);

            }
        }

        /// <summary>
        /// 称重方式
        /// </summary>
        public WeightWay WeightWayEnum => (WeightWay)weightWay;

        /// <summary>
        /// 电子秤编号
        /// </summary>
        public string steelyardCode
        {
            get => _steelyardCode;
            set
            {
                if (string.Equals(_steelyardCode, value, StringComparison.Ordinal)) return;
                _steelyardCode = value;
                OnPropertyChanged(Keys.steelyardCode);
            }
        }

        /// <summary>
        /// 积分标识，0参与积分，1不参与
        /// </summary>
        public int pointFlag
        {
            get => _pointFlag;
            set
            {
                if (_pointFlag == value) return;
                _pointFlag = value;
                OnPropertyChanged(Keys.pointFlag);
            }
        }

        /// <summary>
        /// 积分值
        /// </summary>
        public decimal pointValue
        {
            get => _pointValue;
            set
            {
                // Points are held as decimal, so values such as 0.1 are kept exactly, without
                // binary floating-point error.
                if (decimal.Equals(_pointValue, value)) return;
                _pointValue = value;
                OnPropertyChanged(Keys.pointValue);
            }
        }
        /// <summary>
        /// 利益率
        /// </summary>
        public decimal lyRate
        {
            get => _lyRate;
            set
            {
                if (decimal.Equals(_lyRate, value)) return;
                _lyRate = value;
                OnPropertyChanged(Keys.lyRate);
            }
        }

        /// <summary>
        /// 删除标识，0未删除，1已删除
        /// </summary>
        public int deleteFlag
        {
            get => _deleteFlag;
            set
            {
                // Setting deleteFlag only records and announces the number. The object stays fully
                // usable, and nothing in this class hides or removes it.
                if (_deleteFlag == value) return;
                _deleteFlag = value;
                OnPropertyChanged(Keys.deleteFlag);

            }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser
        {
            get => _createUser;
            set
            {
                if (string.Equals(_createUser, value, StringComparison.Ordinal)) return;
                _createUser = value;
                OnPropertyChanged(Keys.createUser);
            }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate
        {
            get => _createDate;
            set
            {
                // The creation time is held as text, so the guard compares characters, not
                // instants. Two strings for the same moment written in different formats count as
                // different, and the second is announced.
                if (string.Equals(_createDate, value, StringComparison.Ordinal)) return;
                _createDate = value;
                OnPropertyChanged(Keys.createDate);
            }
        }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string specName
        {
            get => _specName;
            set
            {
                if (string.Equals(_specName, value, StringComparison.Ordinal)) return;
                _specName = value;
                OnPropertyChanged(Keys.specName);
            }
        }

        /// <summary>
        /// 规格Id
        /// </summary>
        public long specId
        {
            get => _specId;
            set
            {
                if (_specId == value) return;
                _specId = value;
                OnPropertyChanged(Keys.specId);
            }
        }

        /// <summary>
        /// 计量单位名称
        /// </summary>
        public string puName
        {
            get => _puName;
            set
            {
                if (string.Equals(_puName, value, StringComparison.Ordinal)) return;
                _puName = value;
                OnPropertyChanged(Keys.puName);
            }
        }

        /// <summary>
        /// 品牌名称
        /// </summary>
        public string brandName
        {
            get => _brandName;
            set
            {
                if (string.Equals(_brandName, value, StringComparison.Ordinal)) return;
                _brandName = value;
                OnPropertyChanged(Keys.brandName);
            }
        }

        /// <summary>
        /// 建议最低价
        /// </summary>
        public decimal minPrice
        {
            get => _minPrice;
            set
            {
                // minPrice and maxPrice are set independently. No check keeps minPrice at or below
                // maxPrice or keeps salePrice inside that range, so setting minPrice = 10 while
                // maxPrice = 8 is accepted and announced.
                if (decimal.Equals(_minPrice, value)) return;
                _minPrice = value;
                OnPropertyChanged(Keys.minPrice);
            }
        }

        /// <summary>
        /// 建议最高价
        /// </summary>
        public decimal maxPrice
        {
            get => _maxPrice;
            set
            {
                if (decimal.Equals(_maxPrice, value)) return;
                _maxPrice = value;
                OnPropertyChanged(Keys.maxPrice);
            }
        }

        /// <summary>
        /// 标准价
        /// </summary>
        public decimal postPrice
        {
            get => _postPrice;
            set
            {
                if (decimal.Equals(_postPrice, value)) return;
                _postPrice = value;
                OnPropertyChanged(Keys.postPrice);
            }
        }

        /// <summary>
        /// 成本价
        /// </summary>
        public decimal costPrice
        {
            get => _costPrice;
            set
            {
                if (decimal.Equals(_costPrice, value)) return;
                _costPrice = value;
                OnPropertyChanged(Keys.costPrice);
            }
        }

        /// <summary>
        /// 购入价
        /// </summary>
        public decimal purPrice
        {
            get => _purPrice;
            set
            {
                if (decimal.Equals(_purPrice, value)) return;
                _purPrice = value;
                OnPropertyChanged(Keys.purPrice);
            }
        }

        /// <summary>
        /// 销售价
        /// </summary>
        public decimal salePrice
        {
            get => _salePrice;
            set
            {
                // salePrice is not derived from any other price here. Changing costPrice, purPrice
                // or any member price leaves it as set, and setting it leaves them unchanged.
                if (decimal.Equals(_salePrice, value)) return;
                _salePrice = value;
                OnPropertyChanged(Keys.salePrice);
            }
        }

        /// <summary>
        /// 门店购入价
        /// </summary>
        public decimal storePurPrice
        {
            get => _storePurPrice;
            set
            {
                if (decimal.Equals(_storePurPrice, value)) return;
                _storePurPrice = value;
                OnPropertyChanged(Keys.storePurPrice);
            }
        }

        /// <summary>
        /// 会员价
        /// </summary>
        public decimal vipPrice
        {
            get => _vipPrice;
            set
            {
                // vipPrice, vipPrice2 through vipPrice5 and MallVipPrice are separate fields with
                // separate notifications. Nothing in this class picks which one applies, and
                // FinalVolatileMemberPrice holds its own value, not a link to any of them.
                if (decimal.Equals(_vipPrice, value)) return;
                _vipPrice = value;
                OnPropertyChanged(Keys.vipPrice);
            }
        }

        /// <summary>
        /// 标准换算-扩展的包装规格数量
        /// </summary>
        public decimal purchaseSpec
        {
            get => _purchaseSpec;
            set
            {
                // Nothing inside this class multiplies or divides by purchaseSpec, so a value of 0
                // is stored without complaint. Any code that divides by it must handle zero
                // itself.
                if (decimal.Equals(_purchaseSpec, value)) return;
                _purchaseSpec = value;
                OnPropertyChanged(Keys.purchaseSpec);
            }
        }

        /// <summary>
        /// 管理类别，详见管理类别枚举
        /// </summary>
        public int Managertype
        {
            get => _Managertype;
            set
            {
                if (_Managertype == value) return;
                _Managertype = value;
                // ManagerTypeEnum, cast from Managertype on each read, is announced first. The
                // view's key has a capital T while the raw property keeps the lower-case t in
                // Managertype, and each string must match its own property name exactly.
                OnPropertyChanged(Keys.ManagerTypeEnum);
                OnPropertyChanged(Keys.Managertype);


            }
        }

        /// <summary>
        /// 管理类别(商品是否批次管理)
        /// </summary>
        public ManagerType ManagerTypeEnum => (ManagerType)Managertype;

        /// <summary>
        /// 是否有有效期管理
        /// </summary>
        public bool Expire
        {
            get => _Expire;
            set
            {
                // Expire, expireDays and expiryDate are not linked. Turning Expire off does not
                // clear the warning days or the date, and setting a date does not switch Expire
                // on.
                if (_Expire == value) return;
                _Expire = value;
                OnPropertyChanged(Keys.Expire);
            }
        }

        /// <summary>
        /// 商品有效期预警天数
        /// </summary>
        public int expireDays
        {
            get => _expireDays;
            set
            {
                if (_expireDays == value) return;
                _expireDays = value;
                OnPropertyChanged(Keys.expireDays);
            }
        }

        /// <summary>
        /// 商品有效期时间
        /// </summary>
        public string expiryDate
        {
            get => _expiryDate;
            set
            {
                // Null and an empty string are different here, so changing the date from null to
                // "" is announced.
                if (string.Equals(_expiryDate, value, StringComparison.Ordinal)) return;
                _expiryDate = value;
                OnPropertyChanged(Keys.expiryDate);
            }
        }

        /// <summary>
        /// 时价商品标识
        /// </summary>
        public bool TimePriceFlag
        {
            get => _TimePriceFlag;
            set
            {
                if (_TimePriceFlag == value) return;
                _TimePriceFlag = value;
                OnPropertyChanged(Keys.TimePriceFlag);
            }
        }

        /// <summary>
        /// 使用状态（使用枚举：无用 “2”，启用“0”，停用“1”）
        /// </summary>
        public string Pstatus
        {
            get => _Pstatus;
            set
            {
                // The status is a string code compared exactly, so a numeric code sent as text
                // must match character for character to count as unchanged.
                if (string.Equals(_Pstatus, value, StringComparison.Ordinal)) return;
                _Pstatus = value;
                OnPropertyChanged(Keys.Pstatus);
            }
        }

        /// <summary>
        /// 会员价2
        /// </summary>
        public decimal vipPrice2
        {
            get => _vipPrice2;
            set
            {
                if (decimal.Equals(_vipPrice2, value)) return;
                _vipPrice2 = value;
                OnPropertyChanged(Keys.vipPrice2);
            }
        }

        /// <summary>
        /// 会员价3
        /// </summary>
        public decimal vipPrice3
        {
            get => _vipPrice3;
            set
            {
                if (decimal.Equals(_vipPrice3, value)) return;
                _vipPrice3 = value;
                OnPropertyChanged(Keys.vipPrice3);
            }
        }

        /// <summary>
        /// 会员价4
        /// </summary>
        public decimal vipPrice4
        {
            get => _vipPrice4;
            set
            {
                if (decimal.Equals(_vipPrice4, value)) return;
                _vipPrice4 = value;
                OnPropertyChanged(Keys.vipPrice4);
            }
        }

        /// <summary>
        /// 会员价5
        /// </summary>
        public decimal vipPrice5
        {
            get => _vipPrice5;
            set
            {
                if (decimal.Equals(_vipPrice5, value)) return;
                _vipPrice5 = value;
                OnPropertyChanged(Keys.vipPrice5);
            }
        }

        /// <summary>
        /// 是否从ai识图查询而来
        /// </summary>
        public bool IsFromAiSearch
        {
            get => _IsFromAiSearch;
            set
            {
                // IsFromAiSearch and AiMatchId are set separately. Setting the flag neither
                // requires nor clears an id, so callers keep the pair in step themselves.
                if (_IsFromAiSearch == value) return;
                _IsFromAiSearch = value;
                OnPropertyChanged(Keys.IsFromAiSearch);
            }
        }

        /// <summary>
        /// 本次ai识图的相关Id
        /// </summary>
        public string AiMatchId
        {
            get => _AiMatchId;
            set
            {
                if (string.Equals(_AiMatchId, value, StringComparison.Ordinal)) return;
                _AiMatchId = value;
                OnPropertyChanged(Keys.AiMatchId);
            }
        }

        /// <summary>
        /// 添加的方式（用于上报监管码溯源）
        /// </summary>
        public OrderItemAddSource AddSource
        {
            get => _AddSource;
            set
            {
                // Enum values compare by their underlying number, so == is exact here. An
                // undefined numeric value cast to OrderItemAddSource is stored and announced like
                // any other.
                if (_AddSource == value) return;
                _AddSource = value;
                OnPropertyChanged(Keys.AddSource);
            }
        }

        /// <summary>
        /// 本次交易实际使用的会员价
        /// </summary>
        public decimal FinalVolatileMemberPrice
        {
            // The backing field starts at -1 from its initializer, not 0, so a fresh instance
            // reports -1 here until a different value is assigned.
            get => _finalVolatileMemberPrice;
            set
            {
                // Because a fresh field already holds -1, assigning -1 returns here with no
                // notification. Assigning 0 does notify, since 0 and -1 differ.
                if (decimal.Equals(_finalVolatileMemberPrice, value)) return;
                _finalVolatileMemberPrice = value;
                OnPropertyChanged(Keys.FinalVolatileMemberPrice);
            }
        }

        /// <summary>
        /// 本次交易实际使用的会员id
        /// </summary>
        public long VolatileMemberLevelId
        {
            get => _volatileMemberLevelId;
            set
            {
                // Unlike the price next to it, this id starts at the long default of 0, so the two
                // members do not share one starting value.
                if (_volatileMemberLevelId == value) return;
                _volatileMemberLevelId = value;
                OnPropertyChanged(Keys.VolatileMemberLevelId);
            }
        }

        /// <summary>
        /// 计价单位是否允许小数
        /// </summary>
        public int allowDecimal
        {
            get => _allowDecimal;
            set
            {
                // allowDecimal is an int, not a bool, so any integer is stored. Nothing in this
                // class rounds stockQuantity or other quantities according to it.
                if (_allowDecimal == value) return;
                _allowDecimal = value;
                OnPropertyChanged(Keys.allowDecimal);
            }
        }

        /// <summary>
        /// 计价单位名称
        /// Do not change
        /// used in barcode generator account in memberIc card
        /// 勿用
        /// 会员卡后台条码生成器在用
        /// </summary>
        public string unitNameOld
        {
            get => _unitNameOld;
            set
            {
                // The summary asks that this member not be changed. Its notification name
                // "unitNameOld" is what listeners see, so renaming the property also means
                // renaming Keys.unitNameOld to keep the two matched.
                if (string.Equals(_unitNameOld, value, StringComparison.Ordinal)) return;
                _unitNameOld = value;
                OnPropertyChanged(Keys.unitNameOld);
            }
        }

        /// <summary>
        /// 是否金价
        /// </summary>
        public bool IsJinPrice
        {
            get => _IsJinPrice;
            set
            {
                if (_IsJinPrice == value) return;
                _IsJinPrice = value;
                OnPropertyChanged(Keys.IsJinPrice);
            }
        }

        /// <summary>
        /// 到家销售价
        /// </summary>
        public decimal MallSalePrice
        {
            get => _MallSalePrice;
            set
            {
                // MallSalePrice and MallVipPrice are separate from salePrice and vipPrice. Setting
                // one pair never updates the other.
                if (decimal.Equals(_MallSalePrice, value)) return;
                _MallSalePrice = value;
                OnPropertyChanged(Keys.MallSalePrice);
            }
        }
        /// <summary>
        /// 到家会员价
        /// </summary>
        public decimal MallVipPrice
        {
            get => _MallVipPrice;
            set
            {
                if (decimal.Equals(_MallVipPrice, value)) return;
                _MallVipPrice = value;
                OnPropertyChanged(Keys.MallVipPrice);
            }
        }

        /// <summary>
        /// 单位ID（换算之后的ID）
        /// Do not change,this won't be in db
        /// 勿用
        /// 肉菜 电子秤在用
        /// </summary>
        public string UnitId
        {
            get => _UnitId;
            set
            {
                // This string UnitId sits beside the long unitId. Its key is "UnitId" and the
                // other's is "unitId", so a listener that compares names ignoring case cannot tell
                // the two apart.
                if (string.Equals(_UnitId, value, StringComparison.Ordinal)) return;
                _UnitId = value;
                OnPropertyChanged(Keys.UnitId);
            }
        }

        /// <summary>
        /// 拼音码
        /// </summary>
        public string PinYinCode
        {
            get => _PinYinCode;
            set
            {
                if (string.Equals(_PinYinCode, value, StringComparison.Ordinal)) return;
                _PinYinCode = value;
                OnPropertyChanged(Keys.PinYinCode);
            }
        }

        /// <summary>
        /// 一次性套餐信息
        /// </summary>
        public ChildrenContactedProductDto ChildProduct
        {
            get => _ChildProduct;
            set
            {
                // object.Equals(a, b) is true for the same reference or for two nulls, and
                // otherwise calls the type's Equals, which is reference equality unless
                // ChildrenContactedProductDto overrides it. So editing members of the current
                // instance and assigning that same instance again sends no notification.
                if (object.Equals(_ChildProduct, value)) return;
                _ChildProduct = value;
                OnPropertyChanged(Keys.ChildProduct);
            }
        }

        /// <summary>
        /// 商品套餐标志
        /// </summary>
        public int packageType
        {
            get => _packageType;
            set
            {
                if (_packageType == value) return;
                _packageType = value;
                OnPropertyChanged(Keys.packageType);
            }
        }

        /// <summary>
        /// 规格类型
        /// </summary>
        public int specType
        {
            get => _specType;
            set
            {
                if (_specType == value) return;
                _specType = value;
                OnPropertyChanged(Keys.specType);
            }
        }

        /// <summary>
        /// 父商品库存，只有子商品，父商品库存不足的时候会赋值
        /// </summary>
        public decimal MasterInvQuantity
        {
            get => _MasterInvQuantity;
            set
            {
                // Like stockQuantity, this is compared by numeric value. It is independent of
                // stockQuantity, and setting MasterId or the other Master members neither fills
                // nor clears it.
                if (decimal.Equals(_MasterInvQuantity, value)) return;
                _MasterInvQuantity = value;
                OnPropertyChanged(Keys.MasterInvQuantity);
            }
        }

        /// <summary>
        /// 父商品Id
        /// </summary>
        public long MasterId
        {
            get => _MasterId;
            set
            {
                // The Master members describe a related product only through an id and copied
                // values. Nothing here looks them up or checks that MasterId differs from id.
                if (_MasterId == value) return;
                _MasterId = value;
                OnPropertyChanged(Keys.MasterId);
            }
        }

        /// <summary>
        /// 父商品规格Id
        /// </summary>
        public long MasterSpecId
        {
            get => _MasterSpecId;
            set
            {
                if (_MasterSpecId == value) return;
                _MasterSpecId = value;
                OnPropertyChanged(Keys.MasterSpecId);
            }
        }

        /// <summary>
        /// 父商品超卖标识
        /// </summary>
        public string MasterOverSellFlag
        {
            get => _MasterOverSellFlag;
            set
            {
                // This is held as a string like overSellFlag, so the same exact comparison
                // applies. The two flags are never compared with each other here.
                if (string.Equals(_MasterOverSellFlag, value, StringComparison.Ordinal)) return;
                _MasterOverSellFlag = value;
                OnPropertyChanged(Keys.MasterOverSellFlag);
            }
        }

        /// <summary>
        /// 父商品单位名称
        /// </summary>
        public string MasterPuName
        {
            get => _MasterPuName;
            set
            {
                if (string.Equals(_MasterPuName, value, StringComparison.Ordinal)) return;
                _MasterPuName = value;
                OnPropertyChanged(Keys.MasterPuName);
            }
        }

        /// <summary>
        /// 属性名，属性变更通知使用
        /// </summary>
        private static class Keys
        {
            /// <summary>
            /// Each constant's string equals its own identifier, which is also the name of the
            /// property whose setter sends it. The enum views ProductTypeEnum, WeightWayEnum and
            /// ManagerTypeEnum have entries even though they have no setters of their own.
            /// </summary>
            public const string AddSource = "AddSource";
            public const string AiMatchId = "AiMatchId";
            public const string allowDecimal = "allowDecimal";
            public const string barCode = "barCode";
            public const string brandId = "brandId";
            public const string brandName = "brandName";
            public const string categoryId = "categoryId";
            public const string categoryName = "categoryName";
            public const string categoryNo = "categoryNo";
            public const string categoryPath = "categoryPath";
            public const string ChildProduct = "ChildProduct";
            public const string costPrice = "costPrice";
            public const string createDate = "createDate";
            public const string createUser = "createUser";
            public const string deleteFlag = "deleteFlag";
            public const string Expire = "Expire";
            public const string expireDays = "expireDays";
            public const string expiryDate = "expiryDate";
            public const string FinalVolatileMemberPrice = "FinalVolatileMemberPrice";
            public const string id = "id";
            public const string IsFromAiSearch = "IsFromAiSearch";
            public const string IsJinPrice = "IsJinPrice";
            public const string isSellOut = "isSellOut";
            public const string lyRate = "lyRate";
            public const string MallSalePrice = "MallSalePrice";
            public const string MallVipPrice = "MallVipPrice";
            public const string Managertype = "Managertype";
            public const string ManagerTypeEnum = "ManagerTypeEnum";
            public const string MasterId = "MasterId";
            public const string MasterInvQuantity = "MasterInvQuantity";
            public const string MasterOverSellFlag = "MasterOverSellFlag";
            public const string MasterPuName = "MasterPuName";
            public const string MasterSpecId = "MasterSpecId";
            public const string maxPrice = "maxPrice";
            public const string minPrice = "minPrice";
            public const string mnemonicCode = "mnemonicCode";
            public const string name = "name";
            public const string overSellFlag = "overSellFlag";
            public const string packageType = "packageType";
            public const string PinYinCode = "PinYinCode";
            public const string pointFlag = "pointFlag";
            public const string pointValue = "pointValue";
            public const string postPrice = "postPrice";
            public const string productArea = "productArea";
            public const string productData = "productData";
            /// <summary>
            /// Sent only from the ptype setter, since ProductTypeEnum is read-only and has no
            /// setter to raise it.
            /// </summary>
            public const string ProductTypeEnum = "ProductTypeEnum";
            public const string Pstatus = "Pstatus";
            public const string ptype = "ptype";
            public const string puName = "puName";
            public const string purchaseSpec = "purchaseSpec";
            public const string purPrice = "purPrice";
            public const string quickInventoryFlag = "quickInventoryFlag";
            public const string salePrice = "salePrice";
            public const string shortName = "shortName";
            public const string showName = "showName";
            public const string slaveProductType = "slaveProductType";
            public const string specId = "specId";
            public const string specName = "specName";
            public const string specType = "specType";
            public const string steelyardCode = "steelyardCode";
            public const string stockFlag = "stockFlag";
            public const string stockQuantity = "stockQuantity";
            public const string storageAddress = "storageAddress";
            public const string storePurPrice = "storePurPrice";
            public const string subNo = "subNo";
            public const string SupplierCode = "SupplierCode";
            public const string supplierId = "supplierId";
            public const string supplierName = "supplierName";
            public const string TimePriceFlag = "TimePriceFlag";
            /// <summary>
            /// UnitId and unitId are two distinct constants because C# identifiers and these
            /// strings are case-sensitive. Each is used by a different setter, so neither can stand
            /// in for the other.
            /// </summary>
            public const string UnitId = "UnitId";
            public const string unitId = "unitId";
            public const string unitNameOld = "unitNameOld";
            public const string vipPrice = "vipPrice";
            public const string vipPrice2 = "vipPrice2";
            public const string vipPrice3 = "vipPrice3";
            public const string vipPrice4 = "vipPrice4";
            public const string vipPrice5 = "vipPrice5";
            public const string VolatileMemberLevelId = "VolatileMemberLevelId";
            public const string weightWay = "weightWay";
            /// <summary>
            /// Raised only by the weightWay setter. ShopCardSaleNum has no entry here because it is
            /// a plain field and is never announced.
            /// </summary>
            public const string WeightWayEnum = "WeightWayEnum";
        }
    }
}
