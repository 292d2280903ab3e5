/*
 * Describes one element on a label template: its kind, key, display text and content, position,
 * font, barcode height, rotation, centre, size and alignment. Each setter returns early on an
 * unchanged value and otherwise stores it and calls OnPropertyChanged. Fontsize starts at 12,
 * FontWeight at "正常" and BarCodeHeight at 7; everything else starts at its type default.
 * FromKeyContent is the factory that builds an element from a key and a content string, taking the
 * Text caption from the key's LabelShowTextAttribute.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model;
using System;

namespace MiveDor.Cashier.Model
{
    public class LabelTemplateElement : BaseModel
    {
        private string _imgPath;
        /// <summary>
        /// 图片路径
        /// </summary>
        public string ImgPath
        {
            get => _imgPath;
            set
            {
                // Ordinal comparison: a path differing only in letter case counts as a change.
                if (string.Equals(_imgPath, value, StringComparison.Ordinal) == true) return;
                _imgPath = value;
                OnPropertyChanged(nameof(ImgPath)); ;
            }
        }

        private ElementType _type;

        /// <summary>
        /// Lowercase property name, and nameof reports "type" exactly as spelled.
        /// </summary>
        public ElementType type
        {
            get => _type;
            set
            {
                if (_type == value) return;
                _type = value;
                OnPropertyChanged(nameof(type));
            }
        }

        private bool _isChecked;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked == value) return;
                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        private EnumLabelTemplateElement _key;

        /// <summary>
        /// Key and Text are not linked by the setter. Changing Key later leaves Text holding the
        /// caption that FromKeyContent read for the original key.
        /// </summary>
        public EnumLabelTemplateElement Key
        {
            get => _key;
            set
            {
                if (_key == value) return;
                _key = value;
                OnPropertyChanged(nameof(Key));
            }
        }
        private string _content;
        public string Content
        {
            get => _content;
            set
            {
                // Content is the caller's value, while Text holds the key's caption. Either can
                // change without touching the other.
                if (string.Equals(_content, value, StringComparison.Ordinal)) return;
                _content = value;
                OnPropertyChanged(nameof(Content));
            }
        }
        private string _text;

        public string Text
        {
            get => _text;
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal)) return;
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }
        private int _x;

        public int X
        {
            get => _x;
            set
            {
                // X, Y, Width and Height are plain ints with no range check, so negative or zero
                // values are accepted as given.
                if (_x == value) return;
                _x = value;
                OnPropertyChanged(nameof(X));
            }
        }
        private int _y;

        public int Y
        {
            get => _y;
            set
            {
                if (_y == value) return;
                _y = value;
                OnPropertyChanged(nameof(Y));
            }
        }
        private string _fontName;

        public string FontName
        {
            get => _fontName;
            set
            {
                if (string.Equals(_fontName, value, StringComparison.Ordinal)) return;
                _fontName = value;
                OnPropertyChanged(nameof(FontName));
            }
        }
        private int _fontsize = 12;

        public int Fontsize
        {
            get => _fontsize;
            set
            {
                if (_fontsize == value) return;
                _fontsize = value;
                OnPropertyChanged(nameof(Fontsize));
            }
        }
        /// <summary>
        /// The weight is kept as a display string, not a font weight type. Only an ordinal match
        /// with "正常" avoids a notification when it is re-set to the default.
        /// </summary>
        private string _fontWeight = "正常";

        public string FontWeight
        {
            get => _fontWeight;
            set
            {
                if (string.Equals(_fontWeight, value, StringComparison.Ordinal)) return;
                _fontWeight = value;
                OnPropertyChanged(nameof(FontWeight));
            }
        }
        private int _barCodeHeight = 7;
        /// <summary>
        /// 高度
        /// </summary>
        public int BarCodeHeight
        {
            get => _barCodeHeight;
            set
            {
                // Starts at 7 for every new element, whatever its type, so text elements carry a
                // barcode height they may never use.
                if (_barCodeHeight == value) return;
                _barCodeHeight = value;
                OnPropertyChanged(nameof(BarCodeHeight));
            }
        }

        private int _angle;

        public int Angle
        {
            get => _angle;
            set
            {
                if (_angle == value) return;
                _angle = value;
                OnPropertyChanged(nameof(Angle));
            }
        }
        private double _CenterX;

        public double CenterX
        {
            get => _CenterX;
            set
            {
                // Exact double comparison: a centre computed as 0.1 + 0.2 differs from 0.3 and
                // notifies.
                if (_CenterX == value) return;
                _CenterX = value;
                OnPropertyChanged(nameof(CenterX));
            }
        }

        private double _CentetY;

        public double CentetY
        {
            get => _CentetY;
            set
            {
                // The property keeps the spelling CentetY, and the notification uses that same
                // name.
                if (_CentetY == value) return;
                _CentetY = value;
                OnPropertyChanged(nameof(CentetY));
            }
        }
        /// <summary>
        /// 黑文件替换符
        /// </summary>
        private string _MiddleText;

        public string MiddleText
        {
            get => _MiddleText;
            set
            {
                if (string.Equals(_MiddleText, value, StringComparison.Ordinal)) return;
                _MiddleText = value;
                OnPropertyChanged(nameof(MiddleText));
            }
        }

        private int _width;

        public int Width
        {
            get => _width;
            set
            {
                if (_width == value) return;
                _width = value;
                OnPropertyChanged(nameof(Width));
            }
        }
        private int _height;
        public int Height
        {
            get => _height;
            set
            {
                if (_height == value) return;
                _height = value;
                OnPropertyChanged(nameof(Height));
            }
        }
        /// <summary>
        /// 内容对齐方式
        /// </summary>
        private AlignStyle _AlignStyle;
        /// <summary>
        /// Enum compared with ==, so re-applying the current alignment raises nothing.
        /// </summary>
        public AlignStyle AlignStyle
        {
            get => _AlignStyle;
            set
            {
                if (_AlignStyle == value) return;
                _AlignStyle = value;
                OnPropertyChanged(nameof(AlignStyle));
            }
        }


        /// <summary>
        /// elementType defaults to ElementType.Text, so a caller that omits it gets a text element
        /// even for a key that might suit another type.
        /// </summary>
        public static LabelTemplateElement FromKeyContent(EnumLabelTemplateElement key, string content, ElementType elementType = ElementType.Text)
        {
            // Asks GetAttributeProperty for the string property named "Text" on the key's
            // LabelShowTextAttribute. That caption becomes the element's Text.
            var text = key.GetAttributeProperty<string>(typeof(LabelShowTextAttribute), "Text");
            // The object initializer runs the setters in order Key, Text, Content, type, after the
            // field defaults are set. A setter whose value matches the default returns early. For
            // example, content null leaves _content null without a notification.
            LabelTemplateElement labelTemplateElement = new LabelTemplateElement
            {
                Key = key,
                Text = text,
                Content = content,
                type = elementType
            };
            return labelTemplateElement;
        }
    }
}
