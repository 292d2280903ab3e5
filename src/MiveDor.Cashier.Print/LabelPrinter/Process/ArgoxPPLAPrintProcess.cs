/*
 * Prints labels through the native Argox PPLA library. It opens the first enumerated USB printer,
 * configures media and label size once, then builds each row in printer memory and prints it when
 * the row ends. Every coordinate is scaled by CoordinateFactor, and y is also measured from the
 * label's opposite edge.
 */
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.DLL.ImportDLL;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Print.LabelPrinter.Model;
using System.IO;
using System.Text;

namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    /// <summary>
    /// 立象打印机程序库 A、B实现
    /// </summary>
    public class ArgoxPPLAPrintProcess : AbstractLabelPrintProcess
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private const string sznop1 = "nop_front\r\n";
        private const string sznop2 = "nop_middle\r\n";
        // Define memory storage
        private const int StorageModeRam = 1;
        private const double CoordinateFactor = 1.230263157894737;

        public ArgoxPPLAPrintProcess(PrintData printData) : base(printData)
        {
        }

        public override bool Open()
        {
            // A buffer length of 0 or less is treated as no USB printer attached.
            var ret = ArgoxPPLA_Dll.A_GetUSBBufferLen();
            if (ret <= 0)
            {
                throw new ServiceException(ErrorCode.PrinterLabelConnectError);
            }

            var arrlkh = new byte[128];
            ret = 128;
            int intlkh1;
            intlkh1 = 128;
            var bufferlkh = new byte[intlkh1];
            var buffername = new byte[intlkh1];
            ArgoxPPLA_Dll.A_EnumUSB(arrlkh);
            // Device 1 is queried; intlkh1 comes back as the name length, so only that many bytes
            // of buffername are decoded as ASCII.
            ArgoxPPLA_Dll.A_GetUSBDeviceInfo(1,bufferlkh,ref ret, buffername, ref intlkh1);

            int num;
            num = ArgoxPPLA_Dll.A_CreatePrn(12, encAscII.GetString(buffername, 0, intlkh1));
            // Any non-zero result from A_CreatePrn throws, so Open never returns false.
            if (num != 0)
            {
                throw new ServiceException(ErrorCode.PrinterLabelConnectError);
            }

            return true;
        }

        private Encoding encAscII = Encoding.ASCII;

        public override void Close()
        {
            ArgoxPPLA_Dll.A_ClosePrn();
        }

        public override void InitDevice(int paperWidth, PrintData printData)
        {
            ArgoxPPLA_Dll.A_Set_Unit('m');
            
            // Continuous media gets setting 2 and sensor mode 'r'; every other media type gets 1
            // and 'e'.
            ArgoxPPLA_Dll.A_Set_Syssetting(printData.PaperMedia == LabelPaperMedia.Continuous ? 2 : 1, 0, 0, 0, 0);
            ArgoxPPLA_Dll.A_Set_Sensor_Mode(printData.PaperMedia == LabelPaperMedia.Continuous ? 'r': 'e', 0);
            // Width and row gap are passed times ten: a 95 mm total width and a 2.5 mm row gap
            // become 950 and 25.
            ArgoxPPLA_Dll.A_Set_LabelForSmartPrint(paperWidth * 10, (printData.rowSpace * 10).ToInt());
            ArgoxPPLA_Dll.A_Set_ProcessDlg(0);
        }

        public override void OnEachLabelBegin(LabelPrintContentObject label)
        {
            // Deleting all stored graphics and clearing memory before each row drops the previous
            // row's text images, whose names restart at IMG0.
            ArgoxPPLA_Dll.A_Del_Graphic(1, "*");
            ArgoxPPLA_Dll.A_Clear_Memory();
        }

        public override void OnEachLabelEnd(LabelPrintContentObject label)
        {
            ArgoxPPLA_Dll.A_Print_Out(1, 1, 1,1);
        }


        public override void PrintBarcode(LabelPrintContent item, int x, int y)
        {
            var convertedRoateAngle = this.ConvertToRotate(item.roateAngle);
            var barcode = item.data;
            var schema = FitBarcodeStandard(barcode, barcodeIn =>
            {
                // EAN-13 codes keep only their first 12 characters and use standard F; only the
                // first character of Standard reaches the library.
                return new BarcodeSchema()
                {
                    Narrow = 2,
                    Wide = 2,
                    Standard = "F",
                    FinalBarcode = barcodeIn.Substring(0, 12)
                };
            }, barcodeIn =>
            {
                return new BarcodeSchema()
                {
                    Narrow = 1,
                    Wide = 1,
                    Standard = "E",
                    FinalBarcode = barcodeIn
                };
            }, barcodeIn =>
            {
                return new BarcodeSchema()
                {
                    Narrow = 2,
                    Wide = 2,
                    Standard = "E",
                    FinalBarcode = barcodeIn
                };
            });
            var barcodeHeightInDots = PrintHelper.MapMmToDots(this.Data.printDpi, item.barCodeHeight);
            // MapY gets the barcode height, so the value sent is label height − y − barcode
            // height, scaled.
            ArgoxPPLA_Dll.A_Prn_Barcode(this.MapX(x), this.MapY(y, barcodeHeightInDots), convertedRoateAngle, schema.Standard[0],
                schema.Narrow, schema.Wide, barcodeHeightInDots, 'N',
                0, schema.FinalBarcode);
        }

        public override void PrintBitmap(LabelPrintContent item, int x, int y)
        {
            if (item.data.IsNotNullAndEmpty())
            {
                if (File.Exists(item.data))
                {
                    // Only files whose extension reads bmp are accepted and others throw
                    // ServiceException, while empty data or a missing file is silently skipped.
                    if (FileUtil.GetFileExtension(item.data) != "bmp")
                    {
                        throw new ServiceException("当前打印机仅支持BMP格式的图片，请重新上传");
                    }

                    ArgoxPPLA_Dll.A_Get_Graphic_ColorBMP(MapX(x), MapY(y, item.contentHeight), 1, 'b', item.data);
                }
            }
        }

        public override void PrintText(LabelPrintContent item, int x, int y, int offsetDotsX)
        {
            var convertedRoateAngle = this.ConvertToRotate(item.roateAngle);
            var convertedFontWeight = this.GetFontWeight(item.fontSizeStyle);
            // Font height used only for positioning, 24 dots per 12 units of font size: a size of
            // 9 gives 18.
            var fontHeightDots = (item.fontSize / 12.0 * 24).ToInt();

            var mappedX = this.MapX(x);
            var mappedY = this.MapY(y, fontHeightDots);

            var fontDotsSize = PrintHelper.GetFontDots(item.fontSize);

            // The size sent to the library is 1.3 times GetFontDots, so 24 becomes about 31.
            var extendedFontDotsSize = (fontDotsSize * 1.3).ToInt();

            // 字体高度是否需要在此增加dots？目前来看效果不错，不需要额外增加高度。

            var fitedText = FitTextToPaper(item.data, x, fontDotsSize, offsetDotsX);

            // The text is sent as UTF-8 bytes after FitTextToPaper, which works on the unscaled x
            // and the unenlarged font dots.
            var bytes = Encoding.UTF8.GetBytes(fitedText);

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug(
                    $"PPLA--A_Prn_Text_TrueType_Uni: x={x}(mapped={mappedX}), y={y}(mapped={mappedY}), text={item.data}, fontDots={extendedFontDotsSize}, rotate={convertedRoateAngle}, fontWeight={convertedFontWeight}");
            }

            int ret = ArgoxPPLA_Dll.A_Prn_Text_TrueType_Uni(mappedX, mappedY,
                extendedFontDotsSize, "Arial", convertedRoateAngle, convertedFontWeight, 0, 0,
                0, GenerateUniqueImageName(), bytes, 3, 1);
        }

        /// <summary>
        /// Maps 90, 180 and 270 degrees to 2, 3 and 4; any other angle, including 0, gives 1.
        /// </summary>
        private int ConvertToRotate(int roateAngle)
        {
            switch (roateAngle)
            {
                case 90:
                    return 2;
                case 180:
                    return 3;
                case 270:
                    return 4;
                default:
                    return 1;
            }
        }

        private int GetFontWeight(FontStyle fontStyle)
        {
            return fontStyle == FontStyle.Normal ? 800 : 900;
        }

        // 换算y坐标
        private int MapY(int y, int contentHeight)
        {
            // Label height in dots minus y minus the content height, then scaled, e.g. 240 − 50 −
            // 24 = 166 before scaling.
            int result = ((PrintHelper.MapMmToDots(this.Data.printDpi, this.Data.height) - y - contentHeight) *
                          ArgoxPPLAPrintProcess.CoordinateFactor).ToInt();

            // Content reaching past the label's height gives a negative value, which is clamped to
            // 0 with a warning.
            if (result < 0)
            {
                _logger.Warn($"计算出的y值小于0，修正为0；原始y={y}, contentHeight={contentHeight},CoordinateFactor={ArgoxPPLAPrintProcess.CoordinateFactor}");
                result = 0;
            }

            return result;
        }

        // 换算x坐标
        private int MapX(int x)
        {
            return (x * ArgoxPPLAPrintProcess.CoordinateFactor).ToInt();
        }
    }
}
