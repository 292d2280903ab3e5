/*
 * Runs one label job through the TSPL process over a transport chosen by port type, sending text
 * as GB18030.
 */
using System;
using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Print.LabelPrinter.Process;

namespace MiveDor.Cashier.Print.LabelPrinter.Serials
{
    public class TsplGeneralPrinter : LabelPrinter
    {
        public override Tuple<bool, string> Print()
        {
            var transport = DataTransportFactory.GetTransport(this.Data.PortType);
            transport.DataEncoding = CharsetUtil.GB18030;

            ILabelPrintProcess process = new TsplLabelPrintProcess(transport, Data);
            process.Execute();

            // Reaching this line means success; failures surface as exceptions from Execute.
            return Tuple.Create(true, "");
        }
    }
}
