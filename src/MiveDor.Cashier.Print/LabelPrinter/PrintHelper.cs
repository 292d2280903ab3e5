/*
 * Converts lengths and font sizes between millimetres, inches, typographic points, screen pixels
 * and printer dots, and renders text into bitmaps. Screen DPI is read once in the static
 * constructor and used by the pixel conversions, while the dot conversions take the printer DPI as
 * a parameter. GenerateTextBitmap combines these: it scales a pixel font size to the printer, fits
 * the text into the remaining width and rotates the image, moving the caller's coordinates to
 * match. Two further helpers render control characters visibly for logging.
 */
namespace MiveDor.Cashier.Print.LabelPrinter
{
    using NLog;
    using MiveDor.Cashier.Infrastructure.Extensions;
    using System;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Text;

    public class PrintHelper
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        public const double MmPerInch = 25.4;
        /// <summary>
        /// One typographic point as a fraction of an inch, which is 1/72.
        /// </summary>
        public const double OnePoundInInch = 0.013888888888888888;
        public const int DpiInWpf = 96;
        /// <summary>
        /// These three tune the font size in GenerateTextBitmap: the size is scaled by this value
        /// over the screen DPI, then by printer DPI over 203, then by 0.94.
        /// </summary>
        private const int FineWindowsFontSizeScreenDpi = 192;
        private const int FineWindowsFontSizePrinterDpi = 203;
        private const float FineWindowsFontSizeFactor = 0.94f;
        public const int NORMAL_FONT_DOTS = 24;
        public const double LINE_SPACING_FACTOR = 0.4;
        public const double LineHeight = 1.2;
        public const string DefaultWindowsFont = "Arial";
        public static readonly int DpiX;
        public static readonly int DpiY;

