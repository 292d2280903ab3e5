using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// 小票文本排版：按打印宽度计算长度、对齐和填充
    /// <para>宽度以半角字符为单位：中文等全角字符占2，倍宽字体再乘2</para>
    /// </summary>
    public static class StringParse
    {
        private const char Space = ' ';

        /// <summary>
        /// 单个字符的打印宽度(不计字体放大)
        /// </summary>
        private static int GetCharWidth(char c)
        {
            return c > 127 ? 2 : 1;
        }

        /// <summary>
        /// 文本在指定字体下的打印宽度
        /// </summary>
        public static int GetLength(string content, FontStyle fontStyle)
        {
            if (string.IsNullOrEmpty(content))
            {
                return 0;
            }
            int length = 0;
            foreach (char c in content)
            {
                length += GetCharWidth(c);
            }
            return length * EscPosCommand.GetWidthRatio(fontStyle);
        }

        /// <summary>
        /// 指定宽度在该字体下可容纳的字符个数
        /// </summary>
        /// <param name="width">打印宽度</param>
        /// <param name="fontStyle">字体</param>
        /// <param name="isChinese">按全角字符计算(否则按半角)</param>
        public static int GetCharCapacity(int width, FontStyle fontStyle, bool isChinese)
        {
            if (width <= 0)
            {
                return 0;
            }
            int charWidth = EscPosCommand.GetWidthRatio(fontStyle) * (isChinese ? 2 : 1);
            return width / charWidth;
        }

        /// <summary>
        /// 文本换行位置：从开头起不超过指定宽度的字符个数
        /// <para>Never less than one character for non-empty text, so wrapping always moves on.</para>
        /// </summary>
        public static int CaptureLineBreak(string content, FontStyle fontStyle, int width)
        {
            if (string.IsNullOrEmpty(content))
            {
                return 0;
            }
            int ratio = EscPosCommand.GetWidthRatio(fontStyle);
            int used = 0;
            int count = 0;
            foreach (char c in content)
            {
                int charWidth = GetCharWidth(c) * ratio;
                if (used + charWidth > width)
                {
                    break;
                }
                used += charWidth;
                count++;
            }
            return count > 0 ? count : 1;
        }

        /// <summary>
        /// 按宽度对齐文本，不足部分用线型字符(无线型时为空格)填充；超宽的文本原样返回
        /// </summary>
        /// <param name="content">文本</param>
        /// <param name="width">占用的打印宽度</param>
        /// <param name="alignStyle">对齐方式</param>
        /// <param name="fontStyle">字体</param>
        /// <param name="lineStyle">填充线型</param>
        /// <param name="isAnLine">是否填满到行尾；为false时左对齐和居中的文本右侧不再填充</param>
        public static string ReplaceArgs(string content, int width, AlignStyle alignStyle, FontStyle fontStyle, LineStyle lineStyle, bool isAnLine = true)
        {
            content = content ?? string.Empty;
            int ratio = EscPosCommand.GetWidthRatio(fontStyle);
            int padWidth = width - GetLength(content, fontStyle);
            if (padWidth <= 0)
            {
                return content;
            }

            char fill = lineStyle == LineStyle.None ? Space : LineTemplate.ParseLineToString(lineStyle)[0];
            // Fill characters print at the row's font too, so a double-width row needs half as
            // many.
            int padCount = padWidth / ratio;

            // Alignment is told by name, since templates spell it both "Left" and "left".
            switch (alignStyle.ToString().ToLowerInvariant())
            {
                case "right":
                    return new string(fill, padCount) + content;
                case "center":
                    int leftCount = padCount / 2;
                    string left = new string(fill, leftCount) + content;
                    return isAnLine ? left + new string(fill, padCount - leftCount) : left;
                default:
                    return isAnLine ? content + new string(fill, padCount) : content;
            }
        }
    }
}
