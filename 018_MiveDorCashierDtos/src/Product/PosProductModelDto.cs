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
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChagned(Keys.id);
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
                OnPropertyChagned(Keys.ProductTypeEnum);
                OnPropertyChagned(Keys.ptype);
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
                if (string.Equals(_slaveProductType, value, StringComparison.Ordinal)) return;
                _slaveProductType = value;
                OnPropertyChagned(Keys.slaveProductType);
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
                if (string.Equals(_barCode, value, StringComparison.Ordinal)) return;
                _barCode = value;
                OnPropertyChagned(Keys.barCode);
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
                OnPropertyChagned(Keys.subNo);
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
                OnPropertyChagned(Keys.name);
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
                if (string.Equals(_showName, value, StringComparison.Ordinal)) return;
                _showName = value;
                OnPropertyChagned(Keys.showName);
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
                if (_unitId == value) return;
                _unitId = value;
                OnPropertyChagned(Keys.unitId);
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
                OnPropertyChagned(Keys.brandId);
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
                OnPropertyChagned(Keys.shortName);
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
                OnPropertyChagned(Keys.mnemonicCode);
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
                if (_categoryId == value) return;
                _categoryId = value;
                OnPropertyChagned(Keys.categoryId);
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
                OnPropertyChagned(Keys.categoryPath);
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
                OnPropertyChagned(Keys.categoryName);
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
                OnPropertyChagned(Keys.categoryNo);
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
                OnPropertyChagned(Keys.storageAddress);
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
                OnPropertyChagned(Keys.supplierId);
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
                if (string.Equals(_supplierCode, value, StringComparison.Ordinal)) return;
                _supplierCode = value;
                OnPropertyChagned(Keys.SupplierCode);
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
                OnPropertyChagned(Keys.supplierName);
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
                OnPropertyChagned(Keys.productArea);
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
                OnPropertyChagned(Keys.productData);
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
                if (_stockFlag == value) return;
                _stockFlag = value;
                OnPropertyChagned(Keys.stockFlag);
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
                if (string.Equals(_overSellFlag, value, StringComparison.Ordinal)) return;
                _overSellFlag = value;
                OnPropertyChagned(Keys.overSellFlag);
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
                if (_isSellOut == value) return;
                _isSellOut = value;
                OnPropertyChagned(Keys.isSellOut);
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
                if (decimal.Equals(_stockQuantity, value)) return;
                _stockQuantity = value;
                OnPropertyChagned(Keys.stockQuantity);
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
                OnPropertyChagned(Keys.quickInventoryFlag);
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
                OnPropertyChagned(Keys.WeightWayEnum);
                OnPropertyChagned(Keys.weightWay);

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
                OnPropertyChagned(Keys.steelyardCode);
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
                OnPropertyChagned(Keys.pointFlag);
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
                if (decimal.Equals(_pointValue, value)) return;
                _pointValue = value;
                OnPropertyChagned(Keys.pointValue);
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
                OnPropertyChagned(Keys.lyRate);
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
                if (_deleteFlag == value) return;
                _deleteFlag = value;
                OnPropertyChagned(Keys.deleteFlag);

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
                OnPropertyChagned(Keys.createUser);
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
                if (string.Equals(_createDate, value, StringComparison.Ordinal)) return;
                _createDate = value;
                OnPropertyChagned(Keys.createDate);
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
                OnPropertyChagned(Keys.specName);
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
                OnPropertyChagned(Keys.specId);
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
                OnPropertyChagned(Keys.puName);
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
                OnPropertyChagned(Keys.brandName);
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
                if (decimal.Equals(_minPrice, value)) return;
                _minPrice = value;
                OnPropertyChagned(Keys.minPrice);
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
                OnPropertyChagned(Keys.maxPrice);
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
                OnPropertyChagned(Keys.postPrice);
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
                OnPropertyChagned(Keys.costPrice);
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
                OnPropertyChagned(Keys.purPrice);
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
                if (decimal.Equals(_salePrice, value)) return;
                _salePrice = value;
                OnPropertyChagned(Keys.salePrice);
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
                OnPropertyChagned(Keys.storePurPrice);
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
                if (decimal.Equals(_vipPrice, value)) return;
                _vipPrice = value;
                OnPropertyChagned(Keys.vipPrice);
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
                if (decimal.Equals(_purchaseSpec, value)) return;
                _purchaseSpec = value;
                OnPropertyChagned(Keys.purchaseSpec);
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
                OnPropertyChagned(Keys.ManagerTypeEnum);
                OnPropertyChagned(Keys.Managertype);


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
                if (_Expire == value) return;
                _Expire = value;
                OnPropertyChagned(Keys.Expire);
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
                OnPropertyChagned(Keys.expireDays);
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
                if (string.Equals(_expiryDate, value, StringComparison.Ordinal)) return;
                _expiryDate = value;
                OnPropertyChagned(Keys.expiryDate);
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
                OnPropertyChagned(Keys.TimePriceFlag);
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
                if (string.Equals(_Pstatus, value, StringComparison.Ordinal)) return;
                _Pstatus = value;
                OnPropertyChagned(Keys.Pstatus);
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
                OnPropertyChagned(Keys.vipPrice2);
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
                OnPropertyChagned(Keys.vipPrice3);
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
                OnPropertyChagned(Keys.vipPrice4);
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
                OnPropertyChagned(Keys.vipPrice5);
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
                if (_IsFromAiSearch == value) return;
                _IsFromAiSearch = value;
                OnPropertyChagned(Keys.IsFromAiSearch);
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
                OnPropertyChagned(Keys.AiMatchId);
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
                if (_AddSource == value) return;
                _AddSource = value;
                OnPropertyChagned(Keys.AddSource);
            }
        }

        /// <summary>
        /// 本次交易实际使用的会员价
        /// </summary>
        public decimal FinalVolatileMemberPrice
        {
            get => _finalVolatileMemberPrice;
            set
            {
                if (decimal.Equals(_finalVolatileMemberPrice, value)) return;
                _finalVolatileMemberPrice = value;
                OnPropertyChagned(Keys.FinalVolatileMemberPrice);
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
                if (_volatileMemberLevelId == value) return;
                _volatileMemberLevelId = value;
                OnPropertyChagned(Keys.VolatileMemberLevelId);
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
                if (_allowDecimal == value) return;
                _allowDecimal = value;
                OnPropertyChagned(Keys.allowDecimal);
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
                if (string.Equals(_unitNameOld, value, StringComparison.Ordinal)) return;
                _unitNameOld = value;
                OnPropertyChagned(Keys.unitNameOld);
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
                OnPropertyChagned(Keys.IsJinPrice);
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
                if (decimal.Equals(_MallSalePrice, value)) return;
                _MallSalePrice = value;
                OnPropertyChagned(Keys.MallSalePrice);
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
                OnPropertyChagned(Keys.MallVipPrice);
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
                if (string.Equals(_UnitId, value, StringComparison.Ordinal)) return;
                _UnitId = value;
                OnPropertyChagned(Keys.UnitId);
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
                OnPropertyChagned(Keys.PinYinCode);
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
                if (object.Equals(_ChildProduct, value)) return;
                _ChildProduct = value;
                OnPropertyChagned(Keys.ChildProduct);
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
                OnPropertyChagned(Keys.packageType);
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
                OnPropertyChagned(Keys.specType);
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
                if (decimal.Equals(_MasterInvQuantity, value)) return;
                _MasterInvQuantity = value;
                OnPropertyChagned(Keys.MasterInvQuantity);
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
                if (_MasterId == value) return;
                _MasterId = value;
                OnPropertyChagned(Keys.MasterId);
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
                OnPropertyChagned(Keys.MasterSpecId);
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
                if (string.Equals(_MasterOverSellFlag, value, StringComparison.Ordinal)) return;
                _MasterOverSellFlag = value;
                OnPropertyChagned(Keys.MasterOverSellFlag);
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
                OnPropertyChagned(Keys.MasterPuName);
            }
        }
    }
}
