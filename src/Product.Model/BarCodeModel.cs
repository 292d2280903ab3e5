/*
 * Holds the bindable state of one cell in a barcode picker, plus a small request type. Each setter
 * returns early on an unchanged value, then stores it and raises a change notice. Most do this
 * through SetProperty; the delegate and command members call OnPropertyChanged by hand. The owning
 * page supplies BarCodeChange and the three commands, and the cell only executes one thing itself:
 * it calls BarCodeChange with its own Id when BarCode changes to a text exactly 13 characters
 * long.
 */
using Prism.Mvvm;
using System;
using System.Windows.Input;

namespace Product.Model
{
    //用于条码选择器的格子
    public class BarCodeModel : BindableBase
    {

        /// <summary>
        /// Callback supplied by the owning page; the cell never assigns it, it only invokes it from
        /// the BarCode setter.
        /// </summary>
        private Action<string> barCodeChange;
        /// <summary>
        /// 主页面的顺序加减条码
        /// </summary>
        public Action<string> BarCodeChange
        {
            get { return barCodeChange; }
            set
            {
                // Reference equality on the delegate, so assigning the same instance again raises
                // no notice.
                if (Equals(barCodeChange, value))
                {
                    return;
                }
                barCodeChange = value;
                OnPropertyChanged(nameof(BarCodeChange));
            }
        }
        private string _id;
        public string Id
        {
            get { return _id; }
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _id, value);
            }
        }
        public string _barcode;
        public string BarCode
        {
            get { return _barcode; }
            set
            {
                if (string.Equals(_barcode, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _barcode, value);
                // Only a length of exactly 13 fires the callback. Typing 12 digits and then a 13th
                // invokes it once, a length of 7 or 14 does not, and re-assigning the same 13
                // characters stops at the early return above.
                if (_barcode.Length == 13)
                {
                    // The callback gets the cell's Id, not the barcode, so the owner must find the
                    // cell by Id to read BarCode; with no callback set, nothing happens.
                    BarCodeChange?.Invoke(_id);
                }
            }
        }

        /// <summary>
        /// 是否为第一个
        /// </summary>
        public bool _first;
        /// <summary>
        /// Bindable flag for the first cell; the cell itself does not read it.
        /// </summary>
        public bool First
        {
            get { return _first; }
            set
            {
                if (_first == value)
                {
                    return;
                }
                SetProperty(ref _first, value);
            }
        }
        public bool _isEdit;
        public bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                if (_isEdit == value)
                {
                    return;
                }
                SetProperty(ref _isEdit, value);
            }
        }

        public bool _isFocus;
        public bool IsFocus
        {
            get { return _isFocus; }
            set
            {
                if (_isFocus == value)
                {
                    return;
                }
                SetProperty(ref _isFocus, value);
            }
        }
        /// <summary>
        /// Default limit of 15 characters, the same upper bound as the default placeholder text.
        /// </summary>
        private int _textMaxLength = 15;
        public int TextMaxLength
        {
            get { return _textMaxLength; }
            set
            {
                if (_textMaxLength == value)
                {
                    return;
                }
                SetProperty(ref _textMaxLength, value);
            }
        }
        public string _tipInfo;
        public string TipInfo
        {
            get { return _tipInfo; }
            set
            {
                if (string.Equals(_tipInfo, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _tipInfo, value);
            }
        }
        /// <summary>
        /// Default hint text shown in an empty cell; the owner may replace it per cell.
        /// </summary>
        private string _textPlaceholder = "添加7-15位数字";
        public string TextPlaceholder
        {
            get { return _textPlaceholder; }
            set
            {
                if (string.Equals(_textPlaceholder, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _textPlaceholder, value);
            }
        }
        /// <summary>
        /// AddCommand, CreatBarcodeCommand and EnterClickCommand are only stored and announced
        /// here; the cell never executes them.
        /// </summary>
        private ICommand addCommand;
        public ICommand AddCommand
        {
            get { return addCommand; }
            set
            {
                if (Equals(addCommand, value))
                {
                    return;
                }
                addCommand = value;
                OnPropertyChanged(nameof(AddCommand));
            }
        }

        private ICommand creatBarcodeCommand;
        /// <summary>
        /// 自动生成套码
        /// </summary>
        public ICommand CreatBarcodeCommand
        {
            get { return creatBarcodeCommand; }
            set
            {
                if (Equals(creatBarcodeCommand, value))
                {
                    return;
                }
                creatBarcodeCommand = value;
                OnPropertyChanged(nameof(CreatBarcodeCommand));
            }
        }

        private ICommand enterClickCommand;
        /// <summary>
        /// 点击空格内部，用于在该空格框后插入一个新的空格
        /// </summary>
        public ICommand EnterClickCommand
        {
            get { return enterClickCommand; }
            set
            {
                if (Equals(enterClickCommand, value))
                {
                    return;
                }
                enterClickCommand = value;
                OnPropertyChanged(nameof(EnterClickCommand));
            }
        }


    }

    /// <summary>
    /// Carries two type strings, with the member names in lowercase as written.
    /// </summary>
    public class ProductBarCodeRequest
    {
        public string productTypeEnum { get; set; }
        public string slaveProductTypeEnum { get; set; }
    }
}
