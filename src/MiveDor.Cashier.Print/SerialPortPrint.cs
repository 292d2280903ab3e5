/*
 * Prints tickets and opens the cash box on a serial-port printer through the Pos_add_dll_Pos
 * functions, using the COM port name and baud rate from PrinterObject. OpenSerial calls POS_Open
 * and retries up to three times, but only when POS_Open throws. PrintContent writes rows between
 * POS_StartDoc and POS_EndDoc and always calls POS_Close. DoPrint turns exceptions into a failure
 * tuple, and OpenCashBox logs them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using MiveDor.Cashier.Common.Print;
using System.Text.RegularExpressions;
using MiveDor.Cashier.DLL;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Text;

namespace MiveDor.Cashier.Print
{
    public class SerialPortPrint : PrintBase
    {
        //打开通讯
        IntPtr _IntPtr;


        /// <summary>
        /// A failed open returns (false, "串口打开失败") before any content is built, and no close is
        /// called on that path.
        /// </summary>
        public override Tuple<bool, string> DoPrint(TicketBase ticketBase)
        {
            Tuple<bool, string> result;
            if (OpenSerial())
            {
                try
                {
                    //打包打印内容
                    List<PrintContent> list = this.BuildPrintContent(ticketBase, true);

                    //执行打印
                    PrintContent(list);

                    result = Tuple.Create(true, "");
                }
                catch (Exception)
                {
                    // Closes once more after PrintContent's own finally block has closed the port;
                    // this also covers exceptions from BuildPrintContent.
                    Pos_add_dll_Pos.POS_Close();
                    result = Tuple.Create(false, "打印异常");
                }
            }
            else
            {
                return Tuple.Create(false, "串口打开失败");
            }

            return result;
        }

        private bool OpenSerial()
        {
            bool result = false;
            _IntPtr = IntPtr.Zero;
            //第一个参数：串口，第二个参数：波特率，第三个参数：数据位，第四个参数：停止位，
            //第五个参数：校验位,第六个参数:使用端口类型(3  	串口)

            string port = this.PrinterObject.COM_PORT_NAME;
            string boter = this.PrinterObject.COM_PORT_BAUD;

            Regex r = new Regex("COM", RegexOptions.IgnoreCase);

            int com = 0;
            int.TryParse(r.Replace(port, ""), out com);

            uint tBoter = 0;
            // Baud text that is not a valid uint leaves tBoter at 0, which is still passed to
            // POS_Open. For example, "9600" gives 9600 and an empty string gives 0.
            uint.TryParse(boter, out tBoter);
            try
            {
                // A -1 handle without an exception leaves result false and does not start the
                // retries; they run only when POS_Open throws.
                _IntPtr = Pos_add_dll_Pos.POS_Open(port, tBoter, 8, 0, 0, 3);
                if ((int)_IntPtr != -1)
                {
                    result = true;
                }
            }
            catch (Exception)
            {
                //打开失败时重试3次
                for (int i = 0; i < 3; i++)
                {
                    LogManager.WriteLog("第1次打开串口失败：3秒后准备再打开一次");
                    Pos_add_dll_Pos.POS_Close();
                    Thread.Sleep(3000);
                    try
                    {
                        _IntPtr = Pos_add_dll_Pos.POS_Open(port, tBoter, 8, 0, 0, 3);
                        if ((int)_IntPtr != -1)
                        {
                            LogManager.WriteLog(string.Format("第{0}次打开串口成功,串口号：{1},波特率：{2}", i + 1, port, boter));
                            result = true;
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        Pos_add_dll_Pos.POS_Close();
                        LogManager.WriteLog(string.Format("第{0}次串口失败:{1},串口号：{2},波特率：{3}", i + 1, e, port, boter));
                    }
                }
            }
            // Final guard: a -1 handle forces false and logs the port and baud, whichever path
            // produced it.
            if ((int)_IntPtr == -1)
            {
                result = false;
                LogManager.WriteLog("串口打开失败，串口号：" + port + "，波特率：" + boter);
            }
            return result;
        }

        private void PrintContent(List<PrintContent> pcontent)
        {
            try
            {
                // The finally block still closes the port when the list is empty.
                if (pcontent.Count <= 0)
                {
                    return;
                }
                // POS_EndDoc is reached only after POS_StartDoc returned true.
                if (Pos_add_dll_Pos.POS_StartDoc())
                {
                    // Shared across rows and overwritten by each row that has text.
                    byte[] bytesContent = null;
                    foreach (var content in pcontent)
                    {
                        switch (content.Format)
                        {
                            // All three image formats send the row's text if present, then the
                            // bitmap bytes.
                            case RowFormat.Image:
                            case RowFormat.StartOneImage:
                            case RowFormat.OneImage:
                                {
                                    if (content.Content != null && !string.IsNullOrEmpty(content.Content.ToString()))
                                    {
                                        bytesContent = CharsetUtil.GB18030.GetBytes(content.Content.ToString());

                                        Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesContent,
                                            (uint) bytesContent.Length);
                                    }

                                    //发送图片的字节数据
                                    byte[] bytesImage = BuildeBitmapData(content.BitmapFile);
                                    Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesImage, (uint) bytesImage.Length);
                                    break;
                                }
                            // Text rows have no null check: a null Content throws, and the
                            // exception is handled and rethrown below.
                            default:
                                bytesContent = CharsetUtil.GB18030.GetBytes(content.Content.ToString());
                                Pos_add_dll_Pos.POS_WriteFile(_IntPtr, bytesContent, (uint) bytesContent.Length);
                                break;
                        }
                    }
                    Pos_add_dll_Pos.POS_EndDoc();
                }
            }
            catch (Exception ex)
            {
                // After handling, the rethrow makes DoPrint return (false, "打印异常") or makes
                // OpenCashBox log it.
                Infrastructure.ExceptionHandling.ExceptionHandler.Handle(ex, "");
                throw;
            }
            finally
            {
                // Runs on every path, so each PrintContent call closes the port OpenSerial opened.
                Pos_add_dll_Pos.POS_Close();
            }
        }

        /// <summary>
        /// Builds the cash-box content before opening the port; any exception, including one
        /// rethrown by PrintContent, is logged and not rethrown.
        /// </summary>
        public override void OpenCashBox()
        {
            try
            {
                //打开串口
                List<PrintContent> openCashContent = BuildOpenCashBoxContent();
                if (OpenSerial())
                {
                    PrintContent(openCashContent);
                }
            }
            catch (Exception exception)
            {
                LogManager.WriteLog(string.Format("通用串口开钱箱异常：{0}", exception));
            }
        }
    }
}
