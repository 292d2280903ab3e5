/*
 * Prints labels through the BarcodePrinter_API PPLB emulation. InitDevice creates the emulation
 * and sets print width, media handling and orientation, and each row is built in the image buffer
 * and sent when the row ends. Text is rendered into a stored graphic and placed like an image, and
 * coordinates are passed through without scaling.
 */
using System.IO;
using BarcodePrinter_API.Emulation.PPLB;
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Print.LabelPrinter.Model;

namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    /// <summary>
    /// 立象打印机程序库PPLB实现，目前支持串口、并口和USB口类型的打印机
    /// </summary>
    public class ArgoxPPLBPrintProcess : ArgoxPrintProcess
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        // PPLB打印机控制类
        private PPLB _pplb;

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="printData">打印数据</param>
        public ArgoxPPLBPrintProcess(PrintData printData) : base(printData)
        {
        }

        /// <summary>
        /// Must run before any other print call, since it creates _pplb; Execute calls it once per
        /// run, and each call adds a new emulation to BarcodePrinter.
        /// </summary>
        public override void InitDevice(int paperWidth, PrintData printData)
        {
            // 创建PPLB实现
            _pplb = new PPLB();
            // 将Emulation添加到打印机。添加后，扩展指令均通过Emulation类实现
            BarcodePrinter.AddEmulation(_pplb);
            
            // The print width covers all columns and gaps, since paperWidth is the total paper
            // width in mm.
            var paperWidthInDots = PrintHelper.MapMmToDots(this.Data.printDpi,paperWidth);

            _pplb.SetUtil.SetPrintWidth((paperWidthInDots)); //纸打印最大宽度 
            PPLBMediaType OpType = PPLBMediaType.Label;
            PPLBPrintMode PrintMode = PPLBPrintMode.Cut_Mode;
            // Continuous paper keeps Label and Cut_Mode but adds backfeed, and black-mark paper
            // switches to Black_Mark and Tear_Mode; any other media keeps the defaults without
            // backfeed.
            if (printData.PaperMedia == LabelPaperMedia.Continuous)
            {
                OpType = PPLBMediaType.Label;
                PrintMode = PPLBPrintMode.Cut_Mode;
                _pplb.SetUtil.SetBackfeed(true, 30);
            }
            else if (printData.PaperMedia == LabelPaperMedia.BlackMark)
            {
                OpType = PPLBMediaType.Black_Mark;
                PrintMode = PPLBPrintMode.Tear_Mode;
            }

            _pplb.SetUtil.SetHardwareOption(OpType, PrintMode, 1);
            // The orientation flag is true only for the Forward print direction.
            _pplb.SetUtil.SetOrientation(printData.PrintDirection == PrintDirection.Forward);
        }

        public override void OnEachLabelBegin(LabelPrintContentObject label)
        {
            // Clears the image buffer so each printed row starts empty.
            _pplb.SetUtil.SetClearImageBuffer();
        }


        public override void OnEachLabelEnd(LabelPrintContentObject label)
        {
            // Queues the print-out for the row, then sends the buffered output.
            _pplb.SetUtil.SetPrintOut(1,1);
            _pplb.IOUtil.PrintOut();
        }

        public override void PrintBarcode(LabelPrintContent item, int x, int y)
        {
            var barcodeHeightInDots = PrintHelper.MapMmToDots(this.Data.printDpi, item.barCodeHeight);

            var barcode = item.data;
            
            // These Standard names are parsed into PPLBBarCodeType by EnumUtil.Parse, which is
            // also given Code_128_Auto; EAN-13 codes pass unchanged, and paper 40 mm or narrower
            // gets widths of 1.
            var schema = FitBarcodeStandard(barcode, barcodeIn =>
            {
                return new BarcodeSchema()
                {
                    Narrow = 2,
                    Wide = 3,
                    Standard = "EAN_13",
                    FinalBarcode = barcodeIn
                };
            }, barcodeIn =>
            {
                return new BarcodeSchema()
                {
                    Narrow = 1,
                    Wide = 1,
                    Standard = "Code_128_Auto_Mode",
                    FinalBarcode = barcodeIn
                };
            }, barcodeIn =>
            {
                return new BarcodeSchema()
                {
                    Narrow = 2,
                    Wide = 3,
                    Standard = "Code_128_Auto_Mode",
                    FinalBarcode = barcodeIn
                };
            });

            // x and y are used as given, and the barcode text is encoded with the printer's own
            // encoding.
            _pplb.BarcodeUtil.PrintOneDBarcode(
                x,
                y,
                this.ConvertToRotate(item.roateAngle),
                EnumUtil.Parse( schema.Standard,PPLBBarCodeType.Code_128_Auto),
                schema.Narrow,
                schema.Wide,
                barcodeHeightInDots,
                true,
                BarcodePrinter.GetEncoding().GetBytes(schema.FinalBarcode));
        }

        public override void PrintBitmap(LabelPrintContent item, int x, int y)
        {
            if (item.data.IsNotNullAndEmpty())
            {
                if (File.Exists(item.data))
                {
                    // Each image is stored under a fresh name, then printed from store; empty data
                    // or a missing file prints nothing.
                    string imageName = this.GenerateImageName();
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug($"PPLB打印图片，imageName：{imageName}, x={x}, y={y}");
                    }
                    _pplb.GraphicsUtil.StoreGraphic(item.data, imageName);

                    _pplb.GraphicsUtil.PrintStoreGraphic(x, y, imageName);
                }
            }
        }



        public override void PrintText(LabelPrintContent item, int x, int y, int offsetDotsX)
        {
            // Text is rendered in Arial into a stored graphic under a fresh name, bold only for
            // the Bold style, then printed like an image.
            string imageName = this.GenerateImageName();
            var fontSize = this.GetFontSize(item.fontSize);

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($"PPLB以图片方式打印文本，imageName：{imageName}, 内容：{item.data}, x={x}, y={y}");
            }

            _pplb.TextUtil.StoreTextGraphic(
                "Arial",
                fontSize,
                item.fontSizeStyle == FontStyle.Bold ? true : false,
                false,
                false,
                false,
                imageName,
                item.data);

            _pplb.GraphicsUtil.PrintStoreGraphic(x, y, imageName);
        }

        /// <summary>
        /// Maps 90, 180 and 270 degrees to the matching PPLBOrient; any other angle gives _0.
        /// </summary>
        private PPLBOrient ConvertToRotate(int roateAngle)
        {
            switch (roateAngle)
            {
                case 90:
                    return PPLBOrient._90;
                case 180:
                    return PPLBOrient._180;
                case 270:
                    return PPLBOrient._270;
                default:
                    return PPLBOrient._0;
            }
        }
    }
}
