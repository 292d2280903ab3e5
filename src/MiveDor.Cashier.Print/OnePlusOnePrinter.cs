/*
 * Drives a receipt printer through the OnoPlusOnePrintDll native calls. DoPrint opens the printer
 * and has the inherited BuildPrintContent turn the ticket into rows. It then hands those rows to
 * PrintContent, which sends them one by one and closes the printer in its finally block. Failures
 * come back as a (false, message) tuple: a zero return from the open call gives the port-open
 * message, and any exception gives the print-error message.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.DLL.ImportDLL;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Print
{
    public class OnePlusOnePrinter : PrintBase
    {
        public override void OpenCashBox()
        {
            S_Logger.Info("OnePlusOne打印机准备开钱箱");
            // Issued directly to the DLL; it does not go through OpenOpoPrinter or the close step
            // in PrintContent.
            OnoPlusOnePrintDll.opoPosPrinterOpenCashDrawer();
        }
        public override Tuple<Boolean, String> DoPrint(TicketBase ticketBase)
        {
            try
            {
                // The open must succeed before anything is built or sent; PrintContent then closes
                // the printer once the rows are done.
                if (OpenOpoPrinter())
                {
                    List<PrintContent> printContent = BuildPrintContent(ticketBase);
                    PrintContent(printContent);
                    return Tuple.Create(true, "");
                }
                else
                {
                    return Tuple.Create(false, "端口打开失败");
                }
            }
            catch (Exception)
            {
                return Tuple.Create(false, "打印异常");
            }
        }

        /// <summary>
        /// Rows are sent in order and the printer is closed afterwards, even when a row throws;
        /// the exception is logged and passed on to the caller.
        /// </summary>
        private void PrintContent(List<PrintContent> content)
        {
            try
            {
                foreach (var p in content)
                {
                    #region 判断并打印条形码
                    // Barcode, QR and bitmap rows are skipped when their content is null or empty;
                    // a failed native call is only logged, and the loop moves on to the next row.
                    if (p.Format == RowFormat.BarCode)
                    {
                        if (p.Content != null && !string.IsNullOrEmpty(p.Content.ToString()))
                        {
                            // A nonzero return from the native call counts as success.
                            var success = OnoPlusOnePrintDll.opoPosPrinterBar128Code("c", p.Content.ToString(), 80, 1, 2) != 0;
                            if (!success)
                            {
                                S_Logger.Info($"OnoPlusOnePrintDll打印条码图片打印失败，返回{success}");
                            }
                        }
                    }
                    else if (p.Format == RowFormat.QRCode)
                    {
                        if (p.Content != null && !string.IsNullOrEmpty(p.Content.ToString()))
                        {
                            var success = OnoPlusOnePrintDll.opoPosPrinterQRCode(p.Content.ToString(), 8, 0) != 0;
                            if (!success)
                            {
                                S_Logger.Info($"OnoPlusOnePrintDll打印二维码图片打印失败，返回{success}");
                            }
                        }
                    }
                    else if (p.Format == RowFormat.Bitmap)
                    {
                        if (p.Content != null && !string.IsNullOrEmpty(p.Content.ToString()))
                        {
                            // The content string is passed as the path of an image file.
                            var success = OnoPlusOnePrintDll.opoPosPrinterBitmapPath(p.Content.ToString()) != 0;
                            if (!success)
                            {
                                S_Logger.Info($"OnoPlusOnePrintDll打印图片打印失败，返回{success}");
                            }
                        }
                    }
                    #endregion
                    else
                    {
                        // Every other format, plain text included, is sent as the content's string
                        // form.
                        OnoPlusOnePrintDll.opoPosPrinterText(p.Content.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                S_Logger.Error($"usb通用打印：{ex}");
                // Rethrown so DoPrint can turn it into a failure result; the finally block still
                // closes the printer before the exception leaves.
                throw;
            }
            finally
            {
                OnoPlusOnePrintDll.opoPosPrinterClose();
            }
        }

        /// <summary>
        /// A nonzero return from the DLL means the printer opened.
        /// </summary>
        private bool OpenOpoPrinter()
        {
            return OnoPlusOnePrintDll.opoPosPrinterOpen() != 0;
        }
    }
}
