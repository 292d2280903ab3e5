/*
 * Plain data holders for ticket column layout: a ColumnTemplate carries one column's key, text,
 * width share, styles and affixes, and a ColumnPara wraps a column value with a line flag. No
 * behavior lives here, so any code filling these must keep ColumnWidth consistent with the
 * content, prefix and suffix lengths.
 */
namespace MiveDor.Cashier.Common.Print
{
    /// <summary>
    /// 列表头参数
    /// </summary>
    public class ColumnPara
    {
        /// <summary>
        /// Typed as object, so any value fits and readers must cast it.
        /// </summary>
        public object ColumnTemplate
        {
            get; set;
        }
        public bool IsAnLine
        {
            get; set;
        }
    }


    public class ColumnTemplate
    {
        public string Key
        {
            get; set;
        }
        public string Content
        {
            get; set;
        }
        public int Percent
        {
            get; set;
        }
        public Common.Enums.AlignStyle AlignStyle
        {
            get; set;
        }
        public Common.Enums.LineStyle LineStyle
        {
            get; set;
        }
        public Common.Enums.FontStyle FontStyle
        {
            get; set;
        }

        /// <summary>
        /// 列表显示的宽度=实际内容的长度+后缀的长度+前缀的长度
        /// </summary>
        public int ColumnWidth
        {
            get; set;
        }

        public string Suffix
        {
            get; set;
        }

        public string Prefix { get; set; }
        
        // 是否整列缺失。默认false，代表array数组中的每一列缺失一个元素；
        // 若为true，则代表某一列不打印
        public bool IsWholeBreak { get; set; }
    }
}
