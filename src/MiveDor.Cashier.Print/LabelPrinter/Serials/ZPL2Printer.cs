/*
 * Runs one label job through the ZPL2 process over a transport chosen by port type, sending text
 * as GB18030.
 */
using System;
using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Print.LabelPrinter.Process;

namespace MiveDor.Cashier.Print.LabelPrinter.Serials
{
    public class ZPL2Printer : LabelPrinter
    {
        public override Tuple<bool, string> Print()
        {
            var transport = DataTransportFactory.GetTransport(this.Data.PortType);
            transport.DataEncoding = CharsetUtil.GB18030;

            ILabelPrintProcess process = new ZPL2PrintProcess(transport, Data);
            process.Execute();

            // Reaching this line means success; failures surface as exceptions from Execute.
            return Tuple.Create(true, "");
        }
    }
}
