/*
 * Describes an electronic label template as a change-notifying model: sheet layout counts,
 * spacing, margins and offset, paper media and directions, size, the element list, a background
 * image path, scale and angle, dot dimensions, a default flag and a format version. Every setter
 * follows one pattern: compare with the backing field, return on equality, otherwise store and
 * call OnPropertyChanged with the property name. How equality is judged depends on the field's
 * type, and that decides when a binding sees an update.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 电子标签模板
    /// </summary>
    public class LabelTemplateModel : BaseModel
    {
        public const int Version2 = 2;
        private long _tenantId;
        private long _labelId;
        private int _labelType;
        private string _labelTemplateName;
        /// <summary>
        /// Both count fields start at 1 rather than 0, so a fresh template has no zero count until
        /// one is assigned.
        /// </summary>
        private int _rowCount = 1;
        private int _rows = 1;
        /// <summary>
        /// Spacings and offset are decimals, so their setters compare numeric value rather than
        /// representation.
        /// </summary>
        private decimal _rowSpace;
        private decimal _columnSpace;
        private decimal _markOffset;
        private int _leftSpace;
        private int _topSpace;
        private LabelPaperMedia _paperMedia;
        private PrintDirection _printDirection;
        private PaperContentDirection _contentDirection;
        /// <summary>
        /// A new template starts at width 80, height 38 and scale 1, while the dot dimensions start
        /// at 0; no member here derives one pair from the other.
        /// </summary>
        private int _width = 80;
        private int _height = 38;
        /// <summary>
        /// Starts null; nothing in this type creates the list.
        /// </summary>
        private List<LabelTemplateElement> _labelContents;
        private string _imgPath;
        private double _scaleValue = 1d;
        private double _backAngle;
        private int _dotWidth;
        private int _dotHeight;
        private bool _isDefaultTemplate;
        private int _formatVersion;

        public long TenantId
        {
            get { return _tenantId; }
            set
            {
                if (_tenantId == value) return;
                _tenantId = value;
                OnPropertyChanged(nameof(TenantId));
            }
        }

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

        /// <summary>
        /// Ordinal, case-sensitive comparison; null and null are equal, so clearing an already-null
        /// name raises nothing.
        /// </summary>
        public string LabelTemplateName
        {
            get { return _labelTemplateName; }
            set
            {
                if (string.Equals(_labelTemplateName, value)) return;
                _labelTemplateName = value;
                OnPropertyChanged(nameof(LabelTemplateName));
            }
        }

        public int RowCount
        {
            get { return _rowCount; }
            set
            {
                if (_rowCount == value) return;
                _rowCount = value;
                OnPropertyChanged(nameof(RowCount));
            }
        }

        public int Rows
        {
            get { return _rows; }
            set
            {
                if (_rows == value) return;
                _rows = value;
                OnPropertyChanged(nameof(Rows));
            }
        }

        public decimal RowSpace
        {
            get { return _rowSpace; }
            set
            {
                // Example: with RowSpace at 2.5m, assigning 2.50m returns here, because
                // decimal.Equals ignores trailing zeros and no event is raised.
                if (decimal.Equals(_rowSpace, value)) return;
                _rowSpace = value;
                OnPropertyChanged(nameof(RowSpace));
            }
        }

        public decimal ColumnSpace
        {
            get { return _columnSpace; }
            set
            {
                if (decimal.Equals(_columnSpace, value)) return;
                _columnSpace = value;
                OnPropertyChanged(nameof(ColumnSpace));
            }
        }

        public decimal MarkOffset
        {
            get { return _markOffset; }
            set
            {
                if (decimal.Equals(_markOffset, value)) return;
                _markOffset = value;
                OnPropertyChanged(nameof(MarkOffset));
            }
        }

        public int LeftSpace
        {
            get { return _leftSpace; }
            set
            {
                if (_leftSpace == value) return;
                _leftSpace = value;
                OnPropertyChanged(nameof(LeftSpace));
            }
        }

        public int TopSpace
        {
            get { return _topSpace; }
            set
            {
                if (_topSpace == value) return;
                _topSpace = value;
                OnPropertyChanged(nameof(TopSpace));
            }
        }

        /// <summary>
        /// Enum equality compares the underlying integer, so any cast value, named or not, is
        /// stored and notified.
        /// </summary>
        public LabelPaperMedia PaperMedia
        {
            get { return _paperMedia; }
            set
            {
                if (_paperMedia == value) return;
                _paperMedia = value;
                OnPropertyChanged(nameof(PaperMedia));
            }
        }

        public PrintDirection PrintDirection
        {
            get { return _printDirection; }
            set
            {
                if (_printDirection == value) return;
                _printDirection = value;
                OnPropertyChanged(nameof(PrintDirection));
            }
        }

        public PaperContentDirection ContentDirection
        {
            get { return _contentDirection; }
            set
            {
                if (_contentDirection == value) return;
                _contentDirection = value;
                OnPropertyChanged(nameof(ContentDirection));
            }
        }

        public int Width
        {
            get { return _width; }
            set
            {
                if (_width == value) return;
                _width = value;
                OnPropertyChanged(nameof(Width));
            }
        }

        public int Height
        {
            get { return _height; }
            set
            {
                if (_height == value) return;
                _height = value;
                OnPropertyChanged(nameof(Height));
            }
        }

        public List<LabelTemplateElement> LabelContents
        {
            get { return _labelContents; }
            set
            {
                // Reference comparison on the list: replacing it with a new instance notifies, but
                // editing elements in place does not.
                if (Equals(_labelContents, value)) return;
                _labelContents = value;
                OnPropertyChanged(nameof(LabelContents));
            }
        }

        public string ImgPath
        {
            get { return _imgPath; }
            set
            {
                if (string.Equals(_imgPath, value)) return;
                _imgPath = value;
                OnPropertyChanged(nameof(ImgPath));
            }
        }

        public double ScaleValue
        {
            get { return _scaleValue; }
            set
            {
                // Plain double equality: NaN never matches itself, so each NaN assignment notifies
                // even when the field already holds NaN, while 0.0 and -0.0 compare equal and do
                // not.
                if (_scaleValue == value) return;
                _scaleValue = value;
                OnPropertyChanged(nameof(ScaleValue));
            }
        }

        public double BackAngle
        {
            get { return _backAngle; }
            set
            {
                if (_backAngle == value) return;
                _backAngle = value;
                OnPropertyChanged(nameof(BackAngle));
            }
        }

        /// <summary>
        /// Dot sizes take any int, including zero or negatives; no range check happens here.
        /// </summary>
        public int DotWidth
        {
            get { return _dotWidth; }
            set
            {
                if (_dotWidth == value) return;
                _dotWidth = value;
                OnPropertyChanged(nameof(DotWidth));
            }
        }

        public int DotHeight
        {
            get { return _dotHeight; }
            set
            {
                if (_dotHeight == value) return;
                _dotHeight = value;
                OnPropertyChanged(nameof(DotHeight));
            }
        }

        public bool IsDefaultTemplate
        {
            get { return _isDefaultTemplate; }
            set
            {
                if (_isDefaultTemplate ==value)return;
                _isDefaultTemplate = value;
                OnPropertyChanged(nameof(IsDefaultTemplate));
            }
        }

        /// <summary>
        /// Any int is stored as given; this setter does no range check.
        /// </summary>
        public int FormatVersion
        {
            get { return _formatVersion; }
            set
            {
                if (_formatVersion == value) return;
                _formatVersion = value;
                OnPropertyChanged(nameof(FormatVersion));
            }
        }
    }
}
