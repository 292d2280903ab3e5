/*
 * Holds one product's display and editing state for a WPF view, raising change notices through
 * Prism's BindableBase so bindings refresh. Most setters return early on an equal value, then
 * store and notify, either via SetProperty or via OnPropertyChanged with a literal name. The
 * WeightWay, PType, TimePriceFlag and SlaveProductType setters append LabelInfo tags with ids 0 to
 * 3 to ShowWeightWay and switch IsShowWeightWayLabel on, and no setter here removes a tag. Weight
 * recomputes Amount from SalePrice, SlaveNumStr drives SlaveNum, and a Quantity change calls the
 * Action callback. LabelInfo and ProductLable are plain data holders.
 */
using Prism.Mvvm;
using Product.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace Product.Model
{
    /// <summary>
    /// 商品model
    /// </summary>
    public class ProductInfo : BindableBase
    {
        #region 批量上架商品是否选中
        /// <summary>
        /// Starts true, so every new ProductInfo counts as chosen for batch listing until a caller
        /// clears it.
        /// </summary>
        private bool isListingProducts = true;

        /// <summary>
        /// 批量上架商品是否选中
        /// </summary>
        public bool IsListingProducts
        {
            get
            {
                return isListingProducts;
            }

            set
            {
                // The early return skips equal values; SetProperty also skips them and, on a
                // change, raises PropertyChanged under the calling property's name.
                if (isListingProducts == value)
                {
                    return;
                }
                SetProperty(ref isListingProducts, value);
            }
        }
        #endregion

        #region 标签显示 --- 称重/计数/组合/时价
        /// <summary>
        /// 标签显示
        /// </summary>
        private List<LabelInfo> showWeightWay = new List<LabelInfo>();

        /// <summary>
        /// 标签显示
        /// </summary>
        public List<LabelInfo> ShowWeightWay
        {
            get
            {
                return showWeightWay;
            }
            set
            {
                // Compares list references, not contents, so reassigning the same instance raises
                // nothing; the Add calls in the setters below also change this list without
                // raising any ShowWeightWay notice.
                if (showWeightWay == value)
                {
                    return;
                }
                SetProperty(ref showWeightWay, value);
            }
        }
        #endregion

        #region 秤码
        /// <summary>
        /// 秤码
        /// </summary>
        private string steelyardCode;
        /// <summary>
        /// 秤码
        /// </summary>
        public string SteelyardCode
        {
            get
            {

                return steelyardCode;
            }
            set
            {
                // string.Equals is ordinal and case-sensitive, and two nulls count as equal, so
                // setting null over null does nothing.
                if (string.Equals(steelyardCode, value))
                {
                    return;
                }
                steelyardCode = value;
                // The name is passed as a literal, so renaming the property means updating this
                // string too, or bindings to SteelyardCode stop refreshing; the same holds for
                // every OnPropertyChanged call in this class.
                OnPropertyChanged("SteelyardCode");

            }
        }
        #endregion

        #region 复选框是否选中
        /// <summary>
        /// 复选框是否选中
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// 复选框是否选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected == value)
                {
                    return;
                }
                SetProperty(ref isSelected, value);

            }
        }
        #endregion

        #region 商品id
        /// <summary>
        /// 商品id
        /// </summary>
        private long id;

        /// <summary>
        /// 商品id
        /// </summary>
        public long Id
        {
            get
            {
                return id;
            }
            set
            {
                if (id == value)
                {
                    return;
                }
                id = value;
                OnPropertyChanged("Id");

            }
        }
        #endregion

        #region 商品名称
        private string name;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (string.Equals(name, value))
                {
                    return;
                }
                name = value;
                OnPropertyChanged("Name");
            }
        }
        #endregion

        #region 商品助记码
        private string mnemonicCode;
        /// <summary>
        /// 商品助记码
        /// </summary>
        public string MnemonicCode
        {
            get
            {
                return mnemonicCode;
            }
            set
            {
                if (string.Equals(mnemonicCode, value))
                {
                    return;
                }
                mnemonicCode = value;
                OnPropertyChanged("MnemonicCode");

            }
        }
        #endregion

        #region 商品条形码
        private string selectBarCode;
        /// <summary>
        /// 商品条形码
        /// </summary>
        public string SelectBarCode
        {
            get
            {
                return selectBarCode;
            }
            set
            {
                if (string.Equals(selectBarCode, value))
                {

                    return;
                }
                selectBarCode = value;
                OnPropertyChanged("SelectBarCode");

            }
        }
        #endregion

        #region 从规格数量
        private decimal _slaveNum;

        /// <summary>
        /// 从规格数量
        /// </summary>
        public decimal SlaveNum
        {
            get
            {
                return _slaveNum;
            }
            set
            {
                // decimal.Equals compares numeric value only, so 1.0 and 1.00 count as equal;
                // setting 1.00 after 1.0 returns here and the stored value keeps its old scale.
                if (decimal.Equals(_slaveNum, value))
                {
                    return;
                }
                SetProperty(ref _slaveNum, value);

            }
        }
        #endregion

        #region 从规格数量的字符串显示
        private string _slaveNumStr;
        /// <summary>
        /// 从规格数量的字符串显示
        /// </summary>
        public string SlaveNumStr
        {
            get { return _slaveNumStr; }
            set
            {
                if (string.Equals(_slaveNumStr, value))
                {
                    return;
                }
                SetProperty(ref _slaveNumStr, value);
                // SlaveNum is rebuilt from the text on each real change, after SlaveNumStr itself
                // has been stored and announced; the link runs one way only, so setting SlaveNum
                // directly leaves SlaveNumStr unchanged.
                SlaveNum = value.ToDecimal();
            }
        }
        #endregion

        #region 单位
        /// <summary>
        /// Unit and UnitName are stored independently; neither setter reads or updates the other.
        /// </summary>
        private string _unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                if (string.Equals(_unit, value))
                {
                    return;
                }
                _unit = value;
                OnPropertyChanged("Unit");

            }
        }
        #endregion

        #region 商品图片
        private string goodsBitmapImage;
        /// <summary>
        /// 商品图片
        /// </summary>
        public string GoodsBitmapImage
        {
            get
            {
                return goodsBitmapImage;
            }
            set
            {
                if (string.Equals(goodsBitmapImage, value))
                {
                    return;
                }
                SetProperty(ref goodsBitmapImage, value);
            }
        }
        #endregion

        #region 价格
        private decimal salePrice;
        /// <summary>
        /// 价格
        /// </summary>
        public decimal SalePrice
        {
            get
            {
                return salePrice;
            }
            set
            {
                if (decimal.Equals(salePrice, value))
                {
                    return;
                }
                SetProperty(ref salePrice, value);
            }
        }
        #endregion

        #region 会员价
        private decimal vipPrice;
        /// <summary>
        /// 会员价
        /// </summary>
        public decimal VipPrice
        {
            get
            {
                return vipPrice;
            }
            set
            {
                if (decimal.Equals(vipPrice, value))
                {
                    return;
                }
                SetProperty(ref vipPrice, value);
            }
        }
        #endregion

        #region 平均标准价格
        private decimal averagePurchasePrice;
        /// <summary>
        /// 平均标准价格
        /// </summary>
        public decimal AveragePurchasePrice
        {
            get
            {
                return averagePurchasePrice;
            }
            set
            {
                if (decimal.Equals(averagePurchasePrice, value))
                {
                    return;
                }
                SetProperty(ref averagePurchasePrice, value);
            }
        }
        #endregion

        #region 毛利率
        /// <summary>
        /// Stored as given; nothing in this class derives it from SalePrice or
        /// AveragePurchasePrice.
        /// </summary>
        private decimal grossProfitRate;
        /// <summary>
        /// 毛利率
        /// </summary>
        public decimal GrossProfitRate
        {
            get
            {
                return grossProfitRate;
            }
            set
            {
                if (decimal.Equals(grossProfitRate, value))
                {
                    return;
                }
                SetProperty(ref grossProfitRate, value);
            }
        }
        #endregion

        #region 商品一级分类
        private string firstType;
        /// <summary>
        /// 商品一级分类
        /// </summary>
        public string FirstType
        {
            get
            {
                return firstType;
            }
            set
            {
                if (string.Equals(firstType, value))
                {
                    return;
                }
                firstType = value;
                OnPropertyChanged("FirstType");

            }
        }
        #endregion

        #region 商品二级分类
        private string secondType;
        /// <summary>
        /// 商品二级分类
        /// </summary>
        public string SecondType
        {
            get
            {
                return secondType;
            }
            set
            {
                if (string.Equals(secondType, value))
                {
                    return;
                }
                secondType = value;
                OnPropertyChanged("SecondType");

            }
        }
        #endregion

        #region 秤码list
        private List<string> codeString;
        /// <summary>
        /// 秤码list
        /// </summary>
        public List<string> CodeString
        {
            get
            {
                return codeString;
            }
            set
            {
                // object.Equals on two lists compares references, so a new list holding the same
                // codes still notifies, while editing the held list in place raises no notice.
                if (object.Equals(codeString, value))
                {
                    return;
                }
                codeString = value;
                OnPropertyChanged("CodeString");
            }
        }
        #endregion

        #region 重量称重方式
        /// <summary>
        /// Defaults to 0, so assigning 0 to a fresh object hits the early return and adds no
        /// counting tag; only a real change of value runs the tag logic below.
        /// </summary>
        private int weightWay;

        /// <summary>
        /// 称重方式
        /// </summary>
        public int WeightWay
        {
            get
            {
                return weightWay;
            }
            set
            {
                if (weightWay == value)
                {
                    return;
                }
                weightWay = value;
                OnPropertyChanged("WeightWay");
                // Value 1 adds the weighing tag (id 0); any other value adds the counting tag (id
                // 1). Tags accumulate: setting 1 and then 2 leaves both id 0 and id 1 in
                // ShowWeightWay, because neither branch removes the other tag.
                if (value == 1)
                {
                    // The Find check keeps one tag per id. ShowWeightWay must be non-null here,
                    // because for a null list the null-conditional Find yields null and execution
                    // goes on to Add.
                    if (ShowWeightWay?.Find(f => f.Id == 0) == null)
                    {
                        ShowWeightWay.Add(new LabelInfo
                        {
                            Id = 0,
                            Name = "称重",
                            IsShow = true
                        });
                        // Every tag-adding branch sets this to true and no code in this class sets
                        // it back to false, so it stays on once any tag has been added.
                        IsShowWeightWayLabel = true;

                    }
                }
                else
                {
                    if (ShowWeightWay?.Find(f => f.Id == 1) == null)
                    {
                        ShowWeightWay.Add(new LabelInfo
                        {
                            Id = 1,
                            Name = "计数",
                            IsShow = true
                        });
                        IsShowWeightWayLabel = true;
                    }
                }
            }
        }

        #endregion

        #region 是否可称重
        /// <summary>
        /// Starts false and becomes true only through a tag-adding branch or a caller setting it.
        /// </summary>
        private bool isShowWeightWayLabel = false;

        /// <summary>
        /// 是否可称重
        /// </summary>
        public bool IsShowWeightWayLabel
        {
            get
            {
                return isShowWeightWayLabel;
            }
            set
            {
                if (isShowWeightWayLabel == value)
                {
                    return;
                }
                SetProperty(ref isShowWeightWayLabel, value);
            }
        }

        #endregion

        #region 商品类型
        /// <summary>
        /// Defaults to 0, so only an actual change to 2 reaches the combination-tag branch.
        /// </summary>
        private int pType;
        /// <summary>
        /// 商品类型
        /// </summary>
        public int PType
        {
            get
            {
                return pType;
            }
            set
            {
                if (pType == value)
                {
                    return;
                }
                pType = value;
                OnPropertyChanged("PType");
                // Only value 2 adds the combination tag (id 2); other values add nothing and leave
                // tags added earlier, including id 2, in place.
                if (value == 2)
                {
                    if (ShowWeightWay?.Find(f => f.Id == 2) == null)
                    {
                        ShowWeightWay.Add(new LabelInfo
                        {
                            Id = 2,
                            Name = "组合",
                            IsShow = true
                        });
                        IsShowWeightWayLabel = true;

                    }

                }
            }
        }
        #endregion

        #region 计量单位名称

        /// <summary>
        /// Kept apart from Unit; assigning one does not touch the other.
        /// </summary>
        private string unitName;

        /// <summary>
        /// 计量单位名称
        /// </summary>
        public string UnitName
        {
            get
            {
                return unitName;
            }
            set
            {
                if (string.Equals(unitName, value))
                {
                    return;
                }
                unitName = value;
                OnPropertyChanged("UnitName");

            }
        }

        #endregion

        #region 计量单位名称动态支持大单位
        private bool isShowLabelTypeName;
        /// <summary>
        /// 计量单位名称动态支持大单位
        /// </summary>
        public bool IsShowLabelTypeName
        {
            get
            {
                return isShowLabelTypeName;
            }

            set
            {
                if (isShowLabelTypeName == value)
                {
                    return;
                }
                isShowLabelTypeName = value;
                OnPropertyChanged("IsShowLabelTypeName");

            }
        }
        #endregion

        #region 权重计数改动事件
        private Action action;

        /// <summary>
        /// 权重计数改动事件
        /// </summary>
        public Action Action
        {
            get
            {
                return action;

            }
            set
            {
                // Delegate equality compares the target and method list, so assigning an equal
                // delegate is ignored; the callback is run by the Quantity setter, not by this
                // property.
                if (object.Equals(action, value))
                {
                    return;
                }
                action = value;
                OnPropertyChanged("Action");
            }
        }
        #endregion

        #region 数量

        /// <summary>
        /// Nullable and starting at 1; null is a legal value and counts as a change from 1.
        /// </summary>
        private int? quantity = 1;

        /// <summary>
        /// 数量
        /// </summary>

        public int? Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                // The static object.Equals compares the boxed nullable values, so 2 to 2 or null
                // to null returns early and skips the callback.
                if (Equals(quantity, value))
                {
                    return;
                }
                SetProperty(ref quantity, value);
                // The callback runs only after a real change, once the new quantity is stored and
                // PropertyChanged has fired, so it reads the new Quantity; a null Action is
                // skipped.
                Action?.Invoke();
            }
        }
        #endregion

        #region 重量
        /// <summary>
        /// Starts as an empty string, which matches the reset branch below: a new product has no
        /// weight and an Amount of zero.
        /// </summary>
        private string weight = "";

        /// <summary>
        /// 重量
        /// </summary>
        public string Weight
        {
            get
            {
                return weight;
            }
            set
            {
                if (weight == value)
                {
                    return;
                }
                // Amount is recomputed only after this store and notice, so listeners see Weight
                // change before Amount does.
                SetProperty(ref weight, value);

                decimal parsedWeight;
                if (!String.IsNullOrEmpty(weight) && Decimal.TryParse(weight, out parsedWeight))
                {
                    // Amount is weight times the current SalePrice, for example "1.5" at 12.00
                    // gives 18.00. Decimal.TryParse uses the current culture. A later SalePrice
                    // change does not update Amount; only a new Weight
                    // does.
                    Amount = parsedWeight * SalePrice;
                }
                else
                {
                    // Null, empty and non-numeric weight reset the amount to zero.
                    Amount = Decimal.Zero;
                }
            }
        }
        #endregion

        #region 金额
        /// <summary>
        /// Amount can also be set directly; the next Weight change overwrites that value with the
        /// computed amount or zero.
        /// </summary>
        private decimal amount;

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount
        {
            get
            {
                return amount;
            }
            set
            {
                if (decimal.Equals(amount, value))
                {
                    return;
                }
                SetProperty(ref amount, value);
            }
        }
        #endregion

        #region 商品名称 name+'/'+ spec
        /// <summary>
        /// Starts with a fixed literal and is not built from Name; nothing here joins name and
        /// spec, so callers must assign ShowName themselves.
        /// </summary>
        private string showName = "苹果";

        /// <summary>
        /// 商品名称 name+'/'+ spec
        /// </summary>
        public string ShowName
        {
            get
            {
                return showName;
            }
            set
            {
                if (string.Equals(showName, value))
                {
                    return;
                }
                showName = value;
                OnPropertyChanged("ShowName");
            }
        }
        #endregion

        #region 规格列表ID
        /// <summary>
        /// 规格列表ID
        /// </summary>
        private long specId;

        /// <summary>
        /// 规格列表ID
        /// </summary>
        public long SpecId
        {
            get
            {
                return specId;
            }
            set
            {
                if (specId == value)
                {
                    return;
                }
                specId = value;
                OnPropertyChanged("SpecId");

            }
        }
        #endregion

        #region 语音提示信息
        /// <summary>
        /// Starts Collapsed, so the tip stays hidden until a caller sets it to Visible; it is a WPF
        /// Visibility value, ready to bind to an element's Visibility.
        /// </summary>
        private Visibility showWeightTip = Visibility.Collapsed;
        /// <summary>
        /// 语音提示信息显示
        /// </summary>
        public Visibility ShowWeightTip
        {
            get
            {
                return showWeightTip;
            }
            set
            {
                if (showWeightTip == value)
                {
                    return;
                }
                showWeightTip = value;
                OnPropertyChanged("ShowWeightTip");
            }
        }
        #endregion

        #region 是否显示组合商品

        private bool isShowSelectComboBox;
        /// <summary>
        /// 是否显示选择组合商品
        /// </summary>
        public bool IsShowSelectComboBox
        {
            get
            {
                return isShowSelectComboBox;
            }
            set
            {
                if (isShowSelectComboBox == value)
                {
                    return;
                }
                SetProperty(ref isShowSelectComboBox, value);
            }
        }

        #endregion

        #region 是否显示组合商品错误提示

        private bool isShowErrorMsg;

        /// <summary>
        /// 是否显示组合商品错误提示
        /// </summary>
        public bool IsShowErrorMsg
        {
            get
            {
                return isShowErrorMsg;
            }
            set
            {
                if (isShowErrorMsg == value)
                {
                    return;
                }
                SetProperty(ref isShowErrorMsg, value);
            }
        }

        #endregion

        #region 时价
        private int timePriceFlag;

        /// <summary>
        /// 时价
        /// </summary>
        public int TimePriceFlag
        {
            get
            {
                return timePriceFlag;
            }
            set
            {
                if (timePriceFlag == value)
                {
                    return;
                }
                // Unlike the other tag setters, the tag is added before the field is stored and
                // announced, so the IsShowWeightWayLabel notice fires before the TimePriceFlag
                // notice. Value 1 adds the time-price tag (id 3); any other value adds nothing and
                // leaves an existing id 3 tag in place.
                if (value == 1)
                {
                    if (ShowWeightWay?.Find(f => f.Id == 3) == null)
                    {
                        ShowWeightWay.Add(new LabelInfo
                        {
                            Id = 3,
                            Name = "时价",
                            IsShow = true
                        });
                        IsShowWeightWayLabel = true;

                    }

                }

                timePriceFlag = value;
                OnPropertyChanged("TimePriceFlag");


            }
        }

        #endregion

        #region 从规格类型
        private int slaveProductType;

        /// <summary>
        /// 从规格类型
        /// </summary>
        public int SlaveProductType
        {
            get
            {
                return slaveProductType;

            }
            set
            {
                if (slaveProductType == value)
                {
                    return;

                }
                slaveProductType = value;
                OnPropertyChanged("SlaveProductType");
                // The weighing tag is added here only when it is missing, the combination tag id 2
                // is already present, and the new value is 11. Order matters: PType = 2 then
                // SlaveProductType = 11 yields tags 2 and 0, while setting SlaveProductType = 11
                // first adds nothing and a later PType = 2 adds only tag 2.
                if (ShowWeightWay?.Find(f => f.Id == 0) == null)
                {
                    if (ShowWeightWay?.Find(f => f.Id == 2) != null &&
                        value == 11)
                    {
                        ShowWeightWay.Add(new LabelInfo
                        {
                            Id = 0,
                            Name = "称重",
                            IsShow = true
                        });
                        IsShowWeightWayLabel = true;
                    }
                }
            }
        }
        #endregion

        #region 从商品ID
        private long slaveId;

        /// <summary>
        /// 从商品ID
        /// </summary>
        public long SlaveId
        {
            get
            {
                return slaveId;

            }
            set
            {
                if (slaveId == value)
                {
                    return;


                }
                slaveId = value;
                OnPropertyChanged("SlaveId");
            }
        }
        #endregion

        #region 每份从商品数量
        private string invQuantity;

        /// <summary>
        /// 每份从商品数量
        /// </summary>
        public string InvQuantity
        {
            get
            {
                return invQuantity;

            }
            set
            {
                // String == compares contents. The count is kept as text, and nothing in this
                // class parses it or checks it against QuantityMax or CanDecimal.
                if (invQuantity == value)
                {
                    return;


                }
                invQuantity = value;
                OnPropertyChanged("InvQuantity");
            }
        }
        #endregion

        #region 每份从商品数量上限
        private decimal quantityMax;

        /// <summary>
        /// 每份从商品数量上限
        /// </summary>
        public decimal QuantityMax
        {
            get
            {
                return quantityMax;

            }
            set
            {
                if (quantityMax == value)
                {
                    return;


                }
                // Stored and announced only; no setter in this class limits InvQuantity by this
                // value.
                quantityMax = value;
                OnPropertyChanged("QuantityMax");
            }
        }
        #endregion

        #region 是否可小数
        /// <summary>
        /// Defaults to true, so decimal quantities count as allowed until a caller turns this off.
        /// </summary>
        private bool canDecimal = true;

        /// <summary>
        /// 是否可小数
        /// </summary>
        public bool CanDecimal
        {
            get
            {
                return canDecimal;

            }
            set
            {
                if (canDecimal == value)
                {
                    return;


                }
                canDecimal = value;
                OnPropertyChanged("CanDecimal");
            }
        }
        #endregion

        #region 商品包装类型
        /// <summary>
        /// PackageType and SpecType are separate fields; neither setter reads or updates the other.
        /// </summary>
        private int packageType;

        /// <summary>
        /// 商品包装类型
        /// </summary>
        public int PackageType
        {
            get
            {
                return packageType;

            }
            set
            {
                if (packageType == value)
                {
                    return;


                }
                packageType = value;
                OnPropertyChanged("PackageType");
            }
        }
        #endregion

        #region 包装类型(0有包装/1无包装)
        /// <summary>
        /// Defaults to 0, which the summary reads as packaged.
        /// </summary>
        private int specType;

        /// <summary>
        /// 包装类型(0有包装/1无包装)
        /// </summary>
        public int SpecType
        {
            get
            {
                return specType;

            }
            set
            {
                if (specType == value)
                {
                    return;


                }
                specType = value;
                OnPropertyChanged("SpecType");
            }
        }
        #endregion

        #region 类型
        private int type;

        /// <summary>
        /// 类型
        /// </summary>
        public int Type
        {
            get
            {
                return type;

            }
            set
            {
                if (type == value)
                {
                    return;


                }
                type = value;
                OnPropertyChanged("Type");
            }
        }
        #endregion
    }
    /// <summary>
    /// Id is the tag kind used by ProductInfo's setters: 0 weighing, 1 counting, 2 combination, 3
    /// time price. Those setters look up an id with Find and skip adding it when it is already
    /// present.
    /// </summary>
    public class LabelInfo
    {
        /// <summary>
        /// 称重方式
        /// </summary>
        public int Id { get; set; }


        /// <summary>
        /// 标签名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsShow { get; set; }
    }
    /// <summary>
    /// 商品标识
    /// </summary>
    public class ProductLable
    {
        /// <summary>
        /// 标识名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 标识Id
        /// </summary>
        public string Id { get; set; }
    }
}
