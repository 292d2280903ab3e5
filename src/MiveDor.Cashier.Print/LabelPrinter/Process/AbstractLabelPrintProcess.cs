/*
 * Drives one label print run. Execute opens the connection, sizes the device for all columns side
 * by side, expands each content object by its sheet count, and walks the labels in groups of
 * rowCount, one group per printed row. Each content item has its canvas position mapped to printer
 * dots, shifted to its column, and passed to the subclass's PrintText, PrintBarcode or
 * PrintBitmap. Subclasses provide Open, Close, InitDevice and the row begin and end hooks, and
 * reuse the shared helpers for text truncation, image names, paper width and barcode fitting.
 */
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Print.LabelPrinter.Model;
using System;
using System.Collections.Generic;
using System.IO;

namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    /// <summary>
    /// 非薄纸为被打印纸张的前提，单排无切纸
    /// </summary>
    public abstract class AbstractLabelPrintProcess: ILabelPrintProcess ,ILabelPrintService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Paper width in millimetres at or below which non-EAN-13 barcodes use the limited-width
        /// fitter; 40 counts as compact, 41 does not.
        /// </summary>
        private const int CompactPaperWidth = 40;

        protected readonly PrintData Data;

        /// <summary>
        /// Counter behind GenerateUniqueImageName; Execute resets it to 0 at the start of each
        /// printed row, so names repeat from row to row.
        /// </summary>
        private int _imageKeyIndex;


        public AbstractLabelPrintProcess(PrintData printData)
        {
            this.Data = printData;
        }

        /// <summary>
        /// Calls happen in a fixed order: Open, InitDevice once, then for each row
        /// OnEachLabelBegin, the print calls for its labels, and OnEachLabelEnd; Close comes last.
        /// printContents must not be null.
        /// </summary>
        public void Execute()
        {
            try
            {
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("Execute Begin");
                }

                // A false result from Open is turned into a PrinterLabelConnectError.
                if(!this.Open())
                    throw new ServiceException(ErrorCode.PrinterLabelConnectError);

                // 行数：即打印列数
                var rowCount = this.Data.rowCount;
                // A rowCount below 1 is treated as one column here; FitTextToPaper and
                // GetPaperWidthInMm read Data.rowCount themselves and also treat anything up to 1
                // as one column.
                if (rowCount < 1)
                {
                    rowCount = 1;
                }

                // 打印机的纸张规格
                int paperWidth;

                var isMultiPanel = rowCount > 1;

                // Total width of all columns plus the gaps between them, for example 3 columns of
                // 30 mm with 2.5 mm gaps give 95 mm.
                paperWidth = this.GetPaperWidthInMm();

                InitDevice(paperWidth, this.Data);

                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("InitDevice");
                }

                // 展开的成为要打印的标签列表，考虑到列打印
                List<LabelPrintContentObject> labels = new List<LabelPrintContentObject>();
                // A content object with sheets = 3 is added three times; one with sheets of 0 or
                // less is skipped.
                foreach (var printContentObject in this.Data.printContents)
                {
                    for (var index = 0; index < printContentObject.sheets; index++)
                    {
                        labels.Add(printContentObject);
                    }
                }

                for (var mainIndex = 0; mainIndex < labels.Count; mainIndex++)
                {
                    var label = labels[mainIndex];

                    // Labels fill the columns left to right; with rowCount = 2 and five labels,
                    // indices 0, 2 and 4 start a row and 1, 3 and 4 end one.
                    var columnIndex = mainIndex % rowCount;
                    if (columnIndex == 0)
                    {
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug($"OnEachLabelBegin");
                        }

                        _imageKeyIndex = 0;
                        OnEachLabelBegin(label);
                    }

                    foreach (var content in label.contents)
                    {
                        // 计算本次应该打印的坐标
                        // 计算逻辑为：内容的几何中心 映射到 打印机坐标系
                        var position = PrintHelper.ComputePrintPosition(this.Data.printDpi, this.Data.CavasWidth,
                            this.Data.CavasHeight, this.Data.width, this.Data.height, content.x, content.y);
                        int xOffsetDots;
                        var printStartXDots = 0;
                        if (isMultiPanel)
                        {
                            // Left edge of this column in mm, truncated to an int: column 2 with
                            // 30 mm labels and 2.5 mm gaps starts at (int)(2 × 32.5) = 65 mm.
                            var labelXStart = (int)(columnIndex * (this.Data.width + this.Data.columnSpace));
                            printStartXDots = PrintHelper.MapMmToDots(this.Data.printDpi, labelXStart);
                            xOffsetDots = printStartXDots + position.Item1;
                        }
                        else
                        {
                            xOffsetDots = position.Item1;
                        }

                        var yDots = position.Item2;

                        switch (content.dataType)
                        {
                            case DataType.Text:
                            {
                                this.PrintText(content, xOffsetDots, yDots, printStartXDots);

                               // 配对内容
                                if(content.IsPaired)
                                {
                                    int pairedXOffsetDots = xOffsetDots;
                                    // The paired value is printed at the same x, 1.4 font heights
                                    // lower; with 24 font dots and yDots = 100 it lands at
                                    // (int)133.6 = 133.
                                    int pairedYOffsetDots = (int)(yDots + PrintHelper.GetFontDots(content.fontSize) * 1.4);

                                    // The paired text is built on the result of AdaptClone, not on
                                    // content, whose data and coordinates are reused when the same
                                    // label repeats.
                                    var pairedLabel = content.AdaptClone<LabelPrintContent>();
                                    pairedLabel.data = content.PairedValue;
                                    pairedLabel.x = pairedXOffsetDots;
                                    pairedLabel.y = pairedYOffsetDots;

                                    PrintText(pairedLabel, pairedXOffsetDots, pairedYOffsetDots, printStartXDots);
                                }
                                break;
                            }
                                
                            case DataType.Barcode:
                            {
                                this.PrintBarcode(content, xOffsetDots, yDots);
                                break;
                            }

                            case DataType.Bitmap:
                                {
                                    // A missing image file is logged as a warning and skipped, and
                                    // the rest of the label still prints.
                                    if(File.Exists(content.data))
                                    {
                                        this.PrintBitmap(content, xOffsetDots, yDots);
                                    }
                                    else
                                    {
                                        _logger.Warn("图片" + content.data + "不存在");  
                                    }
                                    break;
                                }
                        }
                    }

                    // A row is finished when its last column is filled or the final label is
                    // reached, so a partial last row is still printed.
                    if (columnIndex == rowCount - 1 || mainIndex == labels.Count - 1)
                    {
                        OnEachLabelEnd(label);
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug($"OnEachLabelEnd");
                        }
                    }
                }

                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("Execute End");
                }
            }
            finally
            {
                // Close also runs when Open fails or a print call throws.
                this.Close();
            }
        }

        /// <summary>
        /// 打开打印连接
        /// </summary>
        /// <returns></returns>
        public abstract bool Open();

        /// <summary>
        /// 关闭打印连接
        /// </summary>
        /// <returns></returns>
        public abstract void Close();

        /// <summary>
        /// 初始化设备
        /// </summary>
        /// <param name="paperWidth">打印机同时打印的列数产生的绝对总宽度，单位mm</param>
        /// <param name="printData"></param>
        /// <returns></returns>
        public abstract void InitDevice(int paperWidth, PrintData printData);

        /// <summary>
        /// 每张标签打印开始回调
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        public abstract void OnEachLabelBegin(LabelPrintContentObject label);

        /// <summary>
        /// 每张标签打印结束回调
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        public abstract void OnEachLabelEnd(LabelPrintContentObject label);

        protected int GetWidthDots()
        {
            return PrintHelper.MapMmToDots(this.Data.printDpi, this.Data.width);
        }
        /// <summary>
        /// 必要时对打印的文本进行截断，使之限定在多列打印机中分配给本列的纸张可打印范围内，不至越界打印到相邻区域
        /// </summary>
        /// <param name="originalText"></param>
        /// <param name="startXDots">原始打印内容的X偏移量</param>
        /// <param name="fontDotsSize">字体宽度</param>
        /// <param name="offsetDots">本列的偏移量</param>
        /// <returns></returns>
        protected string FitTextToPaper(string originalText, int startXDots, int fontDotsSize, int offsetDots)
        {
            // Truncation applies only to multi-column layouts; single-column text is returned
            // unchanged.
            if (this.Data.rowCount <= 1)
            {
                return originalText;
            }

            if (originalText.IsNullOrEmpty())
            {
                return originalText;
            }

            var widthDots = GetWidthDots();

            var marginSafeDots = 10; // 考虑到边线宽度，保留10个dots的安全区

            // Room left in this column: label width minus the text's offset inside its column
            // minus the margin, e.g. widthDots 240, startXDots 400 and offsetDots 320 give 240 −
            // 80 − 10 = 150.
            var freeDots = widthDots - (startXDots - offsetDots) - marginSafeDots;

            // Integer division counts whole characters, so 150 free dots with 24-dot characters
            // allow 6.
            var maxCount = freeDots / fontDotsSize;

            // With no room for even one character, an empty string is returned.
            if (maxCount == 0)
            {
                return "";
            }

            if (maxCount >= originalText.Length)
            {
                return originalText;
            }

            var newText = originalText.SubStringFontWidthFit(maxCount);

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($"纸张横向可打印空间不足，内容[{originalText}]被截断为[{newText}]。" +
                              $"截断依据startXDots={startXDots}，offsetDots={offsetDots}，widthDots={widthDots}，" +
                              $"marginSafeDots={marginSafeDots}，freeDots={freeDots}，fontDotsSize={fontDotsSize}，maxCount={maxCount}");
            }

            return newText;
        }
        /// <summary>
        /// Returns IMG0, IMG1 and so on, incrementing after each call until Execute resets the
        /// counter at the next row.
        /// </summary>
        protected string GenerateUniqueImageName()
        {
            return $"IMG{_imageKeyIndex++}";
        }

        public abstract void PrintText(LabelPrintContent item, int x, int y, int xOffsetDots);
        public abstract void PrintBarcode(LabelPrintContent item, int x, int y);
        public abstract void PrintBitmap(LabelPrintContent item, int x, int y);

        protected int GetPaperWidthInMm()
        {
            int result;
            if (this.Data.rowCount > 1)
            {
                // Integer width times count plus decimal gaps gives a decimal, and the cast
                // truncates it: 3 × 30 + 2 × 2.3 = 94.6 gives 94.
                result = (int)(this.Data.rowCount * this.Data.width + (this.Data.rowCount - 1) * this.Data.columnSpace);
            }
            else
            {
                result = this.Data.width;
            }

            return result;
        }

        protected int MapMmToDots(int lengthInMm)
        {
            return PrintHelper.MapMmToDots(this.Data.printDpi, lengthInMm);
        }

        /// <summary>
        /// 根据场景条件适配条码的各个参数
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="ean13Fitter"></param>
        /// <param name="limitedWidthFitter"></param>
        /// <param name="otehrFitter"></param>
        /// <returns></returns>
        protected BarcodeSchema FitBarcodeStandard(string barcode, Func<string, BarcodeSchema> ean13Fitter,
            Func<string, BarcodeSchema> limitedWidthFitter, Func<string, BarcodeSchema> otehrFitter)
        {
            BarcodeSchema schema;
            // The EAN-13 test comes first, so an EAN-13 code uses its own fitter even on compact
            // paper; otherwise a width of 40 mm or less picks the limited-width fitter.
            if (BarcodeUtil.IsEAN13(barcode))
            {
                schema = ean13Fitter(barcode);
            }
            else if (this.Data.width <= AbstractLabelPrintProcess.CompactPaperWidth)
            {
                schema = limitedWidthFitter(barcode);
            }
            else
            {
                schema = otehrFitter(barcode);
            }

            return schema;
        }
    }
}
