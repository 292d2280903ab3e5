/*
 * Shared base for the receipt printer drivers. It holds the printer settings and the practice
 * flag, and turns a ticket into a list of PrintContent rows that subclasses send through their own
 * native calls. BuildPrintContent is the main path: it applies brand-specific command changes,
 * rebuilds the ticket's row templates, shifts the line length by the brand's amendment and parses
 * the rows against PrinterObject. BuildOpenCashBoxContent produces the cash-drawer command rows,
 * and the font-size helpers map template styles to the sizes that drivers pass to their printers.
 * DoPrint and OpenCashBox do nothing here, and drivers override them.
 */
using NLog;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Print.LabelPrinter;
using MiveDor.Cashier.Print.ReceiptPrint;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MiveDor.Cashier.Print
{
    public class PrintBase
    {
        /// <summary>
        /// Static and shared by every subclass; because GetCurrentClassLogger runs where this field
        /// is declared, the logger is named after PrintBase.
        /// </summary>
        protected static readonly NLog.Logger S_Logger = NLog.LogManager.GetCurrentClassLogger();
        public PrinterObject PrinterObject { get; set; }

        /// <summary>
        /// 挂单设置是否选中
        /// </summary>
        public bool IsHomeOpenCashBox { get; set; }

        /// <summary>
        /// Copied into PrintContentParse on each BuildPrintContent call.
        /// </summary>
        public bool IsPracticeMode { get; set; }

        public List<VariableValueTemplate> values { get; set; }

        /// <summary>
        /// 开始打印
        /// </summary>
        /// <param name="ticketBase"></param>
        /// <returns></returns>
        public virtual Tuple<Boolean, String> DoPrint(TicketBase ticketBase)
        {
            return Tuple.Create(true, "");
        }

        /// <summary>
        /// 开钱箱
        /// </summary>
        public virtual void OpenCashBox()
        {

        }

        /// <summary>
        /// 根据品牌修改打印指令
        /// </summary>
        public virtual void ModifyCommand()
        {
            #region Hasar 无法设置为小号字体，且无法取消字体加粗
            //Hasar 无法设置为小号字体，且无法取消字体加粗
            //不可见字符
            //27 33 0 放大       ?   !   \0
            //28 33 2 半角宽体字 <sp> !   \0
            if (this.PrinterObject != null && this.PrinterObject.BrandId == 8 && this.PrinterObject.EscPosCommand != null)
            {
                // Overwrites the normal-text command only for brand 8, and only when an
                // EscPosCommand exists; every other brand keeps its configured command.
                // BuildPrintContent calls this first, so the change is in place before parsing.
                this.PrinterObject.EscPosCommand.NormalCommand = "27,33,0,28,33,2";
            }
            #endregion
        }

        /// <summary>
        /// 开钱箱模板指令
        /// </summary>
        public List<PrintContent> BuildOpenCashBoxContent()
        {
            List<PrintContent> content = new List<PrintContent>();
            // Requires PrinterObject and its EscPosCommand to be set, since every command is read
            // from them.
            EscPosCommand cmd = this.PrinterObject.EscPosCommand;
            var p = new PrintContent
            {
                Format = RowFormat.OpenCashboxNum
            };
            p.Content = new StringBuilder().Append(EscPosCommand.ParseEscPosCommand(cmd.InitCommand));
            S_Logger.Info("初始化钱箱指令" + cmd.InitCommand);

            // When neither PrinterObject.OpenCashbox nor IsHomeOpenCashBox is set, the returned
            // list is empty.
            if (this.PrinterObject.OpenCashbox || this.IsHomeOpenCashBox)
            {
                var pp = new PrintContent
                {
                    Format = RowFormat.OpenCashboxNum,
                    Content = new StringBuilder(EscPosCommand.ParseEscPosCommand(cmd.CashboxCommand))
                };
                var ppp = new PrintContent
                {
                    Format = RowFormat.OpenCashboxNum,
                    Content = new StringBuilder(EscPosCommand.ParseEscPosCommand(cmd.CashboxCommandPin5))
                };
                // The standard drawer command is added first, then the pin-5 variant.
                content.Add(pp);
                content.Add(ppp);

                S_Logger.Debug("构造开钱箱指令完成");
            }
            return content;
        }

        /// <summary>
        /// 构造打印内容
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="fontSizeCommand">是否需要在删减超长行时提交设置字号指令。
        /// 比如：托利多Plus需要设置字号后打印，SNBC等不需要；
        /// 当PrinterObject.LineChars小于实际时如果fontSizeCommand为true，提交XSetSmallFont()指令，会导致文字变大；
        /// </param>
        /// <returns></returns>
        public List<PrintContent> BuildPrintContent(TicketBase ticket, bool fontSizeCommand = true)
        {
            // Brand changes go first so the parser below sees the adjusted commands.
            ModifyCommand();
            // Rows from any earlier build are dropped, so the template data reflects only this
            // rebuild.
            ticket.RowTemplateDatas.Clear();
            ticket.BuildTemplateData();
            PrintContentParse printContentParse = new PrintContentParse
            {
                PagerType = ticket.pageType,
                RowTemplateDatas = ticket.RowTemplateDatas,
                IsSubmitFontsizeCommand = fontSizeCommand,
                IsPracticeMode = IsPracticeMode
            };

            // A zero amendment leaves the parser's MaxLength as it is; any other value shifts it.
            // For example, a MaxLength of 40 with an amendment of 2 becomes 42.
            var lineCharsAmended = PrintContentParse.GetLineCharsAmended(PrinterObject.BrandId);
            if (lineCharsAmended != 0)
            {
                printContentParse.MaxLength += lineCharsAmended;
            }

            // Set to true on every build, replacing any value the caller assigned earlier.
            PrinterObject.InitCommand = true;
            List<PrintContent> content = printContentParse.Parse(PrinterObject);

            // The readable dump is built only when debug logging is on. Any failure while building
            // it goes to ExceptionHandler, so the content is still returned.
            if (S_Logger.IsDebugEnabled)
            {
                try
                {
                    StringBuilder buffer = new StringBuilder(Environment.NewLine);
                    content.ForEach(o =>
                    {
                        if (o.Content != null)
                        {
                            buffer.Append(PrintHelper.GetHumanReadableTextFailureWithAscii(o.Content.ToString()));
                        }
                    });
                    S_Logger.Debug($"构造的打印内容：{buffer}");
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "记录小票内容日志过程发生错误");
                }
            }

            return content;
        }

        /// <summary>
        /// 实际付款金额，少找零金额 ，应找零金额 同时低者    去掉实付金额 
        /// </summary>
        /// <param name="rowTemplateDatas"></param>
        private void RemoveDuplicatePaymentInfo(List<RowTemplate> rowTemplateDatas)
        {
            if (rowTemplateDatas == null || rowTemplateDatas.Count == 0)
            {
                return;
            }
            // 实付金额只输出一条，其它重复行删除
            bool found = false;

            // Walking from the end lets RemoveAt drop a row without shifting the rows still to be
            // visited, and the last matching row is the one kept. Example: for rows [paid, note,
            // paid], index 2 sets found and stays, and index 0 is removed, leaving [note, paid].
            for (int i = rowTemplateDatas.Count - 1; i >= 0; i--)
            {
                RowTemplate row = rowTemplateDatas[i];
                // A plain text row matches when its string content contains the 实付金额 label.
                if (row.ControlType == ControlType.TagContent)
                {
                    String content = row.Content as String;
                    if (content != null && content.Contains("实付金额"))
                    {
                        if (found)
                        {
                            rowTemplateDatas.RemoveAt(i);
                        }
                        else
                        {
                            found = true;
                        }
                        continue;
                    }
                }
                // Two-column rows match on the first column only. AutoAlignCols rows whose content
                // is not a tuple fall through to the column-list check below.
                if (row.ControlType == ControlType.TagValue || row.ControlType == ControlType.AutoAlignCols)
                {
                    Tuple<ColumnTemplate, ColumnTemplate> t = row.Content as Tuple<ColumnTemplate, ColumnTemplate>;
                    if (t != null)
                    {
                        if (t.Item1.Content.ToString().Contains("实付金额"))
                        {
                            if (found)
                            {
                                rowTemplateDatas.RemoveAt(i);
                            }
                            else
                            {
                                found = true;
                            }
                            continue;
                        }
                    }
                }
                if (row.ControlType == ControlType.AutoAlignCols)
                {
                    List<ColumnTemplate> cols = row.Content as List<ColumnTemplate>;
                    if (cols != null)
                    {
                        // Any column containing the label decides the whole row, and break stops
                        // at the first match, so a row is removed at most once.
                        foreach (ColumnTemplate c in cols)
                        {
                            if (c.Content.ToString().Contains("实付金额"))
                            {
                                if (found)
                                {
                                    rowTemplateDatas.RemoveAt(i);
                                }
                                else
                                {
                                    found = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 生成打印的字2进制节数组模式的指令
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static byte[] BuildeBitmapData(String filename)
        {
            return EscPosInstruction.BuildBitmapData(filename);
        }

        /// <summary>
        /// 模板字体大小转换为物理字体大小
        /// </summary>
        /// <param name="style"></param>
        /// <returns></returns>
        public int Trans2FontSize(FontStyle style)
        {
            // Example: Headline, BigHeadline and Big give 48; Default and any other style give 24.
            switch (style)
            {
                case FontStyle.Default:
                    return 24;
                case FontStyle.BigHeadline:
                case FontStyle.Headline:
                case FontStyle.Big:
                    return 48;
                default:
                    return 24;
            }
        }

        public int Trans3FontSize(FontStyle style)
        {
            // Big, Headline and BigHeadline give 23; every other style, Default included, gives
            // 12.
            switch (style)//主要是对小字调整
            {
                case FontStyle.BigHeadline:
                case FontStyle.Headline:
                case FontStyle.Big:
                    return 23;
                default:
                    return 12;
            }
        }
    }
}
