/*
 * Builds ZPL II command fragments as strings with no separators or line endings; a label opens
 * with StartLabel's ^XA and closes with EndLabel's ^XZ. Barcode and Bitmap each combine several
 * fragments into one field: position, command, data and field separator. Bitmap packs the image
 * through InstructionHelper with dark pixels as 1 bits, stores it on the printer as a named GRF
 * graphic in hex, then recalls that name at the given position. TextViaBitmap feeds a rendered
 * text image into the same path.
 */
using System.Text;
using System.Drawing;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Print.LabelPrinter.Instruction
{
    public static class ZPL2Instruction // Zebra Program Language Two
    {
        public static string StartLabel()
        {
            return "^XA";
        }

        public static string EndLabel()
        {
            return "^XZ";
        }

        public static string Direction(string rotate="N")
        {
            return "^PO" + rotate;
        }

        public static string ThermalMode(string mode)
        {
            return "^MT" + mode;
        }

        public static string PaperType(string type, int markedPaperOffset = 0)
        {
            return string.Format("^MN{0},{1}", type, markedPaperOffset);
        }

        public static string SetLengthUnit(string unit)
        {
            return "^MU" + unit;
        }

        /// <param name="allign">对口方式</param>
        public static string Rotate(string rotate, int allign)
        {
            return string.Format("^FW{0},{1}", rotate, allign);
        }

        public static string FieldPosition(int x, int y)
        {
            return string.Format("^FO{0},{1}", x, y);
        }

        public static string FieldData(string data)
        {
            return "^FD" + data;
        }

        public static string FieldSeparate()
        {
            return "^FS";
        }

        public static string Barcode(string barcodeData, int x, int y, int heightDots, string rotate)
        {
            // EAN-13 data selects ^BE and anything else ^BC; for example Barcode("ABC", 10, 20,
            // 50, "N") gives "^FO10,20^BCN,50,Y,N^FDABC^FS" when the data is not EAN-13.
            string codeType = BarcodeUtil.IsEAN13(barcodeData) ? "E" : "C";
            StringBuilder sb = new StringBuilder();
            sb.Append(FieldPosition(x, y));
            sb.Append(string.Format("^B{0}{1},{2},Y,N", codeType, rotate, heightDots));
            sb.Append(FieldData(barcodeData));
            sb.Append(FieldSeparate());
            return sb.ToString();
        }

        /// <summary>
        /// Adds an image to printer image storage.
        /// </summary>
        public static string DownloadImage(string fileName, int totalBytes, int widthInBytes, string hexImageData)
        {
            return string.Format("~DGR:{0}.GRF,{1},{2},{3}", fileName, totalBytes, widthInBytes, hexImageData);
        }

        public static string Bitmap(Bitmap bitmap, int x, int y, string imageName)
        {
            int widthInBytes;
            byte[] imgBytes;
            // in ZPL2 bitPrintMarkedWithOne should be true;
            InstructionHelper.ConvertBitmapToMonochromaticColorBytes(bitmap, true, out widthInBytes, out imgBytes);

            StringBuilder instructionSB = new StringBuilder();
            // Total bytes equals widthInBytes times height, so a 20x10 image gives
            // "~DGR:name.GRF,30,3," followed by the hex data.
            instructionSB.Append(DownloadImage(imageName, imgBytes.Length, widthInBytes, imgBytes.ToHexString(true)));
            // ^IMR recalls the graphic under the same imageName just stored, drawn at the ^FO
            // position and closed by ^FS.
            instructionSB.Append(FieldPosition(x, y)).Append("^IMR:" + imageName + ".GRF").Append(FieldSeparate());

            return instructionSB.ToString();
        }

        public static string TextViaBitmap(Encoding instructionEncoding, string text, int x, int y, int fontSize, Common.Enums.FontStyle fontStyle, int rotate, int printerDpi, string windowsFontName, int offsetX, int totalWidth, string imageName)
        {
            ValidationUtil.RequireNotNull(instructionEncoding, "参数instructionEncoding不能为空");

            Bitmap bitmap = null;
            try
            {
                bitmap = PrintHelper.GenerateTextBitmap(text, ref x, ref y, fontSize, fontStyle, rotate, printerDpi, windowsFontName, offsetX, totalWidth);
                // GenerateTextBitmap can move x and y through ref, and the moved values position
                // the image.
                return Bitmap(bitmap, x, y, imageName);
            }
            finally
            {
                if (bitmap != null)
                    bitmap.Dispose();
            }
        }

        public static string Clear()
        {
            return "~EG";
        }

        public static string RerverseMode(string yesNo)
        {
            return "^LR" + yesNo;
        }

        public static string Density(int value)
        {
            // The format pads to two digits, so Density(8) gives "~SD08".
            return string.Format("~SD{0:00}", value);
        }

        public static string PaperWidth(int widthInDots)
        {
            return string.Format("^PW{0}", widthInDots);
        }
    }
}