        /// <summary>
        /// Starts both DPI values at 96, then replaces them with the desktop Graphics DPI truncated
        /// to int. Every later pixel conversion uses these fixed values.
        /// </summary>
        static PrintHelper()
        {
            DpiX = DpiInWpf;
            DpiY = DpiInWpf;
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                DpiX = (int) graphics.DpiX;
                DpiY = (int) graphics.DpiY;
            }
        }

        /// <summary>
        /// Common resolutions use whole dots per millimetre: 203 dpi maps to 8 rather than
        /// 203/25.4≈7.99, 300 maps to 12, and 600 maps to 24. Any other DPI uses the exact ratio.
        /// The result is truncated; for example, 40 mm is 320 dots at 203 dpi, and 314.96 at 200
        /// dpi gives 314.
        /// </summary>
        public static int MapMmToDots(int printDpi, double lengthInMm)
        {
            double dotsPerMm;
            if (printDpi == 203)
            {
                dotsPerMm = 8.0;
            }
            else if (printDpi == 300)
            {
                dotsPerMm = 12.0;
            }
            else if (printDpi == 600)
            {
                dotsPerMm = 24.0;
            }
            else
            {
                dotsPerMm = printDpi / MmPerInch;
            }
            return (int) (lengthInMm * dotsPerMm);
        }

        public static int ConvertMmToHundredthInch(int mm)
        {
            // Rounds down; for example, 50 mm is 196.85 hundredths of an inch, which gives 196.
            return Math.Floor(mm / MmPerInch * 100.0).ToInt(0);
        }

        public static int ConvertFontPoundToHundredthInch(int pound)
        {
            // Converts points to hundredths of an inch at 1/72 inch per point, rounding down: 10
            // pt is 13.89, which gives 13.
            return Math.Floor((double) (pound * OnePoundInInch * 100.0)).ToInt(0);
        }

        public static int ConvertMmToPixel(int mm)
        {
            // Uses the screen DpiX from the static constructor; for example, 25 mm at 96 dpi is
            // about 94.5 pixels before ToInt.
            return ((mm / MmPerInch) * DpiX).ToInt(0);
        }

        public static int ConvertPixelToHundredthInch(int pixel)
        {
            // Reverses the pixel conversion against DpiX: 96 pixels at 96 dpi give 100.
            return ((pixel) / ((double) DpiX) * 100.0).ToInt(0);
        }

        /// <summary>
        /// Maps a point on the design canvas to printer dots by proportion, with the canvas length
        /// standing for the whole paper length. With a 400-pixel canvas, 50 mm paper and 203 dpi,
        /// the paper is 399.6 dots, so pixel 200 lands on dot 199.
        /// </summary>
        public static Tuple<int, int> ComputePrintPosition(int printDpi, int cavasWidth, int cavasHeight, int paperWidth, int paperHeight, int pixelX, int pixelY)
        {
            int positionX = MeasureInPaper(printDpi, pixelX, cavasWidth, paperWidth);
            int positionY = MeasureInPaper(printDpi, pixelY, cavasHeight, paperHeight);
            return Tuple.Create<int, int>(positionX, positionY);
        }

        private static int MeasureInPaper(int printDpi, int pixelLength, int pixelCavasLength, int paperLengthInMM)
        {
            // Uses the exact dpi/25.4 ratio, not the whole-number rates of MapMmToDots, and
            // truncates the result.
            double paperLengthInDots = (printDpi / MmPerInch) * paperLengthInMM;
            return (int) ((((double) pixelLength) / pixelCavasLength) * paperLengthInDots);
        }

        public static int GetFontDots(double fontSize)
        {
            // Returns twice the integer font size; for example, 12 gives 24.
            return (fontSize.ToInt(0) * 2);
        }

        public static float ConvertFontSizePixelToPound(double fontSizeInPx)
        {
            // Converts pixels at 96 per inch to points: 16 px is 1/6 inch, which is 12 pt.
            return (float) ((((fontSizeInPx / 96.0) / OnePoundInInch)));
        }

        public static float ConvertFontSizePixelToMm(double fontSizeInPx)
        {
            // 96 px is one inch, so it maps to 25.4 mm.
            return (float) (fontSizeInPx / 96.0 * MmPerInch);
        }

        public static int GetFontMultiplication(double fontSizePixel)
        {
            // Rounds up to whole multiples of 12 pixels: 12 gives 1, 13 gives 2, and 0 gives 0.
            return (int) Math.Ceiling((double) (((fontSizePixel) / 12.0)));
        }

        /// <summary>
        /// Draws text in black on white into a bitmap sized to the measured text. The text is cut
        /// to fit the space between x, less offsetX, and totalWidth. After a 90, 180 or 270 degree
        /// turn, it shifts x and y by the rotated size and clamps both at 0, so callers must use
        /// the updated coordinates. The caller must dispose the returned bitmap. A totalWidth of
        /// zero or less throws.
        /// </summary>
        public static Bitmap GenerateTextBitmap(string text, ref int x, ref int y, int fontSizePixel, MiveDor.Cashier.Common.Enums.FontStyle fontStyle, int rotate, int printerDpi, string windowsFontName, int offsetX, int totalWidth)
        {
            if (totalWidth <= 0)
            {
                throw new MiveDor.Cashier.Infrastructure.ExceptionHandling.ServiceException("纸张总宽度参数必须大于0");
            }
            int width, height;
            float fontSizePound = ConvertFontSizePixelToPound(fontSizePixel);
            // An empty or null font name falls back to Arial.
            string family = string.IsNullOrEmpty(windowsFontName) ? "Arial" : windowsFontName;
            Font font;
            string output = "";
            using (Graphics graph = Graphics.FromHwnd(IntPtr.Zero))
            {
                // Scales the point size by 192 over the screen DPI and by printer DPI over 203,
                // then by 0.94. On a 96 dpi screen with a 203 dpi printer, 24 px is 18 pt, which
                // becomes 36 and then 33.84. The Font constructor reads this float in points.
                float suitableFontSizePixel = (float)( ( (float)(fontSizePound) * FineWindowsFontSizeScreenDpi / graph.DpiX * (printerDpi / 203f)));
                suitableFontSizePixel *= FineWindowsFontSizeFactor;
                font = new Font(family, suitableFontSizePixel, fontStyle == MiveDor.Cashier.Common.Enums.FontStyle.BOLD ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
               
                // The width still free to the right of the text start; for example, totalWidth
                // 400, x 350 and offsetX 0 leave 50.
                var leftTotalSpace = totalWidth - (x - offsetX);
                if (leftTotalSpace > 0)
                {
                    //计算文本区域大小：如果某个字符的宽度超过整个剩余区域，该字符会被截断
                    var format = new StringFormat(StringFormatFlags.NoWrap)
                    {
                        Trimming = StringTrimming.Character
                    };
                    // NoWrap keeps the text on one line, so MeasureString reports how many
                    // characters fit across. The 300 height is only a bound for that single line.
                    SizeF layoutSize = new SizeF(leftTotalSpace, 300);
                    int charactersFitted, linesFilled;
                    var tsize = graph.MeasureString(text, font, layoutSize, format, out charactersFitted, out linesFilled);
                    width = Math.Max((int)tsize.Width, 1);
                    height = Math.Max((int)tsize.Height, 1);

                    // When fewer characters fit than the text holds, only the leading fitted part
                    // is drawn into the measured bitmap.
                    if (charactersFitted < text.Length)
                    {
                        output = text.Substring(0, charactersFitted);
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug($"由于剩余横向空间不足，文本[{ text}]只截取前{ charactersFitted}个字符[{ output}]");
                        }
                    }
                    else
                    {
                        output = text;
                    }
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug($"MeasureString==> text={text} fontSizePixel={fontSizePixel} convert to fontSizePound={fontSizePound}, suitableFontSizePound={suitableFontSizePixel}. Graphics's dpiX={graph.DpiX}, dpiY={graph.DpiY}。Measured size: width={tsize.Width}, height:{tsize.Height}");
                    }
                }
                else
                {
                    // With no space left, a 1×1 bitmap is produced and output stays empty, so
                    // nothing visible is drawn.
                    width = 1;
                    height = 1;
                    _logger.Warn($"由于横向空间无法再容下任何一个字符，当前文本[{text}]被忽略");
                }
            }
            Bitmap bitmap = new Bitmap(width, height);
            try
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // Fills the bitmap white first, because a new Bitmap starts transparent.
                    graphics.FillRectangle(new SolidBrush(Color.White), new RectangleF(0f, 0f, bitmap.Width, bitmap.Height));
                    Brush brush = new SolidBrush(Color.Black);
                    graphics.DrawString(output, font, brush, new PointF(0f, 0f));

                    // A 90-degree turn makes the new width the old height, so x moves left by the
                    // height. A 180-degree turn moves x left by the width. A 270-degree turn moves
                    // x left by the height and y up by the width. For example, text 100 wide and
                    // 20 high at x 50 turned 90 degrees ends at x 30.
                    if (rotate == 90)
                    {
                        bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        x = x - height;
                    }
                    else if (rotate == 180)
                    {
                        bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        x = x - width;
                    }
                    else if (rotate == 270)
                    {
                        bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        x = x - height;
                        y = y - width;
                    }
                    // Negative coordinates are clamped to the label edge.
                    if (x < 0)
                    {
                        x = 0;
                    }
                    if (y < 0)
                    {
                        y = 0;
                    }
                    return bitmap;
                }
            }
            catch
            {
                bitmap?.Dispose();  //发生异常时释放资源，否则不需要关闭资源
                throw;
            }
        }

        public static bool IsPrintableChar(char c)
        {
            // CR and LF count as printable, so line breaks survive; every other control character
            // does not.
            return ((c == '\r') || (c == '\n')) || !char.IsControl(c);
        }

        /// <summary>
        /// Copies printable characters and writes the others as 0x plus uppercase hex; for example,
        /// ESC (27) becomes "0x1B". Null input returns null.
        /// </summary>
        public static string GetHumanReadableTextFailureWithHex(string sourceText)
        {
            if (sourceText == null)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            foreach (char ch in sourceText)
            {
                if (IsPrintableChar(ch))
                {
                    builder.Append(ch);
                }
                else
                {
                    builder.Append("0x").Append(((int)ch).ToString("X2"));
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Works like the hex variant, but writes the decimal code in angle brackets; for example,
        /// 27 becomes "&lt;27&gt;".
        /// </summary>
        public static string GetHumanReadableTextFailureWithAscii(string sourceText)
        {
            if (sourceText == null)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            foreach (char ch in sourceText)
            {
                if (IsPrintableChar(ch))
                {
                    builder.Append(ch);
                }
                else
                {
                    builder.Append("<").Append((int) ch).Append(">");
                }
            }
            return builder.ToString();
        }
    }
}
