/*
 * Formats TSPL commands as CR LF terminated strings, with paper size, gap and black line in
 * millimetres and positions in dots. Text prints in a builtin font. TextViaBitmap renders the text
 * with PrintHelper and sends it as a BITMAP command, packed by InstructionHelper with dark pixels
 * as 0 bits. Bmp instead uploads a whole image file with DOWNLOAD and draws it with PUTBMP.
 * Commands that carry binary data come back as lists of byte arrays, which keeps the image bytes
 * apart from the encoded text.
 */
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Infrastructure.Validation;
using BarcodeLib;
using System;

namespace MiveDor.Cashier.Print.LabelPrinter.Instruction
{
    /// <summary>
    /// TSPL指令
    /// TSC TTP 244PRO打印机本身支持的字号参数是1~5,而支持的内建字体有10种之多
    /// </summary>
    public static class TsplInstruction
    {
        #region Constant
        private const string CRLF = "\r\n";
        /// <summary>
        /// Font used by Text when the caller passes a null or empty font name.
        /// </summary>
        private const string DefaultBuiltinFont = "TSS24.BF2";
        #endregion

        #region Public Method


        /// <summary>
        /// 标签纸大小
        /// </summary>
        public static string Size(int paperWidthInMm, int paperHeightInMm)
        {

            // Example: Size(40, 30) gives "SIZE 40 mm,30 mm" plus CR LF.
            return string.Format("SIZE {0} mm,{1} mm{2}", paperWidthInMm, paperHeightInMm, CRLF);
        }

        /// <param name="gapDistanceInMm">标签纸隔离的高度</param>
        /// <param name="offsetDistanceInMm">offset distance of gap measurement,from gap sensor to thermal transfer head ,打印纸经过过标距离传感器到热敏头的距离</param>
        public static string Gap(decimal gapDistanceInMm, decimal offsetDistanceInMm = 0)
        {
            // Decimal values are written as they are, so Gap(2.0m) gives "GAP 2.0 mm,0 mm" plus CR
            // LF.
            return string.Format("GAP {0} mm,{1} mm{2}", gapDistanceInMm, offsetDistanceInMm, CRLF);
        }

        public static string BlackLine(decimal hegihtInMm, decimal offsetInMm)
        {
            return string.Format("BLINE {0} mm,{1} mm{2}", hegihtInMm, offsetInMm, CRLF);
        }

        /// <param name="value">0 to 15</param>
        public static string Density(int value = 8)
        {
            // The value is not checked against the 0 to 15 range.
            return string.Format("DENSITY {0}{1}", value, CRLF);
        }

        /// <param name="x">distance from horizontal axis of print area to top-left of label</param>
        /// <param name="y">distance from vertical axis of print area to top-left of label</param>
        public static string Reference(int x = 0, int y = 0)
        {
            return string.Format("REFERENCE {0},{1}{2}", x, y, CRLF);
        }

        public static string Direction(int direction = 1)
        {
            return string.Format("DIRECTION {0}{1}", direction, CRLF);
        }

        /// <summary>
        /// 用打印机內部字体打印文本
        /// </summary>
        /// <param name="rotate">rotation of text: normal(0), 90 degree(1), 180 degree(2), and 270 degree(3)</param>
        public static string Text(string text, int x, int y, int fontSize, int rotate, string font = DefaultBuiltinFont)
        {
            // The same multiplier derived from the font size goes into both the horizontal and
            // vertical fields, and the font name and text are each wrapped in double quotes.
            int mulType = PrintHelper.GetFontMultiplication(fontSize);
            if (string.IsNullOrEmpty(font))
                font = DefaultBuiltinFont;

            return string.Format("TEXT {0},{1},\"{2}\",{3},{4},{5},\"{6}\"{7}", x, y, font, rotate, mulType, mulType, text, CRLF);
        }

