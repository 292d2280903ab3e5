/*
 * Turns a print job and a list of row templates into an ordered list of PrintContent items for a
 * receipt printer. Parse builds the list in a fixed order: an optional init command, feed rows,
 * blank header lines, a practice-mode banner, one item per template chosen by its control type,
 * blank footer lines, then a cut command. Text rows become fixed-width strings that StringParse
 * pads and aligns against MaxLength, which the PagerType setter derives from the paper type.
 * ESC/POS command text from the job's EscPosCommand is prepended for alignment and font size.
 * Barcodes and pictures are rendered to bitmap files and passed by path, and converted pictures
 * are remembered in a static cache that every instance shares.
 */
using BarcodeLib;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.Helper.Graphic;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Print.ReceiptPrint;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using ConverterSet = Mapster.TypeAdapter;
using FontStyle = MiveDor.Cashier.Common.Enums.FontStyle;
using PaperCutType = MiveDor.Cashier.Model.Enums.PaperCutType;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// Holds the layout settings and the row templates. Set PagerType and RowTemplateDatas before
    /// calling Parse, because the text layout methods read MaxLength and Parse iterates the
    /// templates.
    /// </summary>
    public class PrintContentParse
    {
        /// <summary>
        /// Used to indent a column that GetMultiColumsPrintContent moves onto a new line.
        /// </summary>
        private const char Space = ' ';

        /// <summary>
        /// 是否启用修改指令中的字体大小
        /// 比如指令中有大号字体指令，
        /// 若该值为False，则打印指令中的大号字体指令，将不生效
        /// </summary>
        public bool IsSubmitFontsizeCommand { get; set; } = true;
        /// <summary>
        /// When true, Parse inserts a centered bold "练习模式" line before the template rows.
        /// </summary>
        public bool IsPracticeMode { get; set; }
        private PagerType _pagerType;
        /// <summary>
        /// Setting the paper type also sets MaxLength to the enum's integer value, so that value is
        /// the line width in characters. Writing MaxLength directly afterwards overrides it.
        /// </summary>
        public PagerType PagerType
        {
            get
            {
                return _pagerType;
            }
            set
            {
                _pagerType = value;
                MaxLength = (int)value;
            }
        }
        /// <summary>
        /// 模版数据
        /// </summary>
        public List<RowTemplate> RowTemplateDatas { get; set; }
        /// <summary>
        /// Line width in character cells; text columns are padded to it, split against it or share
        /// it.
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// Static and concurrent, so it is shared by all instances for the life of the process. The
        /// key and the value are both the converted bitmap's path.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> _fileCache = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Returns the items in print order, and a null job is replaced by a default PrinterObject.
        /// An exception from any template builder ends the template loop and is logged. Items
        /// already built are kept, and the footer lines and the cut are still appended. A null
        /// RowTemplateDatas throws inside the same try and takes that path.
        /// </summary>
        public List<PrintContent> Parse(PrinterObject pobject)
        {
            List<VariableValueTemplate> templates = new List<VariableValueTemplate>();
            if (pobject == null)
                pobject = new PrinterObject();

            List<PrintContent> printContents = new List<PrintContent>();
            EscPosCommand command = pobject.EscPosCommand;

            if (pobject.InitCommand)
            {
                PrintContent printContent = new PrintContent();
                printContent.Format = RowFormat.Image;
                // The init command is emitted as parsed command text, before any other content.
                printContent.Content = new StringBuilder().Append(EscPosCommand.ParseEscPosCommand(command.InitCommand));
                printContents.Add(printContent);
            }

            PrintContent print = null;
            if (pobject.FeedBackRow > 0)
            {
                print = new PrintContent();
                print.Format = RowFormat.Image;

                StringBuilder sbFeedbackrow = new StringBuilder();
                // The feed command is emitted once per row with its 'n' parameter replaced by 1.
                // For example, FeedBackRow = 3 gives three single-row feeds packed into one item.
                for (int j = pobject.FeedBackRow; j > 0; j--)
                {
                    sbFeedbackrow.Append(EscPosCommand.ParseEscPosCommand(command.FeedBackCommand.Replace('n', '1')));
                }

                print.Content = sbFeedbackrow;
                printContents.Add(print);
            }

            // 补充表头行数
            for (int h = 0; h < pobject.HeaderLines; h++)
            {
                // Each header line is its own item holding only a line break.
                PrintContent pc = new PrintContent();
                pc.Format = RowFormat.Image;
                pc.Content = new StringBuilder().AppendLine("");
                pc.AlignStyle = AlignStyle.center;
                pc.FontStyle = FontStyle.ONE;
                pc.BitmapFile = string.Empty;
                printContents.Add(pc);
            }

            // 练习模式
            if (IsPracticeMode)
            {
                // The banner follows the header lines and precedes every template row.
                PrintContent pc = new PrintContent
                {
                    Format = RowFormat.Image,
                    Content = new StringBuilder().AppendLine("练习模式"),
                    AlignStyle = AlignStyle.center,
                    FontStyle = FontStyle.FONT_TWO_BOLD,
                    BitmapFile = string.Empty
                };
                printContents.Add(pc);
            }

            try
            {
                // Each template yields at most one item. Builders that return null are skipped: an
                // empty barcode or QR content, or a missing picture file. A ControlType not listed
                // in the switch adds nothing.
                foreach (var data in RowTemplateDatas)
                {
                    switch (data.ControlType)
                    {
                        case ControlType.TwoColums:
                            print = GetTwoColumsPrintContent(data, command);
                            if (print != null)
                                printContents.Add(print);
                            break;

                        case ControlType.SingleControl:
                            print = GetSignle(data, command);
                            if (print != null)
                                printContents.Add(print);
                            break;

                        case ControlType.MultiControl:
                            print = GetTableContent(data, command);
                            if (print != null)
                                printContents.Add(print);
                            break;

                        case ControlType.Row:
                            print = GetRow(data, command);
                            if (print != null)
                                printContents.Add(print);
                            break;

                        case ControlType.BarCode:
                            print = GetBarCodeContent(data, command);
                            if (print != null)
                                printContents.Add(print);
                            break;

                        case ControlType.QrCode:
                            print = GetQrCodeContent(data, command);
                            if (print != null)
                                printContents.Add(print);
                            break;

                        case ControlType.Picture:
                            print = GetBitmap(data, command);
                            if (print != null)
                                printContents.Add(print);
                            break;

                        case ControlType.MultiColumns:
                            print = GetMultiColumsPrintContent(data, command);
                            if (print != null)
                                printContents.Add(print);
                            break;

                        case ControlType.TwoColumsMultiRow:
                            print = GetTwoColumsMultiRowPrintContent(data, command);
                            if (print != null)
                                printContents.Add(print);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLog($"PrintContentParse.Parse:{ex}");
            }

            // 补充表尾行数
            for (int l = 0; l < pobject.FooterLines; l++)
            {
                // Each footer line holds a single space plus a line break, left aligned.
                PrintContent pc = new PrintContent();
                pc.Format = RowFormat.Image;
                pc.Content = new StringBuilder().AppendLine(" ");
                pc.AlignStyle = AlignStyle.left;
                pc.FontStyle = FontStyle.ONE;
                pc.BitmapFile = string.Empty;
                printContents.Add(pc);
            }

            // The cut is added after the footer lines, so those blank lines print before the paper
            // is cut.
            if (pobject.CutType == PaperCutType.Partial)
            {
                PrintContent cpc = new PrintContent
                {
                    Format = RowFormat.Image,
                    Content = new StringBuilder(EscPosInstruction.PartialCut(0))
                };
                printContents.Add(cpc);
            }
            else if (pobject.CutType == PaperCutType.Full)
            {
                PrintContent cpc = new PrintContent
                {
                    Format = RowFormat.Image,
                    Content = new StringBuilder(EscPosInstruction.FullCut(0))
                };
                printContents.Add(cpc);
            }

            if (pobject.Beep)
            {
                print = new PrintContent();
                print.Format = RowFormat.Image;
                print.Content = new StringBuilder().Append(EscPosCommand.ParseEscPosCommand(command.BeepCommand));
            }

            return printContents;
        }

        /// <summary>
        /// Renders the content as a Code 128 image, 360 wide and 120 high, with the text as a label
        /// below, aligned like the row. The image is saved as a GUID-named BMP under
        /// temp\ReceiptPrint in the application folder. The item carries only that file path, with
        /// no command text. Returns null when Content is null.
        /// </summary>
        private PrintContent GetBarCodeContent(RowTemplate data, EscPosCommand command)
        {
            if (data.Content == null)
            {
                return null;
            }

            Barcode barcodeLib = new Barcode();
            barcodeLib.IncludeLabel = true;
            barcodeLib.LabelFont = new Font("Arial", 9);
            barcodeLib.AlternateLabel = data.Content.ToString();
            barcodeLib.Height = 120;
            barcodeLib.Width = Convert.ToInt16(360);
            switch (data.AlignStyle)
            {
                case AlignStyle.left:
                    barcodeLib.Alignment = AlignmentPositions.LEFT;
                    barcodeLib.LabelPosition = LabelPositions.BOTTOMLEFT;

                    break;

                case AlignStyle.center:
                    barcodeLib.Alignment = AlignmentPositions.CENTER;
                    barcodeLib.LabelPosition = LabelPositions.BOTTOMCENTER;

                    break;

                case AlignStyle.right:
                    barcodeLib.Alignment = AlignmentPositions.RIGHT;
                    barcodeLib.LabelPosition = LabelPositions.BOTTOMRIGHT;
                    break;
            }
            barcodeLib.ImageFormat = ImageFormat.Bmp;
            Image newImage = barcodeLib.Encode(BarcodeLib.TYPE.CODE128, data.Content.ToString());
            Bitmap bitmap = new Bitmap(newImage);
            // The folder path is built by string concatenation and ends with a backslash, so the
            // file name can be appended directly.
            string path = System.AppDomain.CurrentDomain.BaseDirectory + "temp\\ReceiptPrint\\";
            string bitmapPath = string.Format("{0}{1}.bmp", path, Guid.NewGuid());
            //判断temp文件夹是否存在，如果不存在则创建
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            //清理之前保存的bitmap
            if (File.Exists(bitmapPath))
                File.Delete(bitmapPath);
            bitmap.Save(bitmapPath, ImageFormat.Bmp);

            var printContent = new PrintContent
            {
                Format = RowFormat.BarCode,
                BitmapFile = bitmapPath,
                AlignStyle = data.AlignStyle,
                FontStyle = data.FontStyle
            };
            return printContent;
        }

        /// <summary>
        /// Content must not be null, because ToString runs before the emptiness check, and only an
        /// empty string returns null. The result is command text in this order: alignment, the
        /// store-data command with its computed length, the trimmed content, size, error-correction
        /// level, then the print command with a trailing line break.
        /// </summary>
        private PrintContent GetQrCodeContent(RowTemplate data, EscPosCommand command)
        {
            var content = data.Content.ToString();
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            PrintContent print = new PrintContent();
            print.Format = RowFormat.QrCode;
            StringBuilder qrcodeContext = new StringBuilder();
            switch (data.AlignStyle)
            {
                case AlignStyle.left:
                    qrcodeContext.Append(EscPosCommand.ParseEscPosCommand(command.AlignLeftCommand));
                    break;

                case AlignStyle.center:
                    qrcodeContext.Append(EscPosCommand.ParseEscPosCommand(command.AlignCenterCommand));
                    break;

                case AlignStyle.right:
                    qrcodeContext.Append(EscPosCommand.ParseEscPosCommand(command.AlignRightCommand));
                    break;
            }
            // The store-data length parameter counts the bytes of the trimmed content as it is sent
            // (GB18030) plus the three fixed bytes of the store function, so "ABC" gives 6.
            int pL = CharsetUtil.GB18030.GetByteCount(content.Trim()) + 3;
            // The "n" placeholder in the store command is replaced by the decimal text of pL
            // before the command is parsed.
            qrcodeContext.Append(EscPosCommand.ParseEscPosCommand(command.QrcodeStoreData.Replace("n", pL.ToString())));

            // The content is trimmed exactly as in the length calculation, so the declared length
            // matches the bytes that follow.
            qrcodeContext.Append(content.Trim());
            qrcodeContext.Append(EscPosCommand.ParseEscPosCommand(command.QrcodeSize.Replace("n", "7")));
            qrcodeContext.Append(EscPosCommand.ParseEscPosCommand(command.QrcodeErrorCorrectionLevel.Replace("n", "49")));
            qrcodeContext.AppendLine(EscPosCommand.ParseEscPosCommand(command.QrcodePrint));

            print.Content = qrcodeContext;
            return print;
        }

        /// <summary>
        /// Content must be a TableDataTemplate. Each header is either a single ColumnTemplate
        /// printed on its own line, or a list of ColumnTemplates joined into one line. Data rows
        /// follow the headers.
        /// </summary>
        private PrintContent GetTableContent(RowTemplate data, EscPosCommand command)
        {
            PrintContent print = new PrintContent();
            StringBuilder sb = new StringBuilder();
            TableDataTemplate templateData = data.Content as TableDataTemplate;

            string strSingle = "";
            foreach (var item in templateData.MultiHeaders)
            {
                var header = item.Value;
                if (header.IsAnLine)
                {
                    var columnPara = header.ColumnTemplate as ColumnTemplate;
                    strSingle = StringParse.ReplaceArgs(columnPara.Content, columnPara.ColumnWidth, columnPara.AlignStyle, columnPara.FontStyle, columnPara.LineStyle);
                    sb.AppendLine(strSingle);
                }
                else
                {
                    var columns = header.ColumnTemplate as List<ColumnTemplate>;
                    strSingle = "";
                    foreach (var column in columns)
                    {
                        strSingle += StringParse.ReplaceArgs(column.Content, column.ColumnWidth, column.AlignStyle, column.FontStyle, column.LineStyle);
                    }
                    sb.AppendLine(strSingle);
                }
            }

            foreach (var item in templateData.MultiTableDatas)
            {
                var rowParas = item.Value;
                strSingle = "";
                foreach (var para in rowParas)
                {
                    // A string row is printed alone at its own Width, and a null or empty row is
                    // skipped entirely.
                    if (para.type == DataType.String)
                    {
                        string rowData = para.RowData as string;
                        if (!string.IsNullOrEmpty(rowData))
                        {
                            strSingle = StringParse.ReplaceArgs(rowData, para.Width, para.AlignStyle, para.FontStyle, para.LineStyle);
                            sb.AppendLine(strSingle);
                        }
                    }
                    else
                    {
                        // Any other row holds a column list. GetLineBreak may turn it into several
                        // lines, and the AppendLine after it ends the last of them.
                        var columns = para.RowData as List<ColumnTemplate>;
                        sb = GetLineBreak(columns, sb, MaxLength);
                        sb.AppendLine();
                    }
                }
            }
            print.Format = RowFormat.Image;
            print.Content = sb;
            return print;
        }

        /// <summary>
        /// 获取换行内容
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="sb"></param>
        /// <param name="MaxLength"></param>
        /// <returns></returns>
        private StringBuilder GetLineBreak(List<ColumnTemplate> columns, StringBuilder sb, int MaxLength)
        {
            // Writes one physical line in which each column is padded to its ColumnWidth. Text
            // longer than its column is cut at the length CaptureLineBreak returns, and the
            // remainder goes into a Mapster copy of that column. The method then recurses on the
            // copies to print the next line, until every copy is empty. A column whose text fits
            // gets an empty copy, so it prints as blank padding and later lines stay aligned.
            int cn = 0;//记录下标
            List<ColumnTemplate> newColumns = new List<ColumnTemplate>();
            int tempPercentWidth = 0;
            foreach (var column in columns)
            {
                bool isLast = cn == columns.Count - 1;
                if (cn != 0)
                {
                    //第一个开始左边添加一个空格字符
                    column.Content = " " + column.Content.ToString().TrimStart();
                }
                // Every column except the last passes true as the final ReplaceArgs argument, and
                // the last passes false.
                bool newIsAnLine = !isLast;
                int columnActualLen = column.ColumnWidth;
                int columnContentLen = StringParse.GetLength(column.Content, column.FontStyle);
                if (columnActualLen >= columnContentLen)
                {
                    //打印原内容
                    sb.Append(StringParse.ReplaceArgs(column.Content, columnActualLen, column.AlignStyle, column.FontStyle, column.LineStyle, newIsAnLine));

                    //截取字符后，第一行已打印，剩余内容追加到缓冲区里
                    var newColumn = Mapster.TypeAdapter.Adapt<ColumnTemplate>(column);
                    newColumn.Content = "";
                    newColumns.Add(newColumn);
                }
                else
                {
                    //判断打印内容为英文还是中文
                    int len = StringParse.CaptureLineBreak(column.Content, column.FontStyle, columnActualLen);
                    // len comes from CaptureLineBreak for the column's font and width. firstPart
                    // and leftover together always hold the whole content, so no text is lost.
                    string firstPart = column.Content.Substring(0, len);
                    string leftover = column.Content.Substring(len);
                    //打印前半段截取
                    sb.Append(StringParse.ReplaceArgs(firstPart, columnActualLen, column.AlignStyle, column.FontStyle, column.LineStyle, newIsAnLine));

                    //截取字符后，第一行已打印，剩余内容追加到缓冲区里
                    var newColumn = Mapster.TypeAdapter.Adapt<ColumnTemplate>(column);
                    newColumn.Content = leftover;
                    newColumns.Add(newColumn);
                }

                tempPercentWidth += columnActualLen;
                cn++;
            }

            // Recursion stops once every carried copy is empty. Each level writes its line break
            // before the next line begins.
            var allCount = newColumns.Where(t => !string.IsNullOrEmpty(t.Content));
            if (allCount.Count() > 0)
            {
                sb.AppendLine();
                sb = GetLineBreak(newColumns, sb, MaxLength);
            }
            return sb;
        }

        private PrintContent GetSignle(RowTemplate data, EscPosCommand command)
        {
            // Prints one full-width line in this order: the font command (only when
            // IsSubmitFontsizeCommand is true), the alignment command, then the text padded to
            // MaxLength.
            PrintContent content = new PrintContent() { Format = RowFormat.Image, FontStyle = data.FontStyle, AlignStyle = data.AlignStyle };
            StringBuilder sb = new StringBuilder();
            if (IsSubmitFontsizeCommand)
            {
                sb.Append(EscPosCommand.ParseFontStyle(data.FontStyle, command));
            }

            sb.Append(AddAlignStyleCommand(data.AlignStyle, command));

            sb.AppendLine(StringParse.ReplaceArgs(data.Content.ToString(), MaxLength, data.AlignStyle, data.FontStyle, data.LineStyle));
            content.Content = sb;
            return content;
        }

        /// <summary>
        /// 添加对齐方式
        /// </summary>
        /// <param name="alignStyle"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        private string AddAlignStyleCommand(AlignStyle alignStyle, EscPosCommand command)
        {
            // Any align style other than left, center or right yields an empty string, so no
            // alignment command is sent.
            string result = "";
            switch (alignStyle)
            {
                case AlignStyle.left:
                    result = EscPosCommand.ParseEscPosCommand(command.AlignLeftCommand);
                    break;

                case AlignStyle.center:
                    result = EscPosCommand.ParseEscPosCommand(command.AlignCenterCommand);
                    break;

                case AlignStyle.right:
                    result = EscPosCommand.ParseEscPosCommand(command.AlignRightCommand);
                    break;
            }
            return result;
        }

        private PrintContent GetRow(RowTemplate data, EscPosCommand command)
        {
            // Content must be a List<string>, and each string becomes a full-width line. The font
            // command is always emitted here, without the IsSubmitFontsizeCommand check that
            // GetSignle and GetMultiColumsPrintContent make. No alignment command is added.
            PrintContent content = new PrintContent();
            content.Format = RowFormat.Image;
            StringBuilder result = new StringBuilder();

            List<string> dataRow = data.Content as List<string>;
            result.Append(EscPosCommand.ParseFontStyle(data.FontStyle, command));

            foreach (string dr in dataRow)
            {
                result.AppendLine(StringParse.ReplaceArgs(dr, MaxLength, data.AlignStyle, data.FontStyle, data.LineStyle));
            }

            content.Content = result;
            return content;
        }

        private PrintContent GetBitmap(RowTemplate data, EscPosCommand command)
        {
            // Returns null when the image file does not exist. Otherwise the item carries
            // alignment command text in Content and the path of a converted bitmap.
            var filePath = data.Content.ToString();
            if (!File.Exists(filePath))
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();

            switch (data.AlignStyle)
            {
                case AlignStyle.left:
                    sb.Append(EscPosCommand.ParseEscPosCommand(command.AlignLeftCommand));
                    break;

                case AlignStyle.center:
                    sb.Append(EscPosCommand.ParseEscPosCommand(command.AlignCenterCommand));
                    break;

                case AlignStyle.right:
                    sb.Append(EscPosCommand.ParseEscPosCommand(command.AlignRightCommand));
                    break;
            }

            // The output name is the MD5 of the source path plus the paper type's integer value.
            // The same image is therefore converted separately for each paper type, into a temp
            // folder next to the source.
            string fileName = Md5Util.Md5($"{filePath}_{(int)PagerType}", false);
            string directory = Path.GetDirectoryName(filePath) + "\\temp\\";
            string newName = directory + fileName + ".bmp";
            // The conversion is repeated when the static cache has no entry for the path, or when
            // the file has been deleted since it was cached.
            if (!_fileCache.ContainsKey(newName) || !File.Exists(newName))
            {
                using (Bitmap bitmap = new Bitmap(System.Drawing.Image.FromFile(filePath)))
                {
                    // For 80 mm paper this gives (80 − 10) × 8 = 560 pixels. Any other paper type
                    // uses 58, which gives (58 − 10) × 8 = 384.
                    int maxWidth = ((_pagerType == PagerType.FWide80 ? 80 : 58) - 10) * 8;//打印纸的最大宽度，去除左右等各5mm
                    string source;
                    // A wider image is scaled down to maxWidth with its aspect ratio kept, saved
                    // under a GUID name, and used as the source. A narrower image is used as it
                    // is.
                    if (bitmap.Width > maxWidth)
                    {
                        // 生成压缩图
                        string resizedFile = string.Format("{0}resized-{1:N}.bmp", directory, Guid.NewGuid());
                        if (!Directory.Exists(directory))
                            Directory.CreateDirectory(directory);
                        if (File.Exists(resizedFile))
                            File.Delete(resizedFile);
                        //等比缩放
                        using (var resize = ImageUtil.ResizeByWidthAspectRatioKept(bitmap, maxWidth))
                        {
                            resize.Save(resizedFile, ImageFormat.Bmp);
                        }
                        source = resizedFile;
                    }
                    else
                    {
                        source = filePath;
                    }


                    // 灰度图
                    ImageUtil.ImageBinarizationFixed(source, newName);
                    // The output path is cached only after the conversion call returns. A failure
                    // there leaves no entry, so the conversion is tried again on the next call.
                    _fileCache[newName] = newName;
                }
            }


            return new PrintContent
            {
                Format = RowFormat.Picture,
                Content = sb,
                BitmapFile = newName
            };
        }

        /// <summary>
        /// 在一行需要打印多个列时
        /// 按比例分配每个列所占行的字符长度
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private PrintContent GetMultiColumsPrintContent(RowTemplate data, EscPosCommand command)
        {
            // Gives each column max(its text length, its percent share of MaxLength) cells.
            // countTooLength tracks the cells used so far, and calcTotalPercentWidth tracks the
            // sum of earlier columns' shares, which is where the current column's share begins.
            // Once the columns have run past their shares, a column is narrowed or moved to a new
            // line. Every column is left-aligned by command, and each ReplaceArgs call aligns text
            // within its own width.
            PrintContent content = new PrintContent();
            content.Format = RowFormat.Image;

            StringBuilder sb = new StringBuilder();
            if (IsSubmitFontsizeCommand)
            {
                sb.Append(EscPosCommand.ParseFontStyle(data.FontStyle, command));
            }
            sb.Append(AddAlignStyleCommand(AlignStyle.left, command));

            var list = data.Content as List<ColumnTemplate>;
            int forLooper = 0;//for循环下标
            int countTooLength = 0;//打印的总字符个数
            int calcTotalPercentWidth = 0;
            foreach (var column in list)
            {
                bool isLast = forLooper == list.Count - 1;
                bool isAnLine = !isLast;

                int columnActualLength = StringParse.GetLength(column.Content, column.FontStyle);

                int calcPercentWidth = (MaxLength * column.Percent) / 100;//计算显示宽度
                int realPercentWidth = Math.Max(columnActualLength, calcPercentWidth); //取原始字符和计算显示宽度的最大值

                // Worked example: MaxLength 32, percents 50/25/25, text lengths 10/12/3. The first
                // column gets 16 cells. The second gets 12, because its text is longer than its
                // 8-cell share. That uses 28 cells, against shares totalling 24. The last column
                // fits (3 + 28 ≤ 32), so its width is 8 − (28 − 24) = 4, ending at exactly 32.
                if (isLast && columnActualLength + countTooLength <= MaxLength)
                {
                    //最后一个按比例计算并有剩余的
                    if (countTooLength > calcTotalPercentWidth)
                    {
                        //用总字符个数裕增量算
                        realPercentWidth += (calcTotalPercentWidth - countTooLength);
                    }
                    sb.Append(StringParse.ReplaceArgs(column.Content, realPercentWidth, column.AlignStyle, column.FontStyle, column.LineStyle, isAnLine));
                    countTooLength += realPercentWidth;
                }
                else if (countTooLength > calcTotalPercentWidth)
                {
                    sb.AppendLine();
                    int cLen = StringParse.GetCharCapacity(calcTotalPercentWidth, column.FontStyle, false);
                    sb.Append("".PadLeft(cLen, Space));

                    // A column with a suffix is right-aligned when it wraps, whatever its own
                    // AlignStyle.
                    var alignStyle = !string.IsNullOrEmpty(column.Suffix) ? AlignStyle.right : column.AlignStyle;
                    sb.Append(StringParse.ReplaceArgs(column.Content, realPercentWidth, alignStyle, column.FontStyle, column.LineStyle, isAnLine));
                    // After a wrap, the running total restarts at the share's start plus this
                    // column's width.
                    countTooLength = calcTotalPercentWidth + realPercentWidth;
                }
                else
                {
                    //按比例打印
                    sb.Append(StringParse.ReplaceArgs(column.Content, realPercentWidth, column.AlignStyle, column.FontStyle, column.LineStyle, isAnLine));
                    countTooLength += realPercentWidth;
                }
                forLooper++;
                calcTotalPercentWidth += calcPercentWidth;
            }
            sb.AppendLine();
            content.Content = sb;
            return content;
        }

        private PrintContent GetTwoColumsPrintContent(RowTemplate data, EscPosCommand command)
        {
            // Content must be a Tuple of two ColumnTemplates. The first column takes exactly its
            // own text length, and the second is aligned within the rest of the line. For example,
            // with MaxLength 32 and "Total:" (6 cells), the second column gets 26.
            PrintContent content = new PrintContent { Format = RowFormat.Image };

            var columns = data.Content as Tuple<ColumnTemplate, ColumnTemplate>;
            StringBuilder text = new StringBuilder();

            string temp = "";
            int pos = StringParse.GetLength(columns.Item1.Content.ToString(), columns.Item1.FontStyle);
            temp = StringParse.ReplaceArgs(columns.Item1.Content.ToString(), pos, columns.Item1.AlignStyle, columns.Item1.FontStyle, columns.Item1.LineStyle, false);
            temp += StringParse.ReplaceArgs(columns.Item2.Content.ToString(), (MaxLength - pos), columns.Item2.AlignStyle, columns.Item2.FontStyle, columns.Item2.LineStyle, false);
            text.AppendLine(temp ?? "");

            content.Content = text;
            return content;
        }

        private PrintContent GetTwoColumsMultiRowPrintContent(RowTemplate data, EscPosCommand command)
        {
            // Content must be a list of three-column tuples, each producing two lines. Item1's
            // width is its percent share. If Item1's text is longer than that share, Item1 gets a
            // line of its own at its text length. The next line then holds Item3 at its share,
            // followed by Item2 in MaxLength minus Item3's text length.
            PrintContent content = new PrintContent
            { Format = RowFormat.Image };

            var columns = data.Content as List<Tuple<ColumnTemplate, ColumnTemplate, ColumnTemplate>>;
            StringBuilder text = new StringBuilder();

            string temp = "";
            int pos = MaxLength;
            foreach (var column in columns)
            {
                pos = StringParse.GetLength(column.Item1.Content.ToString(), column.Item1.FontStyle);
                int charWidth = (MaxLength * (column.Item1.Percent) / 100);
                // Example: MaxLength 32 and Item1 at 50% give a share of 16. An Item1 text of 20
                // cells exceeds it and takes the first branch. A text of 10 cells takes the else
                // branch, where Item2 gets 32 − 10 = 22 cells.
                if (pos > charWidth)
                {
                    temp = StringParse.ReplaceArgs(column.Item1.Content.ToString(), pos, column.Item1.AlignStyle, column.Item1.FontStyle, column.Item1.LineStyle, false);

                    text.AppendLine(temp ?? "");

                    charWidth = (MaxLength * (column.Item3.Percent) / 100);

                    temp = StringParse.ReplaceArgs(column.Item3.Content.ToString(), charWidth, column.Item3.AlignStyle, column.Item3.FontStyle, column.Item3.LineStyle, false);

                    int len = StringParse.GetLength(column.Item3.Content.ToString(), column.Item3.FontStyle);

                    charWidth = (MaxLength - len);
                    temp += StringParse.ReplaceArgs(column.Item2.Content.ToString(), charWidth, column.Item2.AlignStyle, column.Item2.FontStyle, column.Item2.LineStyle, false);
                }
                else
                {
                    // Item1 is padded to its share, but Item2's width comes from Item1's text
                    // length, pos. Item3 follows after a "\n" at its own share.
                    temp = StringParse.ReplaceArgs(column.Item1.Content.ToString(), charWidth, column.Item1.AlignStyle, column.Item1.FontStyle, column.Item1.LineStyle, false);
                    charWidth = (MaxLength - pos);
                    temp += StringParse.ReplaceArgs(column.Item2.Content.ToString(), charWidth, column.Item2.AlignStyle, column.Item2.FontStyle, column.Item2.LineStyle, false);
                    temp += "\n";

                    charWidth = (MaxLength * (column.Item3.Percent) / 100);
                    temp += StringParse.ReplaceArgs(column.Item3.Content.ToString(), charWidth, column.Item3.AlignStyle, column.Item3.FontStyle, column.Item3.LineStyle, false);
                }

                text.AppendLine(temp ?? "");
            }

            content.Content = text;
            return content;
        }

        /// <summary>
        /// 获取指定机型修正的打印空格
        /// </summary>
        /// <param name="printerBrandId">机型ID</param>
        /// <returns>一个整型数</returns>
        public static int GetLineCharsAmended(long printerBrandId)
        {
            // Returns -3 for printer brand IDs 7 and 20221213, and 0 for any other ID.
            int amended = 0;
            if (printerBrandId == 7 || printerBrandId == 20221213)
                amended = -3;
            return amended;
        }
    }
}
