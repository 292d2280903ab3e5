/*
 * Builds CPCL label printer commands as strings that each end in CR LF, and turns bitmaps into
 * CPCL graphics data. Most methods format a single command, and the pieces are joined in order,
 * with the "!" header from InitLabel opening a label and PRINT closing it. Text can be sent two
 * ways. Text uses a builtin font. TextViaBitmap has PrintHelper draw the text, then Bitmap packs
 * it into one-bit rows through InstructionHelper and returns a text header plus the raw bytes.
 * InstructionHelper is also used by the PPLE, TSPL and ZPL2 classes, and each one picks its own
 * bit polarity.
 */
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Infrastructure.Validation;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace MiveDor.Cashier.Print.LabelPrinter.Instruction
{
    /// <summary>
    /// CPCL: Comand Programming Comands Language
    /// version: 4.20	April 2013	
    /// Line Termination: 0x0D 0x0A(CR LF)
    /// 
    /// The table below is the list of supported fonts and associated sizes.When a font name is specified followed by a font size entry, a font with a font size that most closely matches the supplied font size will be used.
    /// 0	12x20
    /// 4	16x24
    /// 5	24x32
    /// 6	32x48
    /// 7	32x48 EXPANDED
    /// 8	48x64
    /// 9	48x64 EXPANDED
    /// 10	64x80
    /// 11	64x80 EXPANDED
    /// 12	80x96
    /// 13	80x96 EXPANDED
    /// 
    /// BITMAP scale 可选1和2
    /// </summary>
    public static class CpclInstruction
    {
        #region Constant
        /// <summary>
        /// Every command string produced here ends with this carriage return and line feed pair.
        /// </summary>
        private const string CRLF = "\r\n";
        /// <summary>
        /// Encoding names for the Encoding method, which writes them verbatim after ENCODING.
        /// </summary>
        public const string EncodingUtf8 = "UTF-8";
        public const string EncodingAscii = "ASCII";
        public const string EncodingGB18030 = "GB18030";
        /// <summary>
        /// Font used by Text when the caller passes a null or empty font name.
        /// </summary>
        private const string DefaultBuiltinFont = "0";
        #endregion

        #region Public Method

        /// <param name="offset">index dot (不懂, 一般为0)</param>
        /// <param name="dpiX">dots/inch horizontal</param>
        /// <param name="dpiY">dots/inch vertical</param>
        /// <param name="labelHeight">dots</param>
        /// <param name="printCount">1 is default</param>
        public static string InitLabel(int offset, int dpiX, int dpiY, int labelHeight, int printCount)
        {
            // Fields are space-separated in the order offset, horizontal dpi, vertical dpi, label
            // height, print count; for example InitLabel(0, 200, 200, 240, 1) gives "! 0 200 200
            // 240 1" plus CR LF.
            return string.Format("! {0} {1} {2} {3} {4}{5}", offset, dpiX, dpiY, labelHeight, printCount, CRLF);
        }

        public static string Print()
        {

            return "PRINT" + CRLF;
        }

        /// <param name="encodingName">UTF-8,</param>
        public static string Encoding(string encodingName)
        {
            // The name is appended as given, so passing EncodingGB18030 yields "ENCODING GB18030"
            // plus CR LF.
            return "ENCODING " + encodingName + CRLF;
        }

        public static string Form()
        {
            return "FORM" + CRLF;
        }

        /// <summary>
        /// 文本旋转:顺时针
        /// </summary>
        /// <param name="rotate">0度、90度、180度、270度, 顺时针</param>
        public static string Text(string text, string fontName, int fontSize, int x, int y, int rotate)
        {
            string rotateStr;
            // Only the four right angles map to a command keyword; any other value throws
            // ArgumentException before anything is formatted.
            switch (rotate)
            {
                case 0:
                    rotateStr = "T";
                    break;
                case 90:
                    rotateStr = "T90";
                    break;
                case 180:
                    rotateStr = "T180";
                    break;
                case 270:
                    rotateStr = "T270";
                    break;
                default:
                    throw new System.ArgumentException("参数rotate的值只能是0、90、180、270之一");
            }

            // Example: Text("hello", null, 24, 10, 20, 90) falls back to font 0 and returns "T90 0
            // 24 10 20 hello" plus CR LF, with the text last and unquoted.
            string realFontName = string.IsNullOrEmpty(fontName) ? DefaultBuiltinFont : fontName;
            return string.Format("{0} {1} {2} {3} {4} {5}{6}", rotateStr, realFontName, fontSize, x, y, text, CRLF);
        }

        /// <param name="rotate">0度、90度(顺时针)、180度、270度</param>
        /// <param name="windowsFontName">要生成的windows字体名字(for .ttf)</param>
        /// <param name="totalWidth">bitmap的最大宽度, 一般为纸张宽度</param>
        public static List<byte[]> TextViaBitmap(Encoding instructionEncoding, string text, int x, int y, int fontSize, Common.Enums.FontStyle fontStyle, int rotate, int printerDpi, string windowsFontName, int offsetX, int totalWidth)
        {
            // The encoding is checked before any bitmap is drawn, since Bitmap needs it to encode
            // the CG header.
            ValidationUtil.RequireNotNull(instructionEncoding, "参数instructionEncoding不能为空");

            Bitmap bitmap = null;
            try
            {
                // GenerateTextBitmap may rewrite x and y through ref, so the adjusted position,
                // not the caller's, is what reaches the CG header.
                bitmap = PrintHelper.GenerateTextBitmap(text, ref x, ref y, fontSize, fontStyle, rotate, printerDpi, windowsFontName, offsetX, totalWidth);
                return Bitmap(instructionEncoding, bitmap, x, y);
            }
            finally
            {
                // The bitmap is disposed even if Bitmap throws; the returned list holds only byte
                // arrays, so nothing in it refers to the disposed image.
                if (bitmap != null)
                    bitmap.Dispose();
            }
        }

        /// <summary>
        /// 设置文本放大倍数
        /// </summary>
        public static string SetMag(int xMagnify, int yMagnify)
        {
            return string.Format("SETMAG {0} {1}{2}", xMagnify, yMagnify, CRLF);
        }

        public static string Barcode(bool vertical, int height, int x, int y, string barcode)
        {
            // VB selects the vertical form and B the horizontal one; the symbology is EAN13 when
            // BarcodeUtil accepts the data as EAN-13 and Code 128 otherwise.
            string barcodeType = vertical ? "VB" : "B";
            string barcodeName = BarcodeUtil.IsEAN13(barcode) ? "EAN13" : "128";

            // Example: Barcode(false, 50, 10, 20, "ABC123") gives "B 128 1 1 50 10 20 ABC123" plus
            // CR LF when the data is not EAN-13; the two 1 fields are fixed.
            return string.Format("{0} {1} 1 1 {2} {3} {4} {5}{6}", barcodeType, barcodeName, height, x, y, barcode, CRLF);
        }

        public static string BarcodeText(int fontNumber, int fontSize, int offset)
        {
            return string.Format("BT {0} {1} {2}{3}", fontNumber, fontSize, offset, CRLF);
        }
        public static List<byte[]> Bitmap(Encoding instructionEncoding, Bitmap bitmap, int x, int y)
        {
            int widthInByte;
            byte[] bmpBytes;

            // bitPrintMarkedWithOne = true: 标记为 1 是打印, 标记为 0 为不打印
            InstructionHelper.ConvertBitmapToMonochromaticColorBytes(bitmap, true, out widthInByte, out bmpBytes);

            // Header and raw rows are kept as separate arrays so the binary image data never
            // passes through the text encoding.
            List<byte[]> bitInstructions = new List<byte[]>();
            // The header gives the row width in bytes, not pixels: a 20x10 image gives "CG 3 10 x
            // y " ending in a space, and the image bytes follow directly.
            bitInstructions.Add(instructionEncoding.GetBytes(string.Format("CG {0} {1} {2} {3} ", widthInByte, bitmap.Height, x, y)));
            bitInstructions.Add(bmpBytes); // 图片数据的内部是以 Byte(8 Bit) 为单位

            return bitInstructions;
        }

        public static string Center()
        {
            return "CENTER" + CRLF;
        }

        public static string Left()
        {
            return "LEFT" + CRLF;
        }

        public static string Right()
        {
            return "RIGHT" + CRLF;
        }

        /// <summary>
        /// With no argument this gives "COUNTRY CHINA" plus CR LF.
        /// </summary>
        public static string Contry(string name = "CHINA")
        {
            return "COUNTRY " + name + CRLF;
        }
        #endregion
    }

    /// <summary>
    /// 辅助方法
    /// </summary>
    internal static class InstructionHelper
    {
        /// <summary>
        /// Pixels per output byte; each row is packed eight pixels to a byte, leftmost pixel in the
        /// highest bit.
        /// </summary>
        const int ByteWidth = 8;

        /// <summary>
        /// Packs a bitmap into one bit per pixel, row by row from the top, padding each row to
        /// whole bytes with the not-print bit; dark pixels get the print bit, whose value
        /// bitPrintMarkedWithOne chooses.
        /// </summary>
        public static void ConvertBitmapToMonochromaticColorBytes(Bitmap bitmap, bool bitPrintMarkedWithOne, out int widthInBytes, out byte[] bytes)
        {
            // Rounds up so a partial byte still holds the last pixels: width 20 gives 20/8 = 2.5,
            // so 3 bytes per row with 4 padding bits.
            widthInBytes = (int)System.Math.Ceiling(bitmap.Width / (double)ByteWidth);

            // The array size matches exactly what the loops write: for a 20x10 image, 3 bytes
            // times 10 rows is 30 bytes, and byteIndex ends at 30.
            int pixelCount = widthInBytes * bitmap.Height;
            bytes = new byte[pixelCount];

            int byteIndex = 0;
            // A pixel prints when R+G+B is at most 540 (3 x 180), so white (765) does not print
            // and grey 128,128,128 (384) does; alpha is ignored.
            const int threshold = 180;

            string bitMarked1;
            string bitUnMarked0;
            // With true a printing pixel is bit 1 and padding is 0; with false the values swap, so
            // padding and light pixels become 1.
            if (bitPrintMarkedWithOne)
            {
                bitMarked1 = "1";
                bitUnMarked0 = "0";
            }
            else
            {
                bitMarked1 = "0";
                bitUnMarked0 = "1";
            }

            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int i = 0; i < widthInBytes; i++)
                {
                    // The leading "0" makes a nine-character binary string without changing its
                    // value, so "011000000" still parses to 192.
                    StringBuilder byteSB = new StringBuilder("0");

                    // 计算当前 Byte 中的 Bit
                    // 当bitmap中的像素数不是ByteWidth(8)的足倍数，补不打印的位
                    // 每行都要补齐
                    for (int j = 0; j < ByteWidth; j++)
                    {
                        int realX = i * ByteWidth + j;
                        int realY = y;
                        // Columns past the image width occur only in the last byte of a row and
                        // always get the not-print bit.
                        if (realX >= bitmap.Width)
                        {
                            byteSB.Append(bitUnMarked0);
                            continue;
                        }

                        Color color = bitmap.GetPixel(realX, realY);
                        if (color.R + color.G + color.B > threshold * 3)
                            byteSB.Append(bitUnMarked0);
                        else
                            byteSB.Append(bitMarked1);
                    }

                    // Parsing in base 2 puts the first appended bit, the leftmost pixel, in the
                    // highest bit of the byte.
                    byte byteValue = System.Convert.ToByte(byteSB.ToString(), 2);
                    bytes[byteIndex++] = byteValue;
                }
            }
        }
    }
}