        /// <summary>
        /// 以图片方式打印文本
        /// </summary>
        public static List<byte[]> TextViaBitmap(Encoding instructionEncoding, string text, int x, int y, int fontSize, Common.Enums.FontStyle fontStyle, int rotate, int printerDpi, string windowsFontName, int offsetX, int totalWidth)
        {
            ValidationUtil.RequireNotNull(instructionEncoding, "参数instructionEncoding不能为空");

            Bitmap bitmap = null;
            try
            {
                // x and y are passed by ref, so the BITMAP header gets whatever position
                // GenerateTextBitmap leaves in them.
                bitmap = PrintHelper.GenerateTextBitmap(text, ref x, ref y, fontSize, fontStyle, rotate, printerDpi, windowsFontName, offsetX, totalWidth);
                return Bitmap(instructionEncoding, bitmap, x, y);
            }
            finally
            {
                // Disposal runs even when Bitmap throws; the returned arrays hold no reference to
                // the image.
                if (bitmap != null)
                    bitmap.Dispose();
            }
        }

        public static List<byte[]> Bitmap(Encoding instructionEncoding, Bitmap bitmap, int x, int y)
        {
            int widthInByte;
            byte[] bmpBytes;
            // bitPrintMarkedWithOne = false: 标记为 0 是打印, 标记为 1 为不打印
            InstructionHelper.ConvertBitmapToMonochromaticColorBytes(bitmap, false, out widthInByte, out bmpBytes);

            List<byte[]> bmpInstructions = new List<byte[]>();
            // Width is in bytes and height in rows: a 20x10 image gives "BITMAP x,y,3,10,0,"
            // followed by 30 data bytes and CR LF.
            bmpInstructions.Add(instructionEncoding.GetBytes(string.Format("BITMAP {0},{1},{2},{3},0,", x, y, widthInByte, bitmap.Height)));
            bmpInstructions.Add(bmpBytes); // 图片数据的内部是以 Byte(8 Bit) 为单位, 而 Bit =1是不打印
            bmpInstructions.Add(instructionEncoding.GetBytes(CRLF));

            return bmpInstructions;
        }

        public static string Barcode(string barcodeData, int x, int y, int barCodeHeightInMm, int roateAngle, int printerDpi)
        {
            string codeType = "128";
            // The height comes in millimetres and is converted to dots for the given dpi; the
            // symbology is always Code 128.
            int barCodeHeightInDot = PrintHelper.MapMmToDots(printerDpi, barCodeHeightInMm);

            // After the quoted code type come the height in dots, a fixed 1, the rotation, fixed 2
            // and 3, then the quoted data.
            return string.Format("BARCODE {0},{1},\"{2}\",{3},1,{4},2,3,\"{5}\"{6}", x, y, codeType, barCodeHeightInDot, roateAngle, barcodeData, CRLF);
        }

        public static List<byte[]> Bmp(Encoding instructionEncoding, string bmpFileName, int x, int y)
        {
            ValidationUtil.RequireNotNull(instructionEncoding, "参数instructionEncoding不能为空");

            // The file is read whole, and its byte length goes into the DOWNLOAD header ahead of
            // the bytes.
            byte[] gifBytesArray = FileUtil.ReadFileBytes(bmpFileName);
            List<byte[]> bmpInstructions = new List<byte[]>();
            // Every call stores the file on the printer under the same name, data.bmp, and the
            // PUTBMP line then places that name at x and y.
            bmpInstructions.Add(instructionEncoding.GetBytes("DOWNLOAD \"data.bmp\"," + gifBytesArray.Length + ","));
            bmpInstructions.Add(gifBytesArray);
            bmpInstructions.Add(instructionEncoding.GetBytes(CRLF));
            bmpInstructions.Add(instructionEncoding.GetBytes("PUTBMP " + x + "," + y + ",\"data.bmp\"" + CRLF));

            return bmpInstructions;
        }

        public static string Cls()
        {
            return "CLS" + CRLF;
        }
        public static string Print(int sets, int eachCount = 1)
        {
            // Example: Print(2) gives "PRINT 2,1" plus CR LF.
            return string.Format("PRINT {0},{1}{2}", sets, eachCount, CRLF);

        }
        #endregion
    }
}
