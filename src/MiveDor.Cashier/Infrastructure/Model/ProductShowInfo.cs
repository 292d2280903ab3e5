/*
 * Bindable display settings for products and the deal-detail list. Every setter returns when the
 * new value equals the stored one; otherwise it stores the value and raises PropertyChanged
 * through Prism's OnPropertyChanged. Repeating a value therefore causes no refresh. lineCount is
 * the only setter that changes its input. The three nested model properties compare by reference,
 * since neither nested model type overrides Equals.
 */
using System;

namespace MiveDor.Cashier.Infrastructure.Model
{
    /// <summary>
    /// 商品展示信息
    /// </summary>
    public class ProductShowInfo : BaseModel
    {
        /// <summary>
        /// 仅称重商品展示
        /// </summary>
        private bool _onlyWeightProduct;

        /// <summary>
        /// 仅称重商品展示
        /// </summary>
        public bool onlyWeightProduct
        {
            get { return _onlyWeightProduct; }
            set
            {
                if (_onlyWeightProduct == value) return;
                _onlyWeightProduct = value;
                OnPropertyChanged(nameof(onlyWeightProduct));
            }
        }
        /// <summary>
        /// 成交明细栏目展示行数
        /// </summary>
        private int _lineCount = 4;

        /// <summary>
        /// 成交明细栏目展示行数
        /// </summary>
        public int lineCount
        {
            // Starts at 4, with an upper bound of 10 but no lower bound, so 0 or negative counts
            // are stored and announced unchanged.
            get { return _lineCount; }
            set
            {
                if (_lineCount == value) return;
                _lineCount = value;
                // The raw value is announced before the clamp, so a listener handling this first
                // event reads the unclamped number, e.g. 15.
                OnPropertyChanged(nameof(lineCount));
                if (_lineCount > 10)
                {
                    // The field is written directly, so the equality test and clamp do not rerun,
                    // and the second event publishes 10. Example: setting 15 stores 15 and
                    // notifies, then stores 10 and notifies again. Setting 15 again later repeats
                    // both events because 15 differs from the stored 10.
                    _lineCount = 10;
                    OnPropertyChanged(nameof(lineCount));
                }
            }
        }

        /// <summary>
        /// 显示盲品价格
        /// </summary>
        private bool _showPrice;

        /// <summary>
        /// 显示盲品价格
        /// </summary>
        public bool showPrice
        {
            get { return _showPrice; }
            set
            {
                if (_showPrice == value) return;
                _showPrice = value;
                OnPropertyChanged(nameof(showPrice));
            }
        }
        /// <summary>
        /// 显示盲品单位（计量单位）
        /// </summary>
        private bool _showUnit = true;

        /// <summary>
        /// 显示盲品单位（计量单位）
        /// </summary>
        public bool showUnit
        {
            // Starts true, unlike showPrice and onlyWeightProduct, so units show until cleared.
            get { return _showUnit; }
            set
            {
                if (_showUnit == value) return;
                _showUnit = value;
                OnPropertyChanged(nameof(showUnit));
            }
        }
        /// <summary>
        /// 显示成交明细条码
        /// </summary>
        private bool _showBarCode;

        /// <summary>
        /// 显示成交明细条码
        /// </summary>
        public bool showBarCode
        {
            get { return _showBarCode; }
            set
            {
                if (_showBarCode == value) return;
                _showBarCode = value;
                OnPropertyChanged(nameof(showBarCode));
            }
        }
        /// <summary>
        /// 售卖计价称重单行展字体大小
        /// </summary>
        private FontWeightModel _fontWeightMode;

        /// <summary>
        /// 售卖计价称重单行展字体大小
        /// </summary>
        public FontWeightModel fontWeightMode
        {
            // Starts null, unlike weightUnit and showWeightUnit, so bindings that reach into its
            // FontSize see nothing until a model is assigned.
            get { return _fontWeightMode; }
            set
            {
                // FontWeightModel has no Equals override, so a fresh instance with the same
                // FontSize and ShowName still counts as a change and notifies.
                if (Equals(_fontWeightMode, value)) return;
                _fontWeightMode = value;
                OnPropertyChanged(nameof(fontWeightMode));
            }
        }
        /// <summary>
        /// 转换为公斤计价
        /// </summary>
        private bool _kilogramConversion;

