/*
 * Base label printer that holds the PrintData to print and a GB18030 encoding; subclasses
 * implement Print.
 */
namespace MiveDor.Cashier.Print.LabelPrinter
{
    using MiveDor.Cashier.Print;
    using System;
    using System.Text;

    public abstract class LabelPrinter : PrintData
    {
        public PrintData Data { get; set; }

        protected Encoding Encoding = Encoding.GetEncoding("GB18030");

        public abstract Tuple<bool, string> Print();
    }
}
