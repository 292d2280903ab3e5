/*
 * Holds label layout settings as properties whose setters skip unchanged values and otherwise call
 * OnPropertyChanged. The settings cover size, spacing, mark offset, content and print direction,
 * paper media and scale. LabelWidth starts at 60 and LabelHeight at 40, MarkOffsetEnabled starts
 * true, and the rest start at their type defaults. PaperMediaItem drives two dependents:
 * SpacingText takes its caption from the item's Value, and its setter also sets MarkOffsetEnabled.
 * No setter checks for negative or zero sizes.
 */
using System;

using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 条码打印设置模型
    /// </summary>
    public class LabelSettingModel : BaseModel
    {/// <summary>
     /// 标签宽度
     /// </summary>
        private int _labelWidth = 60;
        /// <summary>
        /// Ints compare with ==, so re-entering 60 on a new model raises nothing.
        /// </summary>
        public int LabelWidth
        {
            get => _labelWidth;
            set
            {
                if (_labelWidth == value) return;
                _labelWidth = value;
                OnPropertyChanged(nameof(LabelWidth));
            }
        }
        /// <summary>
        /// 标签高度
        /// </summary>
        private int _labelHeight = 40;
        public int LabelHeight
        {
            get => _labelHeight;
            set
            {
                if (_labelHeight == value) return;
                _labelHeight = value;
                OnPropertyChanged(nameof(LabelHeight));
            }
        }
        /// <summary>
        /// 行距
        /// </summary>
        private decimal _rowSpace;
        public decimal RowSpace
        {
            get => _rowSpace;
            set
            {
                // Decimal Equals ignores scale, so 2m and 2.0m count as the same spacing.
                if (_rowSpace.Equals(value)) return;
                _rowSpace = value;
                OnPropertyChanged(nameof(RowSpace));
            }
        }
        /// <summary>
        /// 列距
        /// </summary>
        private decimal _columnSpace;
        public decimal ColumnSpace
        {
            get => _columnSpace;
            set
            {
                if (_columnSpace.Equals(value)) return;
                _columnSpace = value;
                OnPropertyChanged(nameof(ColumnSpace));
            }
        }
        /// <summary>
        /// 黑标高度
        /// </summary>
        private decimal _markOffset;
        public decimal MarkOffset
        {
            get => _markOffset;
            set
            {
                if (_markOffset.Equals(value)) return;
                _markOffset = value;
                OnPropertyChanged(nameof(MarkOffset));
            }
        }
        /// <summary>
        /// 内容选项
        /// </summary>
        private EnumMetaAttribute _contentDirection;

        public EnumMetaAttribute ContentDirection
        {
            get => _contentDirection;
            set
            {
                // The static object.Equals is true when both are null and false when only one is
                // null. Otherwise it defers to the item's own Equals.
                if (Equals(_contentDirection, value)) return;
                _contentDirection = value;
                OnPropertyChanged(nameof(ContentDirection));
            }
        }
        /// <summary>
        /// 模板行数
        /// </summary>
        private int _rowCount;

        public int RowCount
        {
            get => _rowCount;
            set
            {
                // RowCount and Rows are separate fields, and neither setter reads or updates the
                // other.
                if (_rowCount == value) return;
                _rowCount = value;
                OnPropertyChanged(nameof(RowCount));
            }
        }

        /// <summary>
        /// 行数
        /// </summary>
        private int _rows;

        public int Rows
        {
            get => _rows;
            set
            {
                if (_rows == value) return;
                _rows = value;
                OnPropertyChanged(nameof(Rows));
            }
        }

        private int _leftSpace;

        public int LeftSpace
        {
            get => _leftSpace;
            set
            {
                if (_leftSpace == value) return;
                _leftSpace = value;
                OnPropertyChanged(nameof(LeftSpace));
            }
        }

        private int _topSpace;

        public int TopSpace
        {
            get => _topSpace;
            set
            {
                if (_topSpace == value) return;
                _topSpace = value;
                OnPropertyChanged(nameof(TopSpace));
            }
        }
        private double _scaleValue;
        /// <summary>
        /// 缩放比
        /// </summary>
        public double ScaleValue
        {
            get => _scaleValue;
            set
            {
                // Doubles compare exactly here, so a value off by rounding, such as 0.1 + 0.2
                // against 0.3, counts as a change.
                if (_scaleValue == value) return;
                _scaleValue = value;
                OnPropertyChanged(nameof(ScaleValue));
            }
        }
        private EnumMetaAttribute _paperMediaItem;

        public EnumMetaAttribute PaperMediaItem
        {
            get => _paperMediaItem;
            set
            {
                if (Equals(_paperMediaItem, value)) return;
                _paperMediaItem = value;
                // SpacingText has no setter and is computed from PaperMediaItem, so this setter
                // reports it. That happens before PaperMediaItem's own name is reported.
                OnPropertyChanged(nameof(SpacingText));
                OnPropertyChanged(nameof(PaperMediaItem));
                // Goes through the MarkOffsetEnabled setter, so it notifies only on a real change.
                // Value 1 gives true, while Value 0, any other value, or a null item (null == 1 is
                // false) gives false.
                MarkOffsetEnabled = value?.Value == 1;
            }
        }


        private EnumMetaAttribute _printDirection;

        public EnumMetaAttribute PrintDirection
        {
            get => _printDirection;
            set
            {
                if (Equals(_printDirection, value)) return;
                _printDirection = value;
                OnPropertyChanged(nameof(PrintDirection));
            }
        }




        /// <summary>
        /// Value 0 gives "行距". Any other value gives "黑标高度", including a null item, because null ==
        /// 0 is false. So Value 2 shows "黑标高度" while MarkOffsetEnabled is false.
        /// </summary>
        public string SpacingText => PaperMediaItem?.Value == 0 ? "行距" : "黑标高度";

        /// <summary>
        /// Starts true even though PaperMediaItem starts null, which would map to false. It stays
        /// true until PaperMediaItem is first set.
        /// </summary>
        private bool _MarkOffsetEnabled = true;

        public bool MarkOffsetEnabled
        {
            get => _MarkOffsetEnabled;
            set
            {
                if (_MarkOffsetEnabled == value) return;
                _MarkOffsetEnabled = value;
                OnPropertyChanged(nameof(MarkOffsetEnabled));
            }
        }
    }
}
