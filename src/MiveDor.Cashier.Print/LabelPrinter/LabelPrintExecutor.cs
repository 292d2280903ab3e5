/*
 * Runs one label print job on a background task. It picks the printer implementation for the
 * brand, copies the layout and content fields of PrintData onto it along with this machine's DPI,
 * and calls its Print. Any exception raised on the way is logged and returned as a failed result
 * carrying the exception message, so the returned task completes normally instead of faulting.
 */
using System;
using System.Threading.Tasks;
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Helper;

namespace MiveDor.Cashier.Print.LabelPrinter
{
    public static class LabelPrintExecutor    
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        public static Task<Tuple<bool, string>> Print(LabelPrinterBrand printerBrand, PrintData printData)
        {
            var result = Tuple.Create(false, "");

            // The work runs inside the task, and the caller gets the (success, message) pair only
            // from the task's result.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var printer = LabelPrinterFactory.GetLabelPrinter(printerBrand);

                    var dpi = CommonMethods.GetDPI();
                    printer.Data = printData;
                    printer.columnSpace = printData.columnSpace;
                    printer.rowSpace = printData.rowSpace;
                    printer.rowCount = printData.rowCount;
                    printer.Rows = printData.Rows;
                    printer.leftSpace = printData.leftSpace;
                    printer.TopSpace = printData.TopSpace;

                    printer.width = printData.width;
                    printer.height = printData.height;
                    printer.CavasWidth = printData.CavasWidth;
                    printer.CavasHeight = printData.CavasHeight;

                    printer.printDpi = printData.printDpi;
                    printer.PortType = printData.PortType;
                    printer.printContents = printData.printContents;

                    // Item1 and Item2 of GetDPI are taken as the horizontal and vertical DPI.
                    printer.localDpiX = dpi.Item1;
                    printer.localDpiY = dpi.Item2;

                    return printer.Print();
                }
                catch (Exception e)
                {
                        
                    _logger.Error(e,"标签打印失败");
                    return Tuple.Create(false, e.Message);
                }
            });
        }
    }
}
