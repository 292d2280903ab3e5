/*
 * Holds a barcode's standard, final barcode text, and narrow and wide values as settable
 * properties.
 */
namespace MiveDor.Cashier.Print.LabelPrinter.Model
{
    public class BarcodeSchema
    {
        public string Standard { get; set; }

        public string FinalBarcode { get; set; }

        public int Narrow { get; set; }

        public int Wide { get; set; }
    }
}
