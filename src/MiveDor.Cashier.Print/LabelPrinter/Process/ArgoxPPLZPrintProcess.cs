/*
 * Drives an Argox label printer with the PPLZ command set through BarcodePrinter_API, measuring
 * everything in printer dots. InitDevice registers a PPLZ emulation on the BarcodePrinter that the
 * base Open creates, then sets units, print width, media and orientation. The print methods append
 * barcode, stored-graphic and text-as-graphic commands to that emulation, and OnEachLabelEnd sends
 * the print-out command that releases the label. All of these methods share the _pplz field, so
 * InitDevice must run before any of them.
 */
using System;
using System.IO;
using System.Linq;
using BarcodePrinter_API;
using BarcodePrinter_API.Comm;
using BarcodePrinter_API.Emulation;
using BarcodePrinter_API.Emulation.PPLZ;
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Print.LabelPrinter.Model;

namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    public class ArgoxPPLZPrintProcess : ArgoxPrintProcess
    {
        /// <summary>
        /// 日志记录器
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Created by InitDevice and null until then, so any print call made before it would fail
        /// on a null reference.
        /// </summary>
        private PPLZ _pplz;

        public ArgoxPPLZPrintProcess(PrintData printData)
            : base(printData)
        {
        }

        public override void InitDevice(int paperWidth, PrintData printData)
        {
            //使用PPLZ指令
            _pplz = new PPLZ();
            // BarcodePrinter is only assigned in the base Open, so Open has to run before this
            // call.
            BarcodePrinter.AddEmulation(_pplz);
            //使用dots
            _pplz.SetUtil.SetUnit(PPLZUnitType.Dots);
            //使用dots指定纸张页面宽度, 默认单位为dots
            var printWidthDots = PrintHelper.MapMmToDots(Data.printDpi, paperWidth);
            //页面宽度
            _pplz.SetUtil.SetPrintWidth(printWidthDots);

            // Only two media values change the media type. An unknown ticket uses thermal transfer
            // with a backfeed of 30, tape uses direct thermal, and any other value leaves the
            // printer's own setting as it is.
            if (printData.PaperMedia == LabelPaperMedia.UnknownTicket)
            {
                _pplz.SetUtil.SetMediaType(PPLZMediaType.Thermal_transfer);
                _pplz.SetUtil.SetBackfeed(30);
            }
            else if (printData.PaperMedia == LabelPaperMedia.Tape)
            {
                _pplz.SetUtil.SetMediaType(PPLZMediaType.Direct_thermal);
            }

            // The orientation flag is true only for PrintDirection.Reverse; every other direction
            // prints unflipped.
            _pplz.SetUtil.SetOrientation(printData.PrintDirection == PrintDirection.Reverse);
        }

        public override void OnEachLabelBegin(LabelPrintContentObject label)
        {
        }

        /// <summary>
        /// Runs after a label's contents have been queued: the print-out command is set for a
        /// single copy and then flushed to the device.
        /// </summary>
        public override void OnEachLabelEnd(LabelPrintContentObject label)
        {
            int copiesCount = 1;
            //打印模式1：即打印后退纸模式；禁止打印后退纸模式1；打印后退纸模式0；剥离模式1：即剥离模式，如果碳带式打印机：碳带锯齿变换/可变的控制（保留指令）
            //打印完，执行后退纸
            _pplz.SetUtil.SetPrintOut(1, 0, copiesCount, false);
            _pplz.IOUtil.PrintOut(); //输出
        }


        public override void PrintBarcode(LabelPrintContent item, int x, int y)
        {
            // Barcode height arrives in millimetres and is converted to dots at the configured
            // DPI, matching the dot unit chosen in InitDevice.
            var barcodeHeightDots = PrintHelper.MapMmToDots(Data.printDpi, item.barCodeHeight);

            var text = item.data;
            //不转码
            var bytes = BarcodePrinter.GetEncoding().GetBytes(text);

            // Three candidate schemas are handed to the base FitBarcodeStandard: EAN-13 with
            // narrow 2 and wide 3, and Code 128 with either 1/1 or 2/3. The schema it returns
            // supplies the module widths, the symbology name and the final barcode text.
            var barcode = FitBarcodeStandard(text,
                barcodeIn => new BarcodeSchema
                {
                    Narrow = 2,
                    Wide = 3,
                    Standard = "EAN_13",
                    FinalBarcode = barcodeIn
                },
                barcodeIn => new BarcodeSchema
                {
                    Narrow = 1,
                    Wide = 1,
                    Standard = "Code_128",
                    FinalBarcode = barcodeIn
                },
                barcodeIn => new BarcodeSchema
                {
                    Narrow = 2,
                    Wide = 3,
                    Standard = "Code_128",
                    FinalBarcode = barcodeIn
                });

            // The symbology travels as a string and is parsed by name into PPLZBarCodeType. The
            // schema's final text, not the original item.data, is encoded with the printer's
            // encoding and sent.
            _pplz.BarcodeUtil.PrintOneDBarcode(x, y,
              ConvertToRotate(item.roateAngle),
              barcode.Narrow,
              barcode.Wide,
              barcodeHeightDots,
              EnumUtil.Parse(barcode.Standard, default(PPLZBarCodeType)),
              1,
              BarcodePrinter.GetEncoding().GetBytes(barcode.FinalBarcode),
              Y, N, N, N, N
            );
        }

        /// <inheritdoc />
        public override void PrintBitmap(LabelPrintContent item, int x, int y)
        {
            // Nothing is printed when the path is empty or the file is absent, and no warning is
            // logged in that case.
            if (item.data.IsNotNullAndEmpty() && File.Exists(item.data))
            {
                var imageName = GenerateImageName();
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug($"PPLZ打印图片，imageName：{imageName}, x={x}, y={y}");
                }
                // The image is uploaded to permanent storage under the generated name and then
                // recalled at the target point, so both calls must use the same name.
                _pplz.GraphicsUtil.StoreGraphic(item.data, PPLZStorage.Permanent_storage, imageName);
                _pplz.GraphicsUtil.PrintStoreGraphic(x, y, PPLZStorage.Permanent_storage, imageName, 1, 1);//不要在后面加rowYAdd，否则将换行
            }
        }


        /// <inheritdoc />
        public override void PrintText(LabelPrintContent item, int x, int y, int offsetDotsX)
        {
            // Text is not sent as printer font commands; it is rendered into a stored graphic and
            // placed the same way as bitmaps.
            var imageName = GenerateImageName();
            // The item's font size is scaled through the base GetFontSize before it is passed as
            // the Arial size.
            var fontSize = GetFontSize(item.fontSize);

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($"PPLZ以图片方式打印文本，imageName：{imageName}, 内容：{item.data}, x={x}, y={y}");
            }
            //字体、字号、加粗、是否斜体、是否下划线、是否反色、储存区域类型、储存区域名称、文字内容
            _pplz.TextUtil.StoreTextGraphic("Arial", fontSize, item.fontSizeStyle == FontStyle.Bold, false, false, false, PPLZStorage.Permanent_storage, imageName, item.data);
            _pplz.GraphicsUtil.PrintStoreGraphic(x, y, PPLZStorage.Permanent_storage, imageName, 1, 1);
        }

        #region   私有方法

        /// <summary>
        /// 得到旋转角度
        /// </summary>
        /// <param name="roateAngle"></param>
        /// <returns></returns>
        private PPLZOrient ConvertToRotate(int roateAngle)
        {
            // Only exactly 90, 180 and 270 map to a rotation; any other value, such as 360, 45 or
            // a negative angle, prints unrotated.
            switch (roateAngle)
            {
                case 90:
                    return PPLZOrient.Rotate_90;
                case 180:
                    return PPLZOrient.Rotate_180;
                case 270:
                    return PPLZOrient.Rotate_270;
                default:
                    return PPLZOrient.Rotate_0;
            }
        }

        #endregion
    }
}
