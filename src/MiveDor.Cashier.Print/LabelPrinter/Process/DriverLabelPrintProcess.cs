/*
 * Prints price labels through a Windows printer driver using System.Drawing's PrintDocument rather
 * than printer command languages. Execute calls Init to configure the document, repeats each label
 * by its sheet count, and groups labels into pages of columns × rows. For each page it fills
 * _currentPageLabels and calls Print, which raises Document_PrintPage to draw that list on a grid.
 * Document_PrintPage signals _firePrintEvent when it ends, and Execute waits up to 30 seconds on
 * that signal before starting the next page. Lengths are kept in millimetres in PrintData and
 * converted to hundredths of an inch for drawing.
 */
using NLog;
using MiveDor.Cashier.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Print.LabelPrinter.Model;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Monitoring;

namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    /// <summary>
    /// 通过windows驱动来实现的标签打印
    /// </summary>
    public class DriverLabelPrintProcess : ILabelPrintProcess
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Every size, spacing, count and the printer name come from this data; the constructor
        /// rejects null.
        /// </summary>
        private readonly PrintData Data;

        /// <summary>
        /// Created in Init and reused for every page; its PrintPage handler reads the shared page
        /// list.
        /// </summary>
        private PrintDocument _document;

        /// <summary>
        /// Number of labels placed side by side on one sheet, taken from Data.rowCount and forced
        /// to at least 1.
        /// </summary>
        private int _columns = 1;

        /// <summary>
        /// Horizontal column offsets, and text truncation in PrintText, apply only when this is
        /// true.
        /// </summary>
        private bool _isMultiColumn;

        /// <summary>
        /// 支持换行
        /// </summary>
        private int _rows = 1;

        /// <summary>
        /// Vertical row offsets apply only when this is true.
        /// </summary>
        private bool _isMultiRow;

        /// <summary>
        /// 设备纸张宽度
        /// </summary>
        private int _devicePaperWidth;

        /// <summary>
        /// 设备纸张宽度
        /// </summary>
        private int _devicePaperHeight;

        /// <summary>
        /// 标签宽度
        /// </summary>
        private int _labelWidth;

        /// <summary>
        /// 标签高度
        /// </summary>
        private int _labelHeight;

        /// <summary>
        /// 页序
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// Set by GetDevicePaperWidth when the total paper width reaches the 190 mm threshold.
        /// </summary>
        private bool _isA4Paper;
        /// <summary>
        /// Unprintable margins read from the page settings. They are read only for A4-width paper
        /// in portrait; otherwise they stay 0 and no compensation is applied.
        /// </summary>
        private int _hardMarginX;
        private int _hardMarginY;

        /// <summary>
        /// Milliseconds Execute waits for a page to finish drawing before it moves on.
        /// </summary>
        private const int MaxPrintWait = 30000;
        private const int A4PaperWidthThresholdMm = 190;

        /// <summary>
        /// 标签打印时，未指定标签字体名称时默认的字体名称。
        /// 使用宋体原因是：如果字体不存在则默认使用宋体，如果使用其它非宋体字体，
        /// 则此默认字体将应用到所有字体上，故使用宋体
        /// </summary>
        private const string DefaultFontName = "宋体";

        /// <summary>
        /// Labels of the page being printed: filled by Execute before each Print and read by
        /// Document_PrintPage during it.
        /// </summary>
        readonly List<LabelPrintContentObject> _currentPageLabels = new List<LabelPrintContentObject>();
        /// <summary>
        /// Starts unsignalled. Document_PrintPage sets it on exit, and Execute's wait consumes it;
        /// the auto-reset readies it for the next page.
        /// </summary>
        readonly AutoResetEvent _firePrintEvent = new AutoResetEvent(false);

        public DriverLabelPrintProcess(PrintData printData)
        {
            Data = printData ?? throw new ArgumentNullException(nameof(printData));
        }

        /// <summary>
        /// 
        /// </summary>
        public void Execute()
        {
            // Init validates the printer and can throw before any label is counted, even when
            // there is nothing to print.
            Init();

            _columns = Data.rowCount;
            if (_columns < 1)
            {
                _columns = 1;
            }
            _isMultiColumn = _columns > 1;
            // Zero or negative row counts fall back to a single row.
            _rows = Data.Rows > 0 ? Data.Rows : 1;
            _isMultiRow = _rows > 1;

            List<LabelPrintContentObject> labelDataList = new List<LabelPrintContentObject>();

            // Each label is repeated sheets times, so a label with zero or negative sheets is left
            // out entirely.
            foreach (var label in Data.printContents)
            {
                //份数
                for (int s = 0; s < label.sheets; s++)
                {
                    labelDataList.Add(label);
                }
            }

            //最多放多少张
            int maxLabelCount = _columns * _rows;
            int labelIndex = 0;

            // Worked example: 2 columns and 3 rows give 6 labels per page, so 14 repeated labels
            // print as pages of 6, 6 and 2. The short last page is triggered by isLastLabel.
            for (int z = 0; z < labelDataList.Count; z++)//一张一张打印
            {
                // The post-increment means the check sees the old value, so the list is cleared
                // only at the first label of each page.
                if (labelIndex++ == 0)
                {
                    if (_logger.IsTraceEnabled)
                    {
                        _logger.Trace($"Label page begin, label index: {z}");
                    }
                    _currentPageLabels.Clear();
                }
                _currentPageLabels.Add(labelDataList[z]);

                bool isLastLabel = z == labelDataList.Count - 1;
                //到了下一页 到了最后一张
                if (labelIndex >= maxLabelCount || isLastLabel)
                {
                    if (_logger.IsTraceEnabled)
                    {
                        _logger.Trace($"Label page end, label index: {z}");
                    }
                    // Reset before printing so that the next label starts a new page.
                    labelIndex = 0;

                    _pageIndex++;

                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug($"标签打印--开始打印第{_pageIndex}页");
                    }

                    _document.Print();
                    // No wait follows the last page. For earlier pages a timeout only logs a
                    // warning, and printing continues.
                    if (!isLastLabel && !_firePrintEvent.WaitOne(MaxPrintWait))
                    {
                        _logger.Warn($"等待上张标签纸打印完成超时，可能发生了漏打现象，当前页：{_pageIndex}, 当前标签索引:{z}");
                    }
                }
            }
        }

        /// <summary>
        /// The paper size is computed from the label grid first, because the custom PaperSize below
        /// needs it.
        /// </summary>
        private void Init()
        {
            var logPeriod = new PeriodStopwatch("标签打印初始化", true);
            _devicePaperWidth = GetDevicePaperWidth(out _isA4Paper);
            _devicePaperHeight = GetDevicePaperHeight();

            _document = new PrintDocument();

            _document.PrinterSettings.PrinterName = Data.PortName;
            // IsValid is false when no printer with the configured name exists, which stops the
            // job with a ServiceException.
            if (!_document.PrinterSettings.IsValid)
            {
                throw new ServiceException("当前打印机[" + Data.PortName + "]无效，无法打印");
            }

            // With OriginAtMargins false, drawing coordinates start at the printable area's
            // corner, which is why hard margins are subtracted when positions are computed.
            _document.OriginAtMargins = false;

            _document.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

            // Custom paper size in hundredths of an inch, the unit ConvertMmToDeviceUnitValue
            // produces.
            _document.DefaultPageSettings.PaperSize = new PaperSize(PaperKind.Custom.ToString(), _devicePaperWidth, _devicePaperHeight);

            // Only CW90 content turns the page to landscape, and landscape also skips the A4
            // substitution below.
            bool isLandscape = Data.ContentDirection == PaperContentDirection.CW90;

            _document.DefaultPageSettings.Landscape = isLandscape;

            //如果支持A4纸张
            if (_isA4Paper && !isLandscape)
            {
                //打热缩纸如果支持A4
                foreach (PaperSize pkSize in _document.PrinterSettings.PaperSizes)
                {
                    // The first A4 size the printer lists replaces the custom size; if none is
                    // listed, the custom size stays.
                    if (pkSize.Kind == PaperKind.A4)
                    {
                        _document.DefaultPageSettings.PaperSize = pkSize;
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug("当前为A4标签纸，且设备支持，直接设置为A4纸张");
                        }
                        break;
                    }
                }

                // Hard margins are read after the paper size is final, since they come from these
                // page settings.
                _hardMarginX = GetHardMarginX(_document.DefaultPageSettings);
                _hardMarginY = GetHardMarginY(_document.DefaultPageSettings);
            }

            _document.DocumentName = $"商品价签 {DateTime.Now:yyyy-MM-dd_HHmmss}";

            // Debug option that sends the job to a timestamped file with a .pdf name under
            // temp\labelPrint instead of to the printer.
            if (ApplicationConfig.Debug.PrintToFile)
            {
                var tempDir = "temp\\labelPrint";
                FileUtil.EnsureDirectory(tempDir);
                _document.PrinterSettings.PrintFileName = $"{tempDir}\\label_{DateTime.Now:yyyy-MM-dd_HHmmssfff}.pdf";
                _document.PrinterSettings.PrintToFile = ApplicationConfig.Debug.PrintToFile;
            }

            _document.PrintPage += Document_PrintPage;
            _document.BeginPrint += Document_BeginPrint;

            // Replaces PrintDocument's default controller, which shows a printing status dialog.
            _document.PrintController = new StandardPrintController();
            //标签画布宽
            _labelWidth = ConvertMmToDeviceUnitValue(Data.width);
            //标签画布高
            _labelHeight = ConvertMmToDeviceUnitValue(Data.height);
            // Page numbering restarts on each Init, and Execute increments it before each Print.
            _pageIndex = 0;

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($"标签打印--打印机已初始化，打印机名称：{Data.PortName}，页面设置：{_document.DefaultPageSettings.PaperSize}。不可打印区域：物理左右边距：{_hardMarginX}，物理上下边距：{_hardMarginY}");
            }
            logPeriod.StopAndLog();
        }



        private void Document_BeginPrint(object sender, PrintEventArgs e)
        {
            var printAction = e.PrintAction;
        }

        private void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                var logPeriod = new PeriodStopwatch($"第{_pageIndex}页标签打印", true);

                var ccrrtList = _currentPageLabels;

                // An empty list returns early; the finally block still releases Execute.
                if (ccrrtList.IsNullOrEmpty())
                {
                    _logger.Warn("标签打印，打印时收到了空的数据，可能是应用逻辑错误导致，请检查");
                    return;
                }

                Graphics g = e.Graphics;
                // Reverse direction rotates the whole page. Rotating by 180 and then translating
                // by the negative paper size maps a point (x, y) to (width − x, height − y), so
                // (0, 0) lands on the opposite corner.
                if (Data.PrintDirection == PrintDirection.Reverse)
                {
                    //目前经过测试发现主机带绿皮在左，目前相当于反转了
                    //试验发现无法针对物理纸张对象进行方法调用，只能针对画布进行操作
                    //即使使用WinDbg.exe (vs2013\Common7\Tools\Debugger Tools)进行远程调试，观察到所有操作均在默认仿射变换到家的逻辑坐标空间，即标签画布
                    //似乎实在打印机驱动里写死了
                    g.RotateTransform(180);
                    g.TranslateTransform(-_devicePaperWidth, -_devicePaperHeight);
                } 
                for (int i = 0; i < ccrrtList.Count; i++)
                {

                    // Errors are handled per label, so one bad label does not stop the rest of the
                    // page.
                    try
                    {

                        // Contents are drawn with bitmaps and barcodes first and everything else
                        // after; OrderBy keeps the original order within each group, so text ends
                        // up on top of images.
                        LabelPrintContentObject item = ccrrtList[i];
                        // Worked example with 2 columns: i = 3 gives column 1 and row 1, the
                        // second column of the second row.
                        int columnRow = i % _columns;
                        //当前行
                        int row = i / _columns;

                        //一般是条形码属于自定义文本，而文本又没有固定宽度，导致计算出画布溢出时，画面会被钳制，所以还是以columnsRow和i的
                        //差距来计算偏移量
                        foreach (LabelPrintContent content in item.contents.OrderBy(o =>
                            (o.dataType == DataType.Bitmap
                             || o.dataType == DataType.BarcodePerline)
                                ? 0
                                : 1))
                        {
                            //点位置
                            int x = ((content.x * 1D / Data.CavasWidth) * _labelWidth).ToInt();
                            // Canvas coordinates are scaled to the label size. For example,
                            // content.x 200 on a 400-wide canvas with a label width of 160 gives x
                            // = 80, and y is scaled the same way with heights.
                            int y = ((content.y * 1D / Data.CavasHeight) * _labelHeight).ToInt();
                            // Left and top spacing shift content only when they are positive.
                            if (Data.leftSpace > 0)
                            {
                                x += ConvertMmToDeviceUnitValue(Data.leftSpace);
                            }
                            if (Data.TopSpace > 0)
                            {
                                y += ConvertMmToDeviceUnitValue(Data.TopSpace);
                            }

                            int columnSpace = 0;
                            int rowSpace = 0;

                            //物理列偏移
                            if (_isMultiColumn)
                            {
                                // The offset is computed in millimetres and cast to int before
                                // conversion, so any fractional millimetres are dropped.
                                columnSpace = ConvertMmToDeviceUnitValue((int)(columnRow * (Data.width + Data.columnSpace)));
                                x += columnSpace;
                            }

                            //物理行偏移
                            if (_isMultiRow)
                            {
                                // Works like the column offset, stepping by label height plus
                                // rowSpace for each row.
                                rowSpace = ConvertMmToDeviceUnitValue((int)(row * (Data.height + Data.rowSpace)));
                                y += rowSpace;
                            }

                            //因为打印机会将内容整体偏移一个不打印边距，所以必须补偿
                            x -= _hardMarginX;
                            // Compensated positions are clamped at 0, so content near the edge is
                            // pushed inward instead of off the page.
                            if (x < 0) x = 0;
                            y -= _hardMarginY;
                            if (y < 0) y = 0;


                            // Only three content types are drawn; any other type is skipped.
                            switch (content.dataType)
                            {
                                case DataType.TXTWithSingleColumn:
                                    if (PrintText(content, x, y, columnSpace, g, out SizeF txSize))
                                    {
                                        if (content.IsPaired)
                                        {

                                            //强制双排展示
                                            var x2 = x;
                                            var y2 = (y + txSize.Height * 1.2).ToInt();
                                            var pairedContent = content.AdaptClone();
                                            pairedContent.data = content.PairedValue;
                                            pairedContent.x = x2;
                                            pairedContent.y = y2;

                                            PrintText(pairedContent, x2, y2, columnSpace, g);
                                        }
                                    }
                                    break;
                                case DataType.BarcodePerline:
                                    PrintBarcode(content, x, y, g);
                                    break;
                                case DataType.Bitmap:
                                    PrintBitmap(content, x, y, g);
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.Handle(ex, $"打印第{_pageIndex}页第{i}张标签出错");
                    }
                }
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug($"第{_pageIndex}页标签打印完毕");
                }

                logPeriod.StopAndLog();
            }
            finally
            {
                // Signalled on every exit from this handler, including the empty-list return and
                // exceptions, which releases Execute's wait.
                _firePrintEvent.Set();
            }
        }

        /// <summary>
        /// Any exception while reading the hard margin is logged and treated as a zero margin.
        /// </summary>
        private static int GetHardMarginY(PageSettings pageSettings)
        {
            try
            {
                return pageSettings.HardMarginY.ToInt();
            }
            catch (Exception ex)
            {
                _logger.Warn(ex, "获取硬边距y出错");
                return 0;
            }
        }

        /// <summary>
        /// Same zero fallback as GetHardMarginY, for the horizontal margin.
        /// </summary>
        private static int GetHardMarginX(PageSettings pageSettings)
        {
            try
            {
                return pageSettings.HardMarginX.ToInt();
            }
            catch (Exception ex)
            {
                _logger.Warn(ex, "获取硬边距X出错");
            }
            return 0;
        }

        /// <summary>
        /// Returns false without drawing when no horizontal room is left. textSize is the measured
        /// size, which the caller uses to place paired text.
        /// </summary>
        private bool PrintText(LabelPrintContent item, int x, int y, int xOffset, Graphics g, out SizeF textSize)
        {

            System.Drawing.FontStyle fontStyle = item.fontSizeStyle == Common.Enums.FontStyle.Bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular;
            // The item's size is in pixels and is converted to points for Font.
            float fontSize = PrintHelper.ConvertFontSizePixelToPound(item.fontSize);
            // An empty font name falls back to DefaultFontName.
            var font = new Font(
                item.FontName.IsNotNullAndEmpty() ? item.FontName : DefaultFontName,
                fontSize,
                fontStyle);
            int charactersFitted;
            if (!MeasureText(item, x, xOffset, g, font, out charactersFitted, out textSize))
            {
                return false;
            }

            string txt;
            //只有横排多张时才进行截取
            if (_isMultiColumn && item.roateAngle == 0)
            {
                // Truncation happens only for unrotated text on multi-column sheets, which keeps
                // it out of the neighbouring label; in every other case the full text is drawn.
                txt = FitText(item.data, charactersFitted);
            }
            else
            {
                txt = item.data;
            }
            //位置旋转
            var hasRotated = item.roateAngle > 0;

            //位置保存
            GraphicsState orgState = null;
            // Any positive angle rotates around the text's own start point: translate there,
            // rotate, translate back. The saved state is restored after drawing so that later
            // items use the page transform.
            if (hasRotated)
            {
                orgState = g.Save();
                var xPos = x; //X坐标
                var yPos = y; //y坐标
                //将绘图原点移至文本起始点
                g.TranslateTransform(xPos, yPos);
                //旋转图像
                g.RotateTransform(item.roateAngle);
                //恢复图像在水平和垂直方向的平移
                g.TranslateTransform(-xPos, -yPos);
            }

            g.DrawString(txt, font, new SolidBrush(Color.Black), new PointF(x, y));

            // Restore the graphics state.
            if (orgState != null)
            {
                g.Restore(orgState);
            }
            return true;
        }

        /// <summary>
        /// Overload for callers that do not need the measured size, such as the paired second line.
        /// </summary>
        private bool PrintText(LabelPrintContent item, int x, int y, int xOffset, Graphics g)
        {
            SizeF txSize;
            return PrintText(item, x, y, xOffset, g, out txSize);

        }

        /// <summary>
        /// Room is measured from the text's position within its own label, that is x minus the
        /// column offset. Example: label width 160 and x 250 in a column offset by 170 leave 160 −
        /// 80 = 80.
        /// </summary>
        private bool MeasureText(LabelPrintContent item, int x, int xOffset, Graphics g, Font font, out int charactersFitted, out SizeF textSize)
        {
            //剩余空间
            var remaining = _labelWidth - (x - xOffset);
            var txt = item.data;
            // With no room, nothing is measured and the item is skipped with a warning.
            if (remaining <= 0)
            {
                _logger.Warn($"由于剩余空间不足，本项内容[{txt}]将不打印，剩余空间为：{remaining}");
                textSize = SizeF.Empty;
                charactersFitted = 0;
                return false;
            }
            // NoWrap with character trimming measures a single line, so charactersFitted counts
            // how many leading characters fit in the remaining width; the 300 height only bounds
            // the layout box.
            var fmat = new StringFormat(StringFormatFlags.NoWrap)
            {
                Trimming = StringTrimming.Character
            };
            var sizef = new SizeF(remaining, 300);
            int linesFilled;
            textSize = g.MeasureString(txt, font, sizef, fmat, out charactersFitted, out linesFilled);

            return true;
        }

        /// <summary>
        /// Keeps the first charactersFitted characters and returns the text unchanged when all of
        /// it fits.
        /// </summary>
        private static string FitText(string rawText, int charactersFitted)
        {
            string txt;
            if (charactersFitted < rawText.Length)
            {
                txt = rawText.Substring(0, charactersFitted);
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug($"由于剩余横向空间不足，文本[{rawText}]只截取前{charactersFitted}个字符，截取后的内容：[{txt}]");
                }
            }
            else
            {
                txt = rawText;
            }
            return txt;
        }

        /// <summary>
        /// Total width is the labels across, plus the gaps between them, plus leftSpace on both
        /// sides. Example: rowCount 3, width 60, columnSpace 5 and leftSpace 0 give 3 × 60 + 2 × 5
        /// = 190 mm, which reaches the A4 threshold.
        /// </summary>
        private int GetDevicePaperWidth(out bool isA4Paper)
        {
            int singlePaperWidthMm;
            if (Data.rowCount > 1)
            {
                singlePaperWidthMm = (int)(Data.rowCount * Data.width + (Data.rowCount - 1) * Data.columnSpace);
            }
            else
            {
                singlePaperWidthMm = Data.width;
            }
            var allPaperWidth = Data.leftSpace * 2 + singlePaperWidthMm;
            isA4Paper = allPaperWidth >= A4PaperWidthThresholdMm;
            return ConvertMmToDeviceUnitValue(allPaperWidth);
        }

        /// <summary>
        /// Height adds the rows and the gaps between them, plus TopSpace once at the top; no bottom
        /// space is added.
        /// </summary>
        private int GetDevicePaperHeight()
        {
            int singlePaperHeightMm;
            if (Data.Rows > 1)
            {
                singlePaperHeightMm = (int)(Data.Rows * Data.height + (Data.Rows - 1) * Data.rowSpace);
            }
            else
            {
                singlePaperHeightMm = Data.height;
            }

            return ConvertMmToDeviceUnitValue(Data.TopSpace + singlePaperHeightMm);
        }

        /// <summary>
        /// Single conversion point from millimetres to the hundredths of an inch used for the paper
        /// size and for drawing.
        /// </summary>
        private static int ConvertMmToDeviceUnitValue(int lengthInMm)
        {
            return PrintHelper.ConvertMmToHundredthInch(lengthInMm);
        }

        /// <summary>
        /// The barcode image is generated at the converted height and drawn through the same
        /// rotation logic as bitmaps.
        /// </summary>
        private void PrintBarcode(LabelPrintContent item, int x, int y, Graphics g)
        {
            //条码高度转换为像素
            var bitmap = Infrastructure.Text.BarcodeUtil.GeneratePrintingBarcode(item.data,
                ConvertMmToDeviceUnitValue(item.barCodeHeight), true);
            DrawImageWithTransform(item, x, y, g, bitmap);
        }

        /// <summary>
        /// Rotates the image itself and moves its drawing origin so that the rotated image extends
        /// left of and/or above the anchor. Example for 90: a 100 × 40 image anchored at (200, 50)
        /// becomes 40 wide and 100 tall and is drawn at (160, 50).
        /// </summary>
        private static void DrawImageWithTransform(LabelPrintContent item, int x, int y, Graphics g,
            Image bitmap)
        {
            //位置旋转
            var hasRotated = item.roateAngle > 0;
            //实际绘制起始坐标
            int x1 = 0, y1 = 0;
            if (hasRotated)
            {
                int width = bitmap.Width, height = bitmap.Height;
                switch (item.roateAngle)
                {
                    case 90:
                        // RotateFlip changes the passed image in place.
                        bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        x1 = x - height;
                        y1 = y;
                        break;
                    case 180:
                        bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        x1 = x - width;
                        y1 = y - height;
                        break;
                    case 270:
                        bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        x1 = x;
                        y1 = y - width;
                        break;
                }
                // Origins pushed off the page are clamped to 0.
                if (x1 < 0)
                {
                    x1 = 0;
                }
                if (y1 < 0)
                {
                    y1 = 0;
                }
            }
            else
            {
                x1 = x;
                y1 = y;
            }

            g.DrawImage(bitmap, x1, y1);
        }

        private void PrintBitmap(LabelPrintContent item, int x, int y, Graphics g)
        {
            var imgPath = item.data;
            if (File.Exists(imgPath))
            {

                try
                {
                    // The file is opened only for the draw and disposed afterwards; load or draw
                    // failures are handled without stopping the page.
                    using (var bmpTemp = Image.FromFile(imgPath))
                    {
                        DrawImageWithTransform(item, x, y, g, bmpTemp);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "标签打印图片出错");
                }
            }
            else
            {
                _logger.Warn("图片" + imgPath + "不存在，无法打印");
            }
        }
    }
}
