/*
 * Drives a CPCL label printer by turning each label's content into CPCL commands sent over the
 * data transport. OnEachLabelBegin opens a label with a shortened height, country and GB18030
 * encoding. The text, barcode and bitmap methods then add items, and OnEachLabelEnd closes the
 * label with FORM and PRINT, so items must be sent between those two calls.
 */
using System.Drawing;
using System.Text;
using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Print.LabelPrinter.Instruction;
using MiveDor.Cashier.Print.LabelPrinter.Model;

namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    public class CpclPrintProcess:TransportLabelPrintProcess
    {
        /// <summary>
        /// Taken off the label height in millimetres before it is converted to dots.
        /// </summary>
        private const double ExcludedHeight = 1.5;
        protected override DriverLanguageType LanguageType { get { return DriverLanguageType.CPCL; } }

        public CpclPrintProcess(IDataTransport dataTransport,PrintData printData) : base(dataTransport, printData)
        {
        }

        /// <summary>
        /// Sends nothing, because every label sets up its own header in OnEachLabelBegin.
        /// </summary>
        public override void InitDevice(int paperWidth,PrintData printData)
        {
        }

        public override void OnEachLabelBegin(LabelPrintContentObject label)
        {
            // For example, a 40 mm label is opened as 38.5 mm tall.
            var labelHeightInMm = Data.height - ExcludedHeight;

            var labelHeightInDots = PrintHelper.MapMmToDots(Data.printDpi, labelHeightInMm);
            // The dpi is passed as both resolutions, and label.sheets sets how many copies of this
            // label print.
            Transport.SendData(CpclInstruction.InitLabel(0,Data.printDpi,Data.printDpi, labelHeightInDots, label.sheets));
            Transport.SendData(CpclInstruction.Contry("CHINA"));
            Transport.SendData(CpclInstruction.Encoding("GB18030"));
        }

        public override void OnEachLabelEnd(LabelPrintContentObject label)
        {
            Transport.SendData(CpclInstruction.Form());
            Transport.SendData(CpclInstruction.Print());
        }


        public override void PrintText(LabelPrintContent item, int x, int y, int offsetDotsX)
        {
            // With a built-in Chinese font the text is sent as a scaled CPCL text command;
            // otherwise it is rendered to bitmap commands.
            if (Data.IsChineseFontBuiltin)
            {
                var fontMultiplication = PrintHelper.GetFontMultiplication(item.fontSize);
                Transport.SendData(CpclInstruction.SetMag(fontMultiplication, fontMultiplication));
                Transport.SendData(CpclInstruction.Text(item.data, Data.PrintingFont, 2, x, y, item.roateAngle));
                return;
            }

            var bitbmapArr = CpclInstruction.TextViaBitmap(Transport.DataEncoding, item.data, x, y, item.fontSize, item.fontSizeStyle, item.roateAngle, Data.printDpi, "", offsetDotsX, GetWidthDots());

            bitbmapArr.ForEach(data =>
            {
                Transport.SendData(data);
            });
        }

        public override void PrintBarcode(LabelPrintContent item, int x, int y)
        {
            // The barcode height is given in millimetres and converted to dots at the print dpi.
            var barCodeHeight = PrintHelper.MapMmToDots(Data.printDpi, item.barCodeHeight);
            Transport.SendData(CpclInstruction.BarcodeText(0,0,5));
            Transport.SendData(CpclInstruction.Barcode(false, barCodeHeight, x, y, item.data));
        }

        public override void PrintBitmap(LabelPrintContent item, int x, int y)
        {
            // A missing image file is skipped silently, and the bitmap is disposed once its
            // commands are sent.
            if (!System.IO.File.Exists(item.data))
                return;
            using (var bitmap = new Bitmap(item.data))
            {
                CpclInstruction.Bitmap(Transport.DataEncoding, bitmap, x, y).ForEach(i => { Transport.SendData(i); });
            }
        }
    }
}
