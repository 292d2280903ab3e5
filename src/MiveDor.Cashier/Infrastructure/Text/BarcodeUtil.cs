/*
 * Validates EAN-13 codes and renders barcode bitmaps with Spire.Barcode. Content that passes
 * IsEAN13 is drawn as EAN13, and anything else as Code128 with different DPI, margins and height
 * split. The rendered image then has surplus white rows cut from its bottom.
 */
using System;
using Spire.Barcode;
using MiveDor.Cashier.Infrastructure.Extensions;
using System.Drawing;
using System.Drawing.Text;
using MiveDor.Cashier.Infrastructure.Helper;

namespace MiveDor.Cashier.Infrastructure.Text
{
    public static class BarcodeUtil
    {
        public const int Ean13CodeLength = 13;


        /// <summary>
        /// 根据条码的形式来判断数据合法性
        /// </summary>
        /// <param name="code">条码</param>
        /// <returns></returns>
        public static bool IsEAN13(string code)
        {
            // Checks run in order: null or empty, length 13, IsNumber, then the last digit is
            // compared with the checksum of the first twelve.
            if (code.IsNullOrEmpty() || code.Length != Ean13CodeLength || !code.IsNumber()) return false;
            var effective = ComputeEAN13Checksum(code);
            var codeValue = code[code.Length - 1].ToString().ToInt();
            return codeValue == effective;
        }

        public static int ComputeEAN13Checksum(string code)
        {
            // Null or empty gives -1, which never equals a digit. Non-empty input shorter than
            // twelve characters throws on the indexing below.
            if (code.IsNullOrEmpty())
                return -1;
            var total = 0;
            var mul = 0;
            var pos = 0;
            // Over the first twelve digits, even indexes count once and odd indexes three times.
            // Example: 400638133393 gives 4+0+3+1+3+9=20 and 3×(0+6+8+3+3+3)=69, so pos is 89. The
            // last digit is 9, so the check digit is 10−9=1.
            for (var i = 0; i < Ean13CodeLength - 1; i++)
            {
                var codeValue = code[i].ToString().ToInt();
                if ((i % 2) == 0)
                    total += codeValue;
                else
                    mul += codeValue;
            }
            pos = (mul * 3) + total;
            var tmp = pos.ToString();
            // This takes the last decimal digit of pos, which equals pos % 10. A last digit of 0
            // yields check digit 0 rather than 10.
            var Item = Convert.ToInt32(tmp.Substring(tmp.Length - 1, 1));
            if (Item != 0)
                return 10 - Item;
            else
                return 0;
        }

        /// <summary>
        /// Same as GeneratePrintingBarcode, but in pixels instead of the default points.
        /// </summary>
        public static Bitmap GeneratePixelBarcode(string content, int height, bool showBarcodeText = true)
        {
            return GeneratePrintingBarcodeAdaptiveInternal(content, height, showBarcodeText, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// 生成可打印的条码图片
        /// </summary>
        /// <param name="content"></param>
        /// <param name="height"></param>
        /// <param name="showBarcodeText"></param>
        /// <returns></returns>
        public static Bitmap GeneratePrintingBarcode(string content, int height, bool showBarcodeText = true)
        {
            return GeneratePrintingBarcodeAdaptiveInternal(content, height, showBarcodeText);
        }


        private static Bitmap GeneratePrintingBarcodeAdaptiveInternal(string content, int height, bool showBarcodeText = true, GraphicsUnit graphicsUnit = GraphicsUnit.Point)
        {
            int dpi, imageHeight, barHeight;
            BarCodeType type;
            int leftMargin, rightMargin;
            // EAN13 keeps the bars at height and adds 12 to the image for the text. Code128 keeps
            // the image at height and takes 12 from the bars, with 1 as the minimum. For height
            // 50, EAN13 gives a 62 image with 50 bars and Code128 a 50 image with 38 bars; for
            // height 10, Code128 bars are 1.
            if (BarcodeUtil.IsEAN13(content))
            {
                type = BarCodeType.EAN13;
                dpi = 96;
                barHeight = height;
                imageHeight = barHeight + 12;
                leftMargin = 8;
                rightMargin = 8;
            }
            else
            {
                type = BarCodeType.Code128;
                dpi = 110;//宽度有关
                imageHeight = height;
                barHeight = imageHeight > 12 ? imageHeight - 12 : 1;
                leftMargin = 2;
                rightMargin = 2;
            }
            var barcodeGenerator = new BarCodeGenerator(new BarcodeSettings()
            {
                Type = type,
                WideNarrowRatio = 1,
                Data = content,
                DpiX = dpi,
                DpiY = dpi,
                ShowText = showBarcodeText,
                ShowTextOnBottom = true,
                Unit = graphicsUnit,
                BarHeight = barHeight,
                ImageHeight = imageHeight,
                AutoResize = true,//自动缩放
                TextRenderingHint = TextRenderingHint.AntiAliasGridFit,//为解决省略号问题
                LeftMargin = leftMargin,
                RightMargin = rightMargin,
            });

            // The generator's image is trimmed before return, and the trimmed bitmap is the one
            // the caller owns.
            return TrimRoundedWhiteSpace(barcodeGenerator.GenerateImage() as Bitmap);
        }

        /// <summary>
        /// 消除图像上方的圆角的白色
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        private static Bitmap TrimRoundedWhiteSpace(Bitmap bitmap)
        {
            int height = 0, width = 0;

            // Counts fully white rows upward from the bottom and stops at the first row with any
            // non-white pixel. Row 0 is never examined. Example: a 70-row image with 10 white
            // bottom rows gives height 10, less 3, so 7 rows are cut and 63 remain.
            for (int y = bitmap.Height - 1; y > 0; y--)
            {
                var hasOtherColor = false;
                for (int x = 0; x < bitmap.Width; x++)
                {
                    if (!IsWhiteColor(bitmap.GetPixel(x, y)))
                    {
                        hasOtherColor = true;
                        break;
                    }
                }
                if (hasOtherColor) break;

                height++;
            }
            height -= 3; //猜测底部还有3行白像素
            if (height < 0) height = 0;
            width = 0;

            // width stays 0, so the full width is kept and only bottom rows are cut. When cropping
            // happens, the source bitmap is disposed and the copy is returned; otherwise the
            // source itself is returned.
            if (height > 0 || width > 0)
            {
                var rect = new Rectangle(0, 0, bitmap.Width - width, bitmap.Height - height);
                var result = bitmap.Clone(rect, bitmap.PixelFormat);
                bitmap.Dispose();
                return result;
            }
            else
            {
                return bitmap;
            }
        }


        private static bool IsWhiteColor(Color color)
        {
            // Only exact white counts. Near-white anti-aliased pixels stop the row scan as
            // content.
            return color.R == 255 && color.G == 255 && color.B == 255;
        }
    }
}
