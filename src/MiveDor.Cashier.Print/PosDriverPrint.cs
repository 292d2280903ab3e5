/*
 * Prints receipts through an installed Windows printer driver. DoPrint builds the inherited print
 * content from the ticket and hands it to Send; OpenCashBox sends the cash-box content the same
 * way. Send opens a WinDll transport on the driver name and writes each item in list order. It
 * sends an item's text before that item's bitmap and closes the transport on every path once it
 * has opened. Exceptions are handled and logged. DoPrint also turns them into a false result.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Transport.Peripheral;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Text;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// 驱动打印：把ESC/POS指令和文本直接写入已安装驱动的Windows打印机(名称为PrinterObject.COM_PORT_NAME)
    /// </summary>
    public class PosDriverPrint : PrintBase
    {
        public override Tuple<bool, string> DoPrint(TicketBase ticketBase)
        {
            try
            {
                List<PrintContent> content = BuildPrintContent(ticketBase);
                // An open failure comes back from Send as false with the printer name, not as an
                // exception.
                return Send(content);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "驱动打印出错");
                // The caller gets false and the prefixed exception message instead of the
                // exception.
                return Tuple.Create(false, "打印异常：" + ex.Message);
            }
        }

        public override void OpenCashBox()
        {
            try
            {
                S_Logger.Info("驱动打印机开钱箱");
                // OpenCashBox returns nothing, so Send's result goes no further. Only thrown
                // exceptions reach the handler.
                Send(BuildOpenCashBoxContent());
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "驱动打印机开钱箱出错");
            }
        }

        /// <summary>
        /// Text goes out in GB18030; image rows are followed by the bitmap in ESC * bands.
        /// </summary>
        protected Tuple<bool, string> Send(List<PrintContent> content)
        {
            if (content == null || content.Count == 0)
            {
                // Empty or null content counts as success, and no port is opened.
                return Tuple.Create(true, "");
            }

            IDataTransport transport = DataTransportFactory.GetTransport(PortType.WinDll);
            var portParam = new PortParam
            {
                PortType = PortType.WinDll,
                PortName = PrinterObject.COM_PORT_NAME,
                LanguageType = DriverLanguageType.EscPos
            };
            if (!transport.Open(PeripheralType.ReceiptPrinter, portParam))
            {
                // Returns before the try block, so Close is not called on a transport that never
                // opened.
                return Tuple.Create(false, $"打印机[{PrinterObject.COM_PORT_NAME}]打开失败");
            }

            try
            {
                foreach (PrintContent pc in content)
                {
                    if (pc.Content != null && pc.Content.Length > 0)
                    {
                        transport.SendData(pc.Content.ToString(), CharsetUtil.GB18030);
                    }
                    if (!string.IsNullOrEmpty(pc.BitmapFile))
                    {
                        transport.SendData(BuildeBitmapData(pc.BitmapFile));
                    }
                }
                return Tuple.Create(true, "");
            }
            finally
            {
                // Runs even when SendData throws. The exception then carries on to the caller's
                // catch.
                transport.Close();
            }
        }
    }
}
