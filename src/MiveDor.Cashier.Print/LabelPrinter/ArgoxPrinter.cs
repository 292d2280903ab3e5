/*
 * Argox label printer base whose constructor builds a BarcodePrinter_API printer and attaches a
 * USB connection to it, throwing ServiceException (PrinterLabelConnectError) when no USB device
 * path is found.
 */
using BarcodePrinter_API.Comm;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Print.LabelPrinter
{
    public abstract class ArgoxPrinter : LabelPrinter
    {
        public BarcodePrinter_API.BarcodePrinter BarcodePrinter;
        public ArgoxPrinter()
        {
            BarcodePrinter = new BarcodePrinter_API.BarcodePrinter();

            var paths = USBConnection.GetDevicePaths();
            if (paths.IsNullOrEmpty())
                throw new ServiceException(ErrorCode.PrinterLabelConnectError);

            // With several devices attached, only the first path is used.
            IPrinterConnection connection = new USBConnection(paths[0]);
            BarcodePrinter.AddConnection(connection);
        }
    }
}
