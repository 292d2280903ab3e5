/*
 * Prints through an ArgoxPPLZPrintProcess built from Data, then reports success with an empty
 * message once Execute returns.
 */
namespace MiveDor.Cashier.Print.LabelPrinter
{
    using MiveDor.Cashier.Print.LabelPrinter.Process;
    using System;

    public class ArgoxPPLZPrinter : ArgoxPrinter
    {
        public override Tuple<bool, string> Print()
        {
            new ArgoxPPLZPrintProcess(base.Data).Execute();
            return Tuple.Create<bool, string>(true, "");
        }
    }
}
