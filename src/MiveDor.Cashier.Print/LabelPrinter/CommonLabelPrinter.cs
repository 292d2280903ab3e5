/*
 * Prints through a DriverLabelPrintProcess built from Data, then reports success with an empty
 * message once Execute returns.
 */
namespace MiveDor.Cashier.Print.LabelPrinter
{
    using MiveDor.Cashier.Print.LabelPrinter.Process;
    using System;

    public class CommonLabelPrinter : LabelPrinter
    {
        public override Tuple<bool, string> Print()
        {
            new DriverLabelPrintProcess(base.Data).Execute();
            return Tuple.Create<bool, string>(true, "");
        }
    }
}
