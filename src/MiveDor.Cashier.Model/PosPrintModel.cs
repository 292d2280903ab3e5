/*
 * Supplies bindable types for label selection and POS label template display. PosPrintContent is
 * one label choice whose IsChecked changes go to a single static callback shared by every
 * instance; PosLabelTemplate carries template metadata, two size pairs and a list of
 * PosLabelTemplateContent items, each a positioned text or image element with key, value and font
 * size. All setters store and call OnPropertyChanged only when the new value differs from the
 * field.
 */
using System;
using System.Windows.Media;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    public class PosPrintContent : BaseModel
    {
        /// <summary>
        /// Static delegate field, so one handler serves all instances and outlives any single one;
        /// assigning it replaces earlier handlers unless they are combined with +=, and the
        /// handler's target stays reachable until the field is cleared.
        /// </summary>
        public static Action<PosPrintContent> SelectedLabelContent;
        private string _labelShowName;
        private string _labelName;
        /// <summary>
        /// All three flags start false, so a new instance is unselected with neither size chosen.
        /// </summary>
        private bool isChecked = false;
        private bool _isBig=false;
        private bool _isSmall = false;

        /// <summary>
        /// 前端展示的条签模板名称
        /// </summary>
        public string LabelShowName
        {
            get { return _labelShowName; }
            set
            {
                // Ordinal, case-sensitive comparison; two nulls count as equal.
                if (string.Equals(_labelShowName, value))
                    return;
                _labelShowName = value;
                OnPropertyChanged(nameof(LabelShowName));
            }
        }

        /// <summary>
        /// 使用条签的名称
        /// </summary>
        public string LabelName
        {
            get { return _labelName; }
            set
            {
                if (string.Equals(_labelName, value))
                    return;
                _labelName = value;
                OnPropertyChanged(nameof(LabelName));
            }
        }

        /// <summary>
        /// 是否使用条签
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
                // Runs after OnPropertyChanged and only on a real change, so the handler already
                // sees the new IsChecked value; with no handler assigned, the null-conditional
                // call does nothing. Checking and unchecking both invoke it, so the handler must
                // read IsChecked to tell them apart.
                SelectedLabelContent?.Invoke(this);
            }
        }

        /// <summary>
        /// 是否打印大条签
        /// </summary>
        public bool IsBig
        {
            get { return _isBig; }
            set
            {
                // IsBig and IsSmall are independent: setting one never clears the other, and
                // neither of them triggers SelectedLabelContent.
                if (_isBig == value) return;
                _isBig = value;
                OnPropertyChanged(nameof(IsBig));
            }
        }

        /// <summary>
        /// 是否打印小条签
        /// </summary>
        public bool IsSmall
        {
            get { return _isSmall; }
            set
            {
                if (_isSmall == value) return;
                _isSmall = value;
                OnPropertyChanged(nameof(IsSmall));
            }
        }
    }

    /// <summary>
    /// One template element; text fields and image fields sit side by side, and contentType is an
    /// unchecked int, so both sets may be filled at once.
    /// </summary>
    public class PosLabelTemplateContent : BaseModel
    {
        private string _contentKey;
        private string _content;
        private string _contentValue;
        private int _fontSize;
        private double _x;
        private double _y;
        private int _contentType;
        private ImageSource _image;
        private int _imageWidht;
        private int _imageHeight;

        /// <summary>
        /// 键
        /// </summary>
        public string contentKey
        {
            get { return _contentKey; }
            set
            {
                // Ordinal comparison, so keys differing only in case count as different and
                // notify.
                if (string.Equals(_contentKey, value)) return;
                _contentKey = value;
                OnPropertyChanged(nameof(contentKey));
            }
        }

        /// <summary>
        /// 键上一位置的text文本值
        /// </summary>
        public string content
        {
            get { return _content; }
            set
            {
                if (string.Equals(_content, value)) return;
                _content = value;
                OnPropertyChanged(nameof(content));
            }
        }

        /// <summary>
        /// 键所对应的值
        /// </summary>
        public string contentValue
        {
            get { return _contentValue; }
            set
            {
                if (string.Equals(_contentValue, value)) return;
                _contentValue = value;
                OnPropertyChanged(nameof(contentValue));
            }
        }

        /// <summary>
        /// 字体大
        /// </summary>
        public int fontSize
        {
            get { return _fontSize; }
            set
            {
                // Any int is accepted, including zero or negative sizes; no range check happens
                // here.
                if (_fontSize == value) return;
                _fontSize = value;
                OnPropertyChanged(nameof(fontSize));
            }
        }

        /// <summary>
        /// X 轴位置
        /// </summary>
        public double x
        {
            get { return _x; }
            set
            {
                // Plain double equality: NaN never equals itself, so assigning NaN notifies every
                // time.
                if (_x == value) return;
                _x = value;
                OnPropertyChanged(nameof(x));
            }
        }

        /// <summary>
        /// Y轴位置
        /// </summary>
        public double y
        {
            get { return _y; }
            set
            {
                if (_y == value) return;
                _y = value;
                OnPropertyChanged(nameof(y));
            }
        }

        /// <summary>
        /// 内容类型（普通文本、图片二维码）
        /// </summary>
        public int contentType
        {
            get { return _contentType; }
            set
            {
                if (_contentType == value) return;
                _contentType = value;
                OnPropertyChanged(nameof(contentType));
            }
        }

        /// <summary>
        /// 二维码
        /// </summary>
        public ImageSource image
        {
            get { return _image; }
            set
            {
                // Static object.Equals returns true for the same reference or two nulls, false
                // when only one is null, and otherwise defers to the image's own Equals, so
                // re-assigning the same instance raises nothing.
                if (Equals(_image, value)) return;
                _image = value;
                OnPropertyChanged(nameof(image));
            }
        }

        /// <summary>
        /// 二维码固定宽度
        /// </summary>
        public int imageWidht
        {
            // These sizes are stored apart from the image itself; nothing here scales the image to
            // match them.
            get { return _imageWidht; }
            set
            {
                if (_imageWidht == value) return;
                _imageWidht = value;
                OnPropertyChanged(nameof(imageWidht));
            }
        }

        /// <summary>
        /// 二维码固定高度
        /// </summary>
        public int imageHeight
        {
            get { return _imageHeight; }
            set
            {
                if (_imageHeight == value) return;
                _imageHeight = value;
                OnPropertyChanged(nameof(imageHeight));
            }
        }
    }

    /// <summary>
    /// Groups a template's identity, its content elements and two size pairs; each property
    /// notifies on its own, so a caller setting several raises one event per changed value.
    /// </summary>
    public class PosLabelTemplate : BaseModel
    {
        private long _labelId;
        private int _labelType;
        private string _templateName;
        /// <summary>
        /// POS电子条签集合
        /// </summary>
        private System.Collections.Generic.List<PosLabelTemplateContent> _labelTemplateContents = new System.Collections.Generic.List<PosLabelTemplateContent>();
        /// <summary>
        /// POS电子条签宽度
        /// </summary>
        private double _labelTemplateWidth;
        /// <summary>
        /// POS电子条签高度
        /// </summary>
        private double _labelTemplateHeight;
        /// <summary>
        /// POS电子条签是否默认模板
        /// </summary>
        private bool _isDefaultTemplate;
        /// <summary>
        /// 数据库中条签模板自定义的样式名称【已生成的UI控件名称】值，
        /// 这个值可以从模板文件中拿到，但是C#不支持指定条件值截取文件字符串。只能在此变量中取系统规范化的值
        /// </summary>
        private string _templateStyleName;
        /// <summary>
        /// 展示的条签宽
        /// </summary>
        private double showWidth;
        /// <summary>
        /// 展示的条签高
        /// </summary>
        private double showHeight;

        public long LabelId
        {
            get { return _labelId; }
            set
            {
                if (_labelId == value) return;
                _labelId = value;
                OnPropertyChanged(nameof(LabelId));
            }
        }

        public int LabelType
        {
            get { return _labelType; }
            set
            {
                if (_labelType == value) return;
                _labelType = value;
                OnPropertyChanged(nameof(LabelType));
            }
        }

        public string TemplateName
        {
            get { return _templateName; }
            set
            {
                // Ordinal, case-sensitive; switching between null and a value notifies, null to
                // null does not.
                if (string.Equals(_templateName, value)) return;
                _templateName = value;
                OnPropertyChanged(nameof(TemplateName));
            }
        }

        /// <summary>
        /// The backing list is created empty with the instance, so a new template needs no null
        /// check on read, although this setter still accepts null.
        /// </summary>
        public System.Collections.Generic.List<PosLabelTemplateContent> LabelTemplateContents
        {
            get { return _labelTemplateContents; }
            set
            {
                // Reference comparison: a new list instance notifies, while changes made inside
                // the current list do not.
                if (Equals(_labelTemplateContents, value)) return;
                _labelTemplateContents = value;
                OnPropertyChanged(nameof(LabelTemplateContents));
            }
        }


        public double LabelTemplateWidth
        {
            get { return _labelTemplateWidth; }
            set
            {
                if (_labelTemplateWidth == value) return;
                _labelTemplateWidth = value;
                OnPropertyChanged(nameof(LabelTemplateWidth));
            }
        }

        public double LabelTemplateHeight
        {
            get { return _labelTemplateHeight; }
            set
            {
                if (_labelTemplateHeight == value) return;
                _labelTemplateHeight = value;
                OnPropertyChanged(nameof(LabelTemplateHeight));
            }
        }

        /// <summary>
        /// Stored as given; this type does not keep only one template marked default across a
        /// collection.
        /// </summary>
        public bool IsDefaultTemplate
        {
            get { return _isDefaultTemplate; }
            set
            {
                if (_isDefaultTemplate == value) return;
                _isDefaultTemplate = value;
                OnPropertyChanged(nameof(IsDefaultTemplate));
            }
        }

        public string TemplateStyleName
        {
            get { return _templateStyleName; }
            set
            {
                if (string.Equals(_templateStyleName, value)) return;
                _templateStyleName = value;
                OnPropertyChanged(nameof(TemplateStyleName));
            }
        }

        /// <summary>
        /// Kept separate from LabelTemplateWidth and LabelTemplateHeight; setting one pair never
        /// changes the other.
        /// </summary>
        public double ShowWidth
        {
            get { return showWidth; }
            set
            {
                if (showWidth == value) return;
                showWidth = value;
                OnPropertyChanged(nameof(ShowWidth));
            }
        }

        public double ShowHeight
        {
            get { return showHeight; }
            set
            {
                if (showHeight == value) return;
                showHeight = value;
                OnPropertyChanged(nameof(ShowHeight));
            }
        }
    }
}