        /// <summary>
        /// 转换为公斤计价
        /// </summary>
        public bool kilogramConversion
        {
            get { return _kilogramConversion; }
            set
            {
                if (_kilogramConversion == value) return;
                _kilogramConversion = value;
                OnPropertyChanged(nameof(kilogramConversion));
            }
        }
        /// <summary>
        /// 称重单行展示单位
        /// </summary>
        private WeightUnitModel _weightUnit = new WeightUnitModel();

        /// <summary>
        /// 称重单行展示单位
        /// </summary>
        public WeightUnitModel weightUnit
        {
            // Starts as its own WeightUnitModel, so UniName already holds that model's default
            // unit name before any assignment.
            get { return _weightUnit; }
            set
            {
                // Editing UniName on the current instance raises PropertyChanged on that instance
                // only. This property notifies only when a different instance is assigned.
                if (Equals(_weightUnit, value)) return;
                _weightUnit = value;
                OnPropertyChanged(nameof(weightUnit));
            }
        }
        /// <summary>
        /// 自动模式中仅支持品单位（称重单行展示）
        /// </summary>
        private bool isCheckWeightUnit;

        /// <summary>
        /// 自动模式中仅支持品单位（称重单行展示）
        /// </summary>
        public bool IsCheckWeightUnit
        {
            // Starts false and is independent of weightUnit; setting it does not change the unit
            // model.
            get { return isCheckWeightUnit; }
            set
            {
                if (isCheckWeightUnit == value) return;
                isCheckWeightUnit = value;
                OnPropertyChanged(nameof(IsCheckWeightUnit));
            }
        }

        /// <summary>
        /// 是否显示商品规格
        /// </summary>
        private bool isShowProductSpec = true;

        /// <summary>
        /// 是否显示商品规格
        /// </summary>
        public bool IsShowProductSpec
        {
            // Also starts true, so specifications show until turned off.
            get { return isShowProductSpec; }
            set
            {
                if (isShowProductSpec == value) return;
                isShowProductSpec = value;
                OnPropertyChanged(nameof(IsShowProductSpec));
            }
        }
        /// <summary>
        /// 商品展示单位(计量单位)
        /// </summary>
        private WeightUnitModel _showWeightUnit = new WeightUnitModel();

        /// <summary>
        /// 商品展示单位(计量单位)
        /// </summary>
        public WeightUnitModel showWeightUnit
        {
            // A separate instance from weightUnit, so renaming one unit leaves the other untouched
            // unless both are set to the same object.
            get { return _showWeightUnit; }
            set
            {
                if (Equals(_showWeightUnit, value)) return;
                _showWeightUnit = value;
                OnPropertyChanged(nameof(showWeightUnit));
            }
        }
        /// <summary>
        /// 是否将略展示-商品展示-单位选中
        /// </summary>
        private bool _isCheckShowWeightUnit;

        /// <summary>
        /// 是否将略展示-商品展示-单位选中
        /// </summary>
        public bool IsCheckShowWeightUnit
        {
            get { return _isCheckShowWeightUnit; }
            set
            {
                if (_isCheckShowWeightUnit == value) return;
                _isCheckShowWeightUnit = value;
                OnPropertyChanged(nameof(IsCheckShowWeightUnit));
            }
        }

        /// <summary>
        /// 商品展示样式
        /// </summary>
        private string goodsShowType = "0";

        /// <summary>
        /// 商品展示样式
        /// </summary>
        public string GoodsShowType
        {
            get { return goodsShowType; }
            set
            {
                // Ordinal comparison means "0" and " 0" differ, so both writes store and notify;
                // no check restricts which codes are accepted.
                if (string.Equals(goodsShowType, value, StringComparison.Ordinal)) return;
                goodsShowType = value;
                OnPropertyChanged(nameof(GoodsShowType));
            }
        }

        /// <summary>
        /// 启动极速收银
        /// </summary>
        private bool _isFastRecord = true;

        /// <summary>
        /// 启动极速收银
        /// </summary>
        public bool IsFastRecord
        {
            // Starts true, so this mode is on for any new instance.
            get { return _isFastRecord; }
            set
            {
                if (_isFastRecord == value) return;
                _isFastRecord = value;
                OnPropertyChanged(nameof(IsFastRecord));
            }
        }

        /// <summary>
        /// 商品排序
        /// </summary>
        private int _productSettingSortType;

        /// <summary>
        /// 商品排序
        /// </summary>
        public int ProductSettingSortType
        {
            // Starts at 0; any int is stored, with no range check.
            get { return _productSettingSortType; }
            set
            {
                if (_productSettingSortType == value) return;
                _productSettingSortType = value;
                OnPropertyChanged(nameof(ProductSettingSortType));
            }
        }
    }
}
