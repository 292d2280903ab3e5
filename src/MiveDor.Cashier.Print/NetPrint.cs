/*
 * Prints tickets and opens the cash box on a network printer addressed by
 * PrinterObject.NET_IP_ADDRESS, using the Pos_add_dll_Pos functions. OpenNetPort stores the handle
 * in _IntPtr and makes a second attempt after 100 ms if the first fails. PrintContent writes each
 * row between POS_StartDoc and POS_EndDoc and calls POS_Close in its finally block. Image rows
 * send their optional GB18030 text followed by the bitmap bytes; other rows send only their text.
 * DoPrint turns exceptions into a failure tuple, but OpenCashBox lets them through.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.DLL;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Text;
using System.Threading;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// 网口打印
    /// </summary>
    public class NetPrint : PrintBase
    {
        //打开通讯
        IntPtr _IntPtr;

        /// <summary>
        /// Returns (true, "") once PrintContent returns without throwing, and (false, "端口打开失败")
        /// when both open attempts give -1.
        /// </summary>
        public override Tuple<bool, string> DoPrint(TicketBase ticketBase)
        {
            try
            {
                if (OpenNetPort())
                {
                    //打包打印内容
                    List<PrintContent> list = this.BuildPrintContent(ticketBase, true);

                    PrintContent(list);

                    return Tuple.Create(true, "");
                }
                else
                {
                    return Tuple.Create(false, "端口打开失败");
                }
            }
            catch (Exception)
            {
                // This close also covers exceptions thrown before PrintContent runs, such as in
                // BuildPrintContent. For exceptions from PrintContent, its finally block has
                // already closed the port.
                Pos_add_dll_Pos.POS_Close();
                return Tuple.Create(false, "打印异常");
            }
        }

        /// <summary>
        /// Makes at most two POS_Open attempts, 100 ms apart, and succeeds as soon as one returns a
        /// handle other than -1. Example: if the first call returns -1 and the second a valid
        /// handle, one line is logged and the result is true.
        /// </summary>
        private bool OpenNetPort()
        {
            _IntPtr = IntPtr.Zero;
            string ip = this.PrinterObject.NET_IP_ADDRESS;
            //网口通讯打开失败时重试一次
            _IntPtr = Pos_add_dll_Pos.POS_Open(ip, 0, 0, 0, 0, 21);
            if ((int)_IntPtr == -1)
            {
                LogManager.WriteLog("网口打开失败!重试一次！ip地址：" + ip);
                // The fixed 100 ms pause is the only wait between the two attempts.
                Thread.Sleep(100);
                _IntPtr = Pos_add_dll_Pos.POS_Open(ip, 0, 0, 0, 0, 21);
                if ((int)_IntPtr == -1)
                {
                    LogManager.WriteLog("重试网口依然打开失败!放弃打印！");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends nothing for an empty list or when POS_StartDoc fails; exceptions are logged and
        /// passed on, so DoPrint reports the failure.
        /// </summary>
        private void PrintContent(List<PrintContent> pcontent)
        {
            try
            {
                if (pcontent.Count > 0)
                {
                    if (Pos_add_dll_Pos.POS_StartDoc())
                    {
                        // Rows are written in list order, so the order BuildPrintContent returns
                        // is the order on paper.
                        foreach (PrintContent content in pcontent)
                        {
                            // The three image formats below have identical bodies: optional text,
                            // then the bitmap.
                            switch (content.Format)
                            {
                                //嵌入一行图片
                                case RowFormat.StartOneImage:
                                    {
                                        {
                                            // A null or empty text is skipped, but the image bytes
                                            // are sent regardless.
                                            if (content.Content != null &&
                                                !string.IsNullOrEmpty(content.Content.ToString()))
                                            {
                                                var bytesContent = CharsetUtil.GB18030.GetBytes(content.Content.ToString());
                                                Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesContent,
                                                    (uint)bytesContent.Length);
                                            }

                                            //发送图片的字节数据
                                            byte[] bytesCutImage = BuildeBitmapData(content.BitmapFile);
                                            // The bitmap array is written whole, with its length
                                            // cast to uint.
                                            Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesCutImage, (uint)bytesCutImage.Length);

                                        }
                                        break;
                                    }
                                case RowFormat.Image:
                                    {
                                        if (content.Content != null && !string.IsNullOrEmpty(content.Content.ToString()))
                                        {
                                            var bytesContent = CharsetUtil.GB18030.GetBytes(content.Content.ToString());
                                            Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesContent,
                                                (uint)bytesContent.Length);
                                        }
                                        //发送图片的字节数据
                                        byte[] bytesImage = BuildeBitmapData(content.BitmapFile);
                                        Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesImage, (uint)bytesImage.Length);
                                        break;
                                    }
                                case RowFormat.OneImage:
                                    {
                                        if (content.Content != null && !string.IsNullOrEmpty(content.Content.ToString()))
                                        {
                                            var bytesContent = CharsetUtil.GB18030.GetBytes(content.Content.ToString());
                                            Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesContent,
                                                (uint)bytesContent.Length);
                                        }
                                        //发送图片的字节数据
                                        var bytesImage = BuildeBitmapData(content.BitmapFile);
                                        Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesImage, (uint)bytesImage.Length);
                                        break;
                                    }
                                // Text rows have no null check: a null Content throws, which is
                                // logged and rethrown below, and DoPrint then returns (false,
                                // "打印异常").
                                default:
                                    {
                                        var bytesContent = CharsetUtil.GB18030.GetBytes(content.Content.ToString());
                                        Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesContent, (uint)bytesContent.Length);
                                        break;
                                    }
                            }
                        }
                        // Only reached when every row was written without an exception.
                        Pos_add_dll_Pos.POS_EndDoc();
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.WriteLog(string.Format("网口打印异常：{0}", e));
                throw;
            }
            finally
            {
                // Runs on every path, including the empty list and a false POS_StartDoc, so each
                // call closes the port OpenNetPort opened.
                Pos_add_dll_Pos.POS_Close();
            }
        }

        /// <summary>
        /// Nothing here catches exceptions. An exception rethrown by PrintContent or thrown by
        /// BuildOpenCashBoxContent reaches the caller; when called through
        /// PrintManager.OpenCashBox, that is the worker loop's handler. If both opens fail, nothing
        /// is sent.
        /// </summary>
        public override void OpenCashBox()
        {
            S_Logger.Info("网卡打印机开钱箱");
            //打包开钱箱打印内容
            List<PrintContent> openCashContent = BuildOpenCashBoxContent();
            //打开端口
            if (OpenNetPort())
            {
                PrintContent(openCashContent);
            }
        }
    }
}
