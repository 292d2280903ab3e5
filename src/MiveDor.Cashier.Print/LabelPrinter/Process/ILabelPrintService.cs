/*
 * Describes a label printer back end: opening and closing it, setting it up with paper width and
 * print data, hooks around each label, and drawing text, barcodes and bitmaps at x and y
 * positions.
 */
namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    // 描述打印机
    public interface ILabelPrintService
    {
        bool Open();

        void Close();

        void InitDevice(int paperWidth, PrintData printData);

        void OnEachLabelBegin(LabelPrintContentObject label);

        void OnEachLabelEnd(LabelPrintContentObject label);

        void PrintText(LabelPrintContent item, int x, int y, int offsetDotsX);

        void PrintBarcode(LabelPrintContent item, int x, int y);

        void PrintBitmap(LabelPrintContent item, int x, int y);
    }
}
