/*
 * Prints a label by running an ArgoxPPLAPrintProcess over Data, then reports success with an empty
 * message once Execute returns.
 */
namespace MiveDor.Cashier.Print.LabelPrinter
{
    using MiveDor.Cashier.Print.LabelPrinter.Process;
    using System;

    public class ArgoxPPLAPrinter : LabelPrinter
    {
        public override Tuple<bool, string> Print()
        {
            new ArgoxPPLAPrintProcess(base.Data).Execute();
            return Tuple.Create<bool, string>(true, "");
        }
    }
}
