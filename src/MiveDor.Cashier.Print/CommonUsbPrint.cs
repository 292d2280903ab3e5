/*
 * Prints tickets and opens the cash box through the YkPosDll native library, whose calls here take
 * no handle argument. The device is opened with YkOpenDevice, text rows go out through YkPrintStr,
 * and bitmap bytes go out through YkDirectIO. PrintContent closes the device with YkCloseDevice in
 * its finally block. Image rows are wrapped in InvocationHelper.ExecuteSuppressing, while text
 * rows are called directly.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.DLL.ImportDLL;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Logging;

namespace MiveDor.Cashier.Print
{
    public class CommonUsbPrint : PrintBase
    {
        /// <summary>
        /// The device is closed only by PrintContent's finally block, so the close happens only
        /// once PrintContent has been entered.
        /// </summary>
        public override Tuple<bool, string> DoPrint(TicketBase ticketBase)
        {
            try
            {
                if (OpenSerial())
                {
                    //打包打印内容
                    List<PrintContent> list = this.BuildPrintContent(ticketBase, true);

                    //执行打印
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
                // Any exception, including the one PrintContent logs and rethrows, becomes this
                // fixed failure tuple without further logging here.
                return Tuple.Create(false, "打印异常");
            }
        }

        /// <summary>
        /// Calls YkOpenDevice with 13 and the local iRetUSB, which starts at 0. A return of 1 is
        /// the only failure; any other value counts as opened.
        /// </summary>
        private bool OpenSerial()
        {
            //打开usb端口
            int iRetUSB = 0;
            iRetUSB = YkPosDll.YkOpenDevice(13, iRetUSB);
            if (iRetUSB == 1)
            {
                // Logs the configured COM_PORT_NAME and COM_PORT_BAUD, although neither value is
                // passed to YkOpenDevice.
                LogManager.WriteLog("打开usb端口失败，端口号：" + this.PrinterObject.COM_PORT_NAME + ",波特率：" +
                                    this.PrinterObject.COM_PORT_BAUD);
                return false;
            }
            else
            {
                //USB端口被打开
                return true;
            }
        }
        /// <summary>
        /// Has no empty-list check and no start or end document calls; the device is closed after
        /// the loop, whether or not an exception occurs.
        /// </summary>
        private void PrintContent(List<PrintContent> content)
        {
            try
            {
                foreach (PrintContent pc in content)
                {
                    // The three image formats share one body: the row's text first when present,
                    // then the raw bitmap bytes.
                    switch (pc.Format)
                    {
                        //嵌入一行图片
                        case RowFormat.StartOneImage:
                        case RowFormat.Image:
                        case RowFormat.OneImage:
                            {
                                InvocationHelper.ExecuteSuppressing(() =>
                                {
                                    //先打印这一行的内容
                                    if (pc.Content != null && !string.IsNullOrEmpty(pc.Content.ToString()))
                                    {
                                        // The null and empty test looks at Content's ToString, but
                                        // YkPrintStr receives Content itself.
                                        YkPosDll.YkPrintStr(pc.Content);
                                    }
                                    //打印图片
                                    byte[] bip = BuildeBitmapData(pc.BitmapFile);
                                    // YkDirectIO gets the bitmap array with its length as an int.
                                    YkPosDll.YkDirectIO(bip, bip.Length);
                                }, "发生错误");
                                break;
                            }

                        default:
                            // A failure on a text row jumps to the catch; the device is
                            // still closed in the finally block.
                            YkPosDll.YkPrintStr(pc.Content);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // After logging, the rethrow reaches DoPrint, which returns its failure tuple, or
                // OpenCashBox, which logs the exception a second time.
                LogManager.WriteLog(string.Format("usb通用打印：{0}", e));
                throw;
            }
            finally
            {
                YkPosDll.YkCloseDevice();
            }
        }

        /// <summary>
        /// Builds the cash-box content before opening the device, so an exception there skips the
        /// device entirely. All exceptions are logged and not rethrown.
        /// </summary>
        public override void OpenCashBox()
        {
            try
            {
                S_Logger.Info("通用USB开钱箱");
                //打包打开钱箱打印内容
                List<PrintContent> openCashContent = BuildOpenCashBoxContent();
                //打开串口
                if (OpenSerial())
                {
                    PrintContent(openCashContent);
                }
            }
            catch (Exception e)
            {
                LogManager.WriteLog(string.Format("通用USB开钱箱异常：{0}", e));
            }
        }
    }
}
