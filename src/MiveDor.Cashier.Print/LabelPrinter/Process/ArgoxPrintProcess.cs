/*
 * Shared base for Argox printers reached over USB through BarcodePrinter_API. Open connects a new
 * BarcodePrinter to the first USB device path found, and Close shuts that connection. Subclasses
 * build on the BarcodePrinter property, the Y/N flag characters, the font-size scaling and the
 * rotating image-name generator.
 */
using BarcodePrinter_API;
using BarcodePrinter_API.Comm;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Helper.Graphic;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Print.LabelPrinter.Model;

namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    /// <summary>
    /// Argox条码打印机打印实现
    /// </summary>
    public abstract class ArgoxPrintProcess : AbstractLabelPrintProcess
    {
        /// <summary>
        /// Per-instance counter behind GenerateImageName; it cycles through 0 to 9999.
        /// </summary>
        int _itemIndex;
        protected const char Y = 'Y';
        protected const char N = 'N';


        /// <summary>
        ///     BarcodePrinter
        /// </summary>
        public BarcodePrinter BarcodePrinter { get; protected set; }

        public ArgoxPrintProcess(PrintData printData) : base(printData)
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// 关闭
        /// </summary>
        public sealed override void Close()
        {
            // Close may be called without a prior Open: a null printer is skipped, and the
            // library's general exception for an unopened connection is swallowed.
            if (BarcodePrinter != null)
            {
                try
                {
                    BarcodePrinter.Connection.Close();
                }
                catch (BarcodePrinterGeneralException)
                {
                    //没打开连接的时候不抛异常
                }
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// 打开
        /// </summary>
        public sealed override bool Open()
        {
            // Only the first device path is used when several USB printers are attached; finding
            // none raises a ServiceException.
            var printerUsbPath = USBConnection.GetDevicePaths();
            if (printerUsbPath.IsNullOrEmpty())
            {
                throw new ServiceException(ErrorCode.TransportLabelPrinterError);
            }
            // Each Open creates a fresh BarcodePrinter and assigns it to the property that
            // subclasses use.
            BarcodePrinter = new BarcodePrinter();
            IPrinterConnection printerConnection = new USBConnection(printerUsbPath[0]);
            BarcodePrinter.AddConnection(printerConnection);
            BarcodePrinter.Connection.Open();
            return true;
        }

        /// <summary>
        /// 得到字体大小
        /// </summary>
        /// <param name="fontSize"></param>
        /// <returns></returns>
        public int GetFontSize(int fontSize)
        {
            // Worked example: size 13 with DpiX 96 gives 13 / 1.3 = 10, then 10 × 192 = 1920, then
            // 1920 / 96 = 20.
            return (fontSize * 1D / 1.3 * 192 / MeasureUtils.DpiX).ToInt();
        }

        protected string GenerateImageName()
        {
            // The post-increment returns the current value. Once the counter passes 9999 it wraps,
            // so the name after IMG9999 is IMG0.
            var imageName = _itemIndex++;
            if (_itemIndex > 9999)
            {
                _itemIndex = 0;
            }
            return $"IMG{imageName}";
        }



    }
}
