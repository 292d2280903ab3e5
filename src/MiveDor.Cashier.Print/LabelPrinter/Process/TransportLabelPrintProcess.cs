/*
 * Base for label printers driven by a command language over an IDataTransport instead of a Windows
 * driver. Open passes the subclass's LanguageType and the configured port name to the transport as
 * a label-printer peripheral and returns the transport's result. Close closes the transport only
 * when it reports being open and handles any exception instead of rethrowing it.
 */
using MiveDor.Cashier.Model;
using System;
using NLog;
using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Transport.Peripheral;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Print.LabelPrinter.Model;

namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    public abstract class TransportLabelPrintProcess : AbstractLabelPrintProcess
    {
        /// <summary>
        /// 日志记录器
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        protected readonly IDataTransport Transport;
        /// <summary>
        /// Each subclass names the printer command set that is sent with the port parameters.
        /// </summary>
        protected abstract DriverLanguageType LanguageType { get; }


        public TransportLabelPrintProcess(IDataTransport dataTransport, PrintData printData) : base(printData)
        {
            Transport = dataTransport;
        }


        /// <summary>
        /// 打开
        /// </summary>
        public override bool Open()
        {
            ValidationUtil.RequireNotNull(LanguageType, "未指定打印机指令集");
            var portParam = new PortParam()
            {
                LanguageType = LanguageType,
                PortName = Data.PortName
            };
            return Transport.Open(PeripheralType.LabelPrinter, portParam);
        }

        /// <inheritdoc />
        /// <summary>
        /// 关闭
        /// </summary>
        public override void Close()
        {
            try
            {
                // Checking IsOpen first lets Close be called after a failed or skipped Open.
                if (Transport.IsOpen)
                {
                    Transport.Close();
                }
            }
            catch (Exception ex)
            {
                // Closing errors are handled here, so a failing close never reaches the caller.
                ExceptionHandler.Handle(ex, "标签打印机关闭连接出错");
            }
        }
    }
}
