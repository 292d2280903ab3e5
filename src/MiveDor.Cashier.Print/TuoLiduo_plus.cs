/*
 * Prints a ticket through the Pos_ad_dll_tuoliduo native library, sending each row as its own
 * call. DoPrint clears several PrinterObject flags and builds the rows through the base class with
 * font-size commands off and cutting suppressed. It then prints the header blank lines, each row
 * and the footer blank lines, calls BeginPrint(0), and calls BeginPrint(8) when a cut type is
 * configured. A checked call whose result differs from HS_OK marks the print as failed without
 * stopping it, and any exception ends in a failure tuple.
 */
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.DLL.ImportDLL;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MiveDor.Cashier.Print
{
    public class TuoLiduo_plus : PrintBase
    {
        private static readonly NLog.Logger s_logger = NLog.LogManager.GetCurrentClassLogger();
        private const Int32 HS_OK = 0xf0;
        private const Int32 HS_ERROR = 0xff;
        private const Int32 FONTSIZE_TOO_SMALL = 0xf2;
        private const Int32 FONTSIZE_TOO_BIG = 0xf3;
        private const int MaxTextLength = 40960;

        public override Tuple<Boolean, String> DoPrint(TicketBase ticketBase)
        {
            try
            {
                // Cleared before building so the parser sees them switched off; they are not
                // restored after DoPrint returns.
                PrinterObject.OpenCashbox = false;
                PrinterObject.FeedBackRow = 0;
                PrinterObject.InitCommand = false;
                PrinterObject.Beep = false;

                // The rows are built with cutting set to No, and the saved setting is then put
                // back, so it decides the BeginPrint(8) call at the end.
                var cutType = PrinterObject.CutType;
                PrinterObject.CutType = PaperCutType.No;
                List<PrintContent> content = base.BuildPrintContent(ticketBase, false);
                PrinterObject.CutType = cutType;

                PrintEmptyLines(PrinterObject.HeaderLines);
                int textbytes = 0;
                bool printFailed = false;
                foreach (PrintContent c in content)
                {
                    switch (c.Format)
                    {
                        //图片
                        case RowFormat.Bitmap:
                        case RowFormat.QRCode:
                        case RowFormat.BarCode:
                            {
                                // Image-like rows print the file named in BitmapFile, not Content,
                                // followed by BeginPrint(7); neither result is checked.
                                Pos_ad_dll_tuoliduo.PrintBitmapFile(c.BitmapFile, 0);
                                Pos_ad_dll_tuoliduo.BeginPrint(7);
                                break;
                            }
                        //文本
                        default:
                            {
                                string text = c.Content.ToString();
                                byte[] bytes = GetTextBytes(text);
                                // The GB18030 bytes are printed across PageWidth at the size
                                // GetFontSize picks for the row's style.
                                int fontsize = GetFontSize(c.FontStyle);
                                int ret = -1;
                                ret = Pos_ad_dll_tuoliduo.PrintTextByPaperWidth(bytes, fontsize, PrinterObject.PageWidth);
                                if (ret != HS_OK)
                                {
                                    printFailed = true;
                                }

                                // The running count adds the string length of each text row. Going
                                // past MaxTextLength only logs an error, and printing continues.
                                textbytes += text.Length;
                                if (s_logger.IsTraceEnabled)
                                {
                                    s_logger.Trace($"调用PrintTextByPaperWidth()，打印内容：{text}，字号：{fontsize}，函数结果：{ret}");
                                    s_logger.Trace($"累计已打印文本字节数:{textbytes}");
                                }
                                if (textbytes > MaxTextLength)
                                {
                                    s_logger.Error($"累计已打印文本字节数已超过最大值，打印异常");
                                }

                                break;
                            }
                    }
                }
                PrintEmptyLines(PrinterObject.FooterLines);

                // Runs after all rows and footer lines are sent; a result other than HS_OK marks
                // failure, but the cut step below still runs.
                int re = Pos_ad_dll_tuoliduo.BeginPrint(0);
                if (re != HS_OK)
                {
                    printFailed = true;
                }
                if (s_logger.IsTraceEnabled)
                {
                    s_logger.Trace($"调用printTestResult()函数结果：{re}");
                }

                if (s_logger.IsTraceEnabled)
                {
                    s_logger.Trace($"切纸方式：{PrinterObject.CutType}");
                }
                if (this.PrinterObject.CutType != PaperCutType.No)
                {
                    var r1 = Pos_ad_dll_tuoliduo.BeginPrint(8);
                    if (r1 != HS_OK)
                    {
                        printFailed = true;
                    }
                    if (s_logger.IsTraceEnabled)
                    {
                        s_logger.Trace($"调用切纸指令，返回：{r1}");
                    }
                }

                // printFailed collects every checked step, so one bad text row fails the whole
                // result even though the remaining rows were still sent.
                if (printFailed)
                {
                    return Tuple.Create(false, "打印异常");
                }
                return Tuple.Create<bool, string>(true, "");
            }
            catch (Exception ex)
            {
                LogManager.WriteLog($"托利多Plus打印机打印小票异常：{ex}");
                return Tuple.Create(false, "打印异常");
            }
        }

        /// <summary>
        /// 获取字体大小
        /// </summary>
        /// <returns></returns>
        protected virtual int GetFontSize(FontStyle fontStyle)
        {
            // Subclasses can override this to change sizes; here Default gives 24, and Big or the
            // headline styles give 48.
            return Trans2FontSize(fontStyle);
        }

        private void PrintEmptyLines(int lines)
        {
            // Zero or negative counts print nothing. For 3 lines, the buffer holds three
            // space-plus-CRLF entries sent in one call at the default size.
            if (lines > 0)
            {
                StringBuilder sBuffer = new StringBuilder();
                for (int i = 0; i < lines; i++)
                {
                    sBuffer.Append(" \r\n");
                }
                Pos_ad_dll_tuoliduo.PrintTextByPaperWidth(GetTextBytes(sBuffer.ToString()), GetFontSize(FontStyle.Default), PrinterObject.PageWidth);
            }
        }

        public override void OpenCashBox()
        {
            // Goes straight to the native drawer call, independent of DoPrint and of the
            // OpenCashbox flag that DoPrint clears.
            s_logger.Info("托利多打印机准备开钱箱");
            //按照SDK指导写法
            Pos_ad_dll_tuoliduo.OpenCashDrawerEx();
        }
        
        /// <summary>
        /// 返回字符返Unicode编码的字节数组
        /// </summary>
        /// <returns></returns>
        private Byte[] GetTextBytes(string unicodestring)
        {
            // GB18030 is the byte form that every PrintTextByPaperWidth call in this class
            // receives.
            return CharsetUtil.GB18030.GetBytes(unicodestring);
        }
    }
}
