/*
 * Emits TSPL2 commands for each label and sends them through the transport. InitDevice sends size,
 * direction, a zero reference point and then one sensor setting as a single ordered batch. Each
 * label starts with CLS and ends with a print command, and its text, barcode and image items are
 * sent in between. Text goes out as a native TEXT command only when the transport is not a
 * WinDriverTransport and the printer has a built-in Chinese font; otherwise the text is rendered
 * as bitmap commands. Images use the BMP instruction only for BMP files, and only on printers that
 * support that instruction.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Transport.Port;
using MiveDor.Cashier.Print.LabelPrinter.Instruction;

namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    /// <summary>
    /// 生成标签打印TSPL2指令
    /// </summary>
    public class TsplLabelPrintProcess : TransportLabelPrintProcess
    {
        protected override DriverLanguageType LanguageType
        {
            get { return DriverLanguageType.TSPL2; }
        }

        public TsplLabelPrintProcess(IDataTransport dataTransport, PrintData printData) : base(dataTransport, printData)
        {
        }

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public override void InitDevice(int paperWidth, PrintData printData)
        {
            // paperWidth and Data.height are passed as they are, with no mm-to-dots conversion in
            // this method.
            var list = new List<string>
            {
                TsplInstruction.Size(paperWidth, this.Data.height),
                TsplInstruction.Direction(this.Data.PrintDirection == PrintDirection.Normal ? 1 : 0),
                TsplInstruction.Reference(0, 0),
            };

            // Black-mark paper sends rowSpace with MarkOffset. Every other media, gap paper
            // included, gets a gap of rowSpace with an offset of 0.
            if (Data.PaperMedia == LabelPaperMedia.BlackMarkPaper)
                list.Add(TsplInstruction.BlackLine(Data.rowSpace, Data.MarkOffset)); //Mark sensor
            else
                list.Add(TsplInstruction.Gap(Data.rowSpace, 0));

            // Commands are sent in list order: size, direction, reference, then the sensor
            // setting.
            list.ForEach(item => Transport.SendData(item));
        }

        /// <summary>
        /// 每张打印前的处理
        /// </summary>
        public override void OnEachLabelBegin(LabelPrintContentObject label)
        {
            Transport.SendData(TsplInstruction.Cls());
        }


        /// <summary>
        /// 每张打印后的处理
        /// </summary>
        public override void OnEachLabelEnd(LabelPrintContentObject label)
        {
            Transport.SendData(TsplInstruction.Print(1, 1));
        }


        public override void PrintText(LabelPrintContent item, int x, int y, int offsetDotsX)
        {
            var data = item.data;

            //PC打印机不支持标签指令打印中文
            //LabelPrinter.Instruction.TsplInstruction.Text()方式打印的中文会替换为*?*
            //MiniLabelPrinter驱动支持标签指令打印中文
            if ((Transport is WinDriverTransport) || !Data.IsChineseFontBuiltin)
            {
                // Either condition alone forces the bitmap path. The renderer also receives the
                // font style, DPI, horizontal offset in dots and the label width in dots.
                TsplInstruction.TextViaBitmap(
                    Transport.DataEncoding,
                    data,
                    x,
                    y,
                    item.fontSize,
                    item.fontSizeStyle,
                    item.roateAngle,
                    Data.printDpi,
                    Data.PrintingFont,
                    offsetDotsX,
                    GetWidthDots()).ForEach(o => Transport.SendData(o));
            }
            else
            {
                // Only this path passes the angle and font name straight into the TEXT command.
                var text = TsplInstruction.Text(data, x, y, item.fontSize, item.roateAngle, Data.PrintingFont);
                Transport.SendData(text);
            }
        }


        public override void PrintBarcode(LabelPrintContent item, int x, int y)
        {
            // The barcode height is passed in its stored units together with printDpi, and the
            // angle is passed in degrees.
            var text = TsplInstruction.Barcode(item.data, x, y, item.barCodeHeight, item.roateAngle, Data.printDpi);
            Transport.SendData(text);
        }

        public override void PrintBitmap(LabelPrintContent item, int x, int y)
        {
            // The bitmap is declared outside the try so the finally block can dispose it even when
            // the format check or command building throws. A missing file makes the Bitmap
            // constructor throw, because this method has no existence check.
            Bitmap bitmap = null;
            try
            {
                bitmap = new Bitmap(item.data);
                // 检查图片类型
                var imageFormatConverter = new ImageFormatConverter();
                // Converting the format to its name and back yields the standard ImageFormat
                // instance, which can then be compared with ImageFormat.Bmp.
                var strFormat = imageFormatConverter.ConvertToString(bitmap.RawFormat);
                var format = (ImageFormat)imageFormatConverter.ConvertFromString(strFormat);

                // BMP 文件需要特殊处理
                List<byte[]> buffers;
                if (Data.SupportBmpInstruction && format == ImageFormat.Bmp)
                {
                    // The BMP instruction reads the image from the file path. The fallback encodes
                    // the Bitmap that is already loaded.
                    buffers = TsplInstruction.Bmp(Transport.DataEncoding, item.data, x, y);
                }
                else
                {
                    buffers = TsplInstruction.Bitmap(Transport.DataEncoding, bitmap, x, y);
                }

                // Buffers are sent in the order the builder returned them.
                buffers.ForEach(o => Transport.SendData(o));
            }
            finally
            {
                bitmap?.Dispose();
            }
        }
    }
}
