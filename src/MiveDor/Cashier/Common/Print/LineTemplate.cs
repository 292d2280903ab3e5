/*
 * Describes one printed line (source key, styles, text, maximum length) and maps a LineStyle to
 * the single character used to draw a separator.
 */
namespace MiveDor.Cashier.Common.Print
{
    public class LineTemplate
    {
        public string DataSourceKey
        {
            get; set;
        }
        public Common.Enums.FontStyle FontStyle { get; set; }
        public Common.Enums.LineStyle LineStyle { get; set; }
        public Common.Enums.AlignStyle AlignStyle { get; set; }
        /// <summary>
        /// 一行内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 最多显示多少个字符
        /// </summary>
        public int Length { get; set; }

        public static string ParseLineToString(Enums.LineStyle lineStyle)
        {
            string line = " ";
            // Each listed style yields one character, e.g. DoubleLine gives "="; None and any
            // value not listed keep the initial space, so a separator drawn from them is blank.
            switch (lineStyle)
            {
                case Enums.LineStyle.None: line = " "; break;
                case Enums.LineStyle.MiddleLine: line = "-"; break;
                case Enums.LineStyle.DoubleLine: line = "="; break;
                case Enums.LineStyle.WellLine: line = "#"; break;
                case Enums.LineStyle.PlusLine:line = "+"; break;
                case Enums.LineStyle.StarLine:line = "*"; break;
                case Enums.LineStyle.UnderLine:line = "_"; break;
                default: break;
            }
            return line;
        }
    }
}
