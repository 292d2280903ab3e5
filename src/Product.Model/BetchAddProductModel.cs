/*
 * Bindable row for entering one product in a batch: name, barcode, unit, type, category, price and
 * image. Name has extra logic. Its setter weighs the text with ValidationNameCount, which counts
 * each character in U+4E00–U+9FA5 as two and every other character as one; that call also updates
 * the NameLenght counter, and only text weighing up to 60 is accepted. After any name assignment,
 * PyCode is recomputed from the stored name via CoverterPinyin. The name, barcode and price
 * setters all hide the error marker by setting IsError to Collapsed.
 */
using Product.Infrastructure;
using Prism.Mvvm;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using Pinyin4net;
using System.Linq;

namespace Product.Model
{
    public class BetchAddProductModel : BindableBase
    {
        private Guid _id;
        public Guid Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        /// <summary>
        /// Display counter in the form count/60; the start value 0/60 matches an empty name.
        /// </summary>
        private string nameLenght = "0/60";
        public string NameLenght
        {
            get { return nameLenght; }
            set
            {
                if (string.Equals(nameLenght, value, StringComparison.Ordinal))
                {
                    return;
                }

                nameLenght = value;
                OnPropertyChanged(nameof(NameLenght));
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value)
                {
                    return;
                }

                SetProperty(ref isSelected, value);
            }
        }


        private string name;
        public string Name
        {
            get => name;
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }
                // ValidationNameCount refreshes NameLenght itself when the weight is within 60, so
                // the counter and the stored name stay in step.
                if (ValidationNameCount(value) <= 60)
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                } else
                {
                    // When the new text weighs more than 60, the old name is kept and the counter
                    // is pinned at 60/60.
                    NameLenght = "60/60";
                }
                // Reached whether or not the text was accepted, so the marker clears and PyCode is
                // recomputed from the name actually stored.
                IsError = Visibility.Collapsed;
                //根据名称自动获取拼音首字母
                PyCode = CoverterPinyin(name);
            }
        }

        /// <summary>
        /// 拼音码
        /// </summary>
        private string _pyCode;
        public string PyCode
        {
            get { return _pyCode; }
            set
            {
                if (string.Equals(_pyCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pyCode = value;
                OnPropertyChanged(nameof(PyCode));
            }
        }

        private string barCode;
        public string BarCode
        {
            get { return barCode; }
            set
            {
                if (string.Equals(barCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref barCode, value);
                // Editing the barcode hides the row's error marker, as Name and Price do.
                IsError = Visibility.Collapsed;
            }
        }

        private string unit;
        public string Unit
        {
            get { return unit; }
            set
            {
                if (string.Equals(unit, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref unit, value);
            }
        }

        private string type;
        public string Type
        {
            get { return type; }
            set
            {
                if (string.Equals(type, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref type, value);
            }
        }

        private string price;
        public string Price
        {
            get { return price; }
            set
            {
                if (string.Equals(price, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref price, value);
                IsError = Visibility.Collapsed;
            }
        }
        private string goodsBitmapImage;
        public string GoodsBitmapImage
        {
            get { return goodsBitmapImage; }
            set
            {
                if (string.Equals(goodsBitmapImage, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref goodsBitmapImage, value);
            }
        }

        private long _categroyId;
        public long CategoryId
        {
            get { return _categroyId; }
            set
            {
                if (_categroyId == value)
                {
                    return;
                }
                _categroyId = value;
                OnPropertyChanged(nameof(CategoryId));
            }
        }

        private long _unitId;
        public long UnitId
        {
            get { return _unitId; }
            set
            {
                if (_unitId == value)
                {
                    return;
                }
                _unitId = value;
                OnPropertyChanged(nameof(UnitId));
            }
        }

        /// <summary>
        /// Visibility value bound directly by the view; it starts Collapsed so a new row shows no
        /// error.
        /// </summary>
        private System.Windows.Visibility isError = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility IsError
        {
            get { return isError; }
            set
            {
                if (isError == value)
                {
                    return;
                }
                isError = value;
                OnPropertyChanged(nameof(IsError));
            }
        }

        private bool isShowNullString;
        public bool IsShowNullString
        {
            get { return isShowNullString; }
            set
            {
                if (isShowNullString == value)
                {
                    return;
                }
                isShowNullString = value;
                OnPropertyChanged(nameof(IsShowNullString));
            }
        }

        private bool _HideBorder;
        public bool HideBorder
        {
            get { return _HideBorder; }
            set
            {
                if (_HideBorder == value)
                {
                    return;
                }
                _HideBorder = value;
                OnPropertyChanged(nameof(HideBorder));
            }
        }

        private int ValidationNameCount(string text)
        {
            // Counts characters in the CJK range U+4E00–U+9FA5.
            var match = Regex.Matches(text, "[\u4e00-\u9fa5]");
            // Each match counts twice. For a six-character text with two such characters, 6 - 2 +
            // 2*2 = 8, shown as 8/60.
            var count = text.Length - match.Count + match.Count * 2;
            // Above 60 the counter is left unchanged here; the Name setter then sets 60/60.
            if (count <= 60)
            {
                NameLenght = count + "/60";
            }

            return count;
        }

        /// <summary>
        /// 根据名称自动获取拼音首字母
        /// </summary>
        /// <param name="name">名称</param>
        private string CoverterPinyin(string name)
        {
            // Null or empty names give a null code.
            if (string.IsNullOrEmpty(name)) return null;
            string pyCode = null;
            foreach (char c in name)
            {
                // Characters with no pinyin reading give null and are skipped, so Latin letters
                // and digits add nothing to the code.
                string[] arr = PinyinHelper.ToHanyuPinyinStringArray(c);
                if (arr != null)
                {
                    // Only the first reading of a character is used, upper-cased and cut to its
                    // first letter; two characters with readings build a two-letter code.
                    var name1 = arr.FirstOrDefault().ToUpper().Substring(0, 1);
                    pyCode += name1[0].ToString();
                }
            }
            return pyCode;
        }
    }
}
