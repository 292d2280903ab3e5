/*
 * Formats commands for a printer language built from letter codes and comma-separated fields, each
 * command ending in CR LF. Each PpleWorkState member carries a one-letter EnumMeta name, and
 * SetWorkState sends workState.GetName() after O. Text and Barcode use builtin fonts, and Barcode
 * also adds a readable text line under the bars. Bitmap packs an image through InstructionHelper
 * with dark pixels as 0 bits and returns header, data and terminator as separate arrays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;

namespace MiveDor.Cashier.Print.LabelPrinter.Instruction
{
    public enum PpleWorkState
    {
        [MiveDor.Cashier.Common.Enums.EnumMeta(Name="D")]
        HeatConduction,
        [MiveDor.Cashier.Common.Enums.EnumMeta(Name = "P")]
        Continuous,
        [MiveDor.Cashier.Common.Enums.EnumMeta(Name = "L")]
        Wait,
        [MiveDor.Cashier.Common.Enums.EnumMeta(Name = "C")]
        Cut,
        [MiveDor.Cashier.Common.Enums.EnumMeta(Name = "N")]
        Strip
    }

    // http://www.barcodepro.com.cn/d/file/siteimg/201707070854086363.pdf
    public static class PpleInstruction
    {
        #region Constant
        private const string CRLF = "\r\n";
        private const string DefaultFont = "6";
        #endregion

        #region Public Method
        public static string Width(int widthDots)
        {
            return string.Format("q{0}{1}", widthDots, CRLF);
        }

        public static string HeightGap(decimal heightDots, decimal gapDots, decimal markOffsetDots)
        {
            // A nonzero mark offset switches to the B form with an explicit sign: (240, 24, -8)
            // gives "Q240,B24-8", while a zero offset gives "Q240,24"; decimals print with their
            // scale, so 240.0m shows as 240.0.
            if (markOffsetDots != 0)
            {
                string markSign = markOffsetDots > 0 ? "+" : "-";
                return string.Format("Q{0},B{1}{2}{3}{4}", heightDots, gapDots, markSign, Math.Abs(markOffsetDots), CRLF);
            }
            else
            {
                return string.Format("Q{0},{1}{2}", heightDots, gapDots, CRLF);
            }
        }

        public static string SetWorkState(PpleWorkState workState)
        {
            return "O" + workState.GetName() + CRLF;
        }

        public static string ClearBuffer()
        {
            return "N" + CRLF;
        }

        public static string Print(int sets, int copyies = 1)
        {
            return string.Format("W{0},{1}{2}", sets, copyies, CRLF);
        }

        public static string Feed()
        {
            return "FM" + CRLF;
        }

        /// <param name="direction">T: normal(横向), B upside down(纵向下)</param>
        public static string Direction(string direction = "T")
        {
            return "Z" + direction + CRLF;
        }
        public static string Text(int x, int y, int rotate, int fontSize, string text, string font = DefaultFont)
        {
            // One multiplier derived from the font size fills both size fields, a null or empty
            // font falls back to 6, and the text is wrapped in double quotes.
            int mulType = PrintHelper.GetFontMultiplication(fontSize);
            if (string.IsNullOrEmpty(font))
                font = DefaultFont;

            return string.Format("T{0},{1},{2},{3},{4},{5},N,\"{6}\"{7}", x, y, rotate, font, mulType, mulType, text, CRLF);
        }

        public static string Barcode(int x, int y, int rotate, int heightDots, string data, string codeType)
        {
            string barInstruction = string.Format("B{0},{1},{2},{3},2,3,{4},N,\"{5}\"{6}", x, y, rotate, codeType, heightDots, data, CRLF);

            int barTextX = x;
            int gap = 5;
            // The readable line sits 5 dots below the bars, in font 2 at size 12: y 20 with height
            // 50 puts it at y 75, same x.
            int barTextY = y + heightDots + gap;
            string barcodeText = Text(barTextX, barTextY, 0, 12, data, "2");

            return barInstruction + barcodeText;
        }

        public static List<byte[]> Bitmap(Encoding instructionEncoding, Bitmap bitmap, int x, int y)
        {
            int widthInBytes;
            byte[] bmpBytes;
            // Passing false makes dark pixels 0 bits and the row padding 1 bits.
            InstructionHelper.ConvertBitmapToMonochromaticColorBytes(bitmap, false, out widthInBytes, out bmpBytes);

            // The GW header ends with a comma separator before the raw bytes, and CRLF closes the command
            // after them.
            return new List<byte[]> { instructionEncoding.GetBytes(string.Format("GW{0},{1},{2},{3},", x, y, widthInBytes, bitmap.Height)), bmpBytes, instructionEncoding.GetBytes(CRLF) };
        }
        #endregion
    }
}
