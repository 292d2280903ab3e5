/*
 * Prints tickets and opens the cash box on a USB printer through the Pos_add_dll_Pos native
 * functions. Each public operation opens the port and stores the returned handle in _IntPtr. It
 * then builds content rows with the base class, writes them between POS_StartDoc and POS_EndDoc,
 * and closes the port in a finally block. Image rows first send their optional text as GB18030
 * bytes and then the bitmap bytes; other rows send only their text. DoPrint reports the outcome as
 * a (success, message) tuple, while OpenCashBox only logs failures.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.DLL;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Text;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// 北洋USB打印
    /// </summary>
    public class BeiyangUsbPrint : PrintBase
    {
        /// <summary>
        /// Handle returned by POS_Open: IntPtr.Zero means no port is open and -1 means the open
        /// failed. Every POS_WriteFile call in PrintContent takes it, so OpenUsbPort must run
        /// first.
        /// </summary>
        IntPtr _IntPtr;

        /// <summary>
        /// Returns (true, "") once PrintContent returns without throwing. Returns (false, ...) when
        /// the port does not open or anything throws; the exception is logged and not rethrown. The
        /// finally block also runs after the early returns, so the port is closed even when opening
        /// failed.
        /// </summary>
        public override Tuple<bool, string> DoPrint(TicketBase ticketBase)
        {
            try
            {
                if (OpenUsbPort())
                {
                    //打包打印内容
                    List<PrintContent> list = this.BuildPrintContent(ticketBase, true);

                    // Success here only means no exception was thrown, not that anything reached
                    // the paper.
                    PrintContent(list);

                    return Tuple.Create(true, "");
                }
                else
                {
                    return Tuple.Create(false, "端口打开失败");
                }
            }
            catch (Exception e)
            {
                // The whole exception text goes to the log; the caller only gets the fixed
                // message.
                LogManager.WriteLog(string.Format("北洋usb打印异常：{0}", e));
                return Tuple.Create(false, "打印异常");
            }
            finally
            {
                // Runs after the return value is built, and after a failed open as well, where the
                // -1 handle makes CloseUsbPort skip POS_Close.
                CloseUsbPort();
            }
        }

        /// <summary>
        /// Calls POS_Close only for a handle that is neither zero nor -1, then resets the field to
        /// zero, so a second call skips POS_Close.
        /// </summary>
        private void CloseUsbPort()
        {
            if (_IntPtr != IntPtr.Zero && (int)_IntPtr != -1)
            {
                Pos_add_dll_Pos.POS_Close();
            }
            _IntPtr = IntPtr.Zero;
        }

        /// <summary>
        /// Opens the fixed device name "BYUSB-0" with no retry; only a handle of -1 counts as a
        /// failure.
        /// </summary>
        private bool OpenUsbPort()
        {
            //打开端口
            _IntPtr = IntPtr.Zero;
            // The numeric arguments are passed as they stand; the network and serial printers use
            // 21 and 3 as the last argument instead of 19.
            _IntPtr = Pos_add_dll_Pos.POS_Open("BYUSB-0", 0, 0, 0, 0, 19);
            if ((int)_IntPtr == -1)
            {
                LogManager.WriteLog("打开北洋usb打印端口失败");
                return false;
            }
            return true;
        }


        /// <summary>
        /// Sends nothing when the list is empty or POS_StartDoc returns false; the callers
        /// call POS_Close after use.
        /// </summary>
        private void PrintContent(List<PrintContent> pcontent)
        {
            if (pcontent.Count <= 0)
            {
                return;
            }

            // POS_EndDoc is reached only after POS_StartDoc returned true, which keeps the two
            // calls paired.
            if (Pos_add_dll_Pos.POS_StartDoc())
            {
                foreach (PrintContent content in pcontent)
                {
                    // The three image formats below have identical bodies: the row's text if
                    // present, then the bitmap.
                    switch (content.Format)
                    {
                        //嵌入一行图片
                        case RowFormat.StartOneImage:
                            {
                                {
                                    // A null Content, or one whose ToString is empty, skips the
                                    // text, but the bitmap is still sent.
                                    if (content.Content != null &&
                                        !string.IsNullOrEmpty(content.Content.ToString()))
                                    {
                                        var bytesContent = CharsetUtil.GB18030.GetBytes(content.Content.ToString());
                                        Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesContent,
                                            (uint) bytesContent.Length);
                                    }
                                    //发送图片的字节数据
                                    var bytesImage = BuildeBitmapData(content.BitmapFile);
                                    // The whole array from BuildeBitmapData is written, with its
                                    // length cast to uint as the byte count.
                                    Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesImage,
                                        (uint) bytesImage.Length);
                                }
                                break;
                            }
                        case RowFormat.Image:
                            {
                                if (content.Content != null && !string.IsNullOrEmpty(content.Content.ToString()))
                                {
                                    var bytesContent = CharsetUtil.GB18030.GetBytes(content.Content.ToString());
                                    Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesContent,
                                        (uint) bytesContent.Length);
                                }
                                //发送图片的字节数据
                                var bytesImage = BuildeBitmapData(content.BitmapFile);
                                Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesImage, (uint) bytesImage.Length);
                                break;
                            }
                        case RowFormat.OneImage:
                            {
                                if (content.Content != null && !string.IsNullOrEmpty(content.Content.ToString()))
                                {
                                    var bytesContent = CharsetUtil.GB18030.GetBytes(content.Content.ToString());
                                    Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesContent,
                                        (uint) bytesContent.Length);
                                }
                                //发送图片的字节数据
                                byte[] bytesImage = BuildeBitmapData(content.BitmapFile);
                                Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesImage, (uint) bytesImage.Length);
                                break;
                            }
                        // Text rows have no null check, so a null Content throws
                        // NullReferenceException here, and DoPrint turns it into (false, "打印异常").
                        default:
                            {
                                var bytesContent = CharsetUtil.GB18030.GetBytes(content.Content.ToString());
                                Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesContent, (uint) bytesContent.Length);
                                break;
                            }
                    }
                }
                // Only reached when every row was written without an exception.
                Pos_add_dll_Pos.POS_EndDoc();
            }
        }


        /// <summary>
        /// Sends the base class's cash-box content through the same open, print and close sequence
        /// as DoPrint. Failures are only logged, so the caller gets no result.
        /// </summary>
        public override void OpenCashBox()
        {
            try
            {
                if (OpenUsbPort())
                {
                    List<PrintContent> openCashContent = BuildOpenCashBoxContent();
                    PrintContent(openCashContent);
                }
            }
            catch (Exception e)
            {
                LogManager.WriteLog(string.Format("北洋USB开钱箱异常：{0}", e));
            }
            finally
            {
                CloseUsbPort();
            }
        }
    }
}
