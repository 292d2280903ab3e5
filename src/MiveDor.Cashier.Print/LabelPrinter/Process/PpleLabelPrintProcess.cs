/*
 * Turns label layout items into PPLE command strings and sends each one through the transport as a
 * subclass of TransportLabelPrintProcess. InitDevice sends the width, the direction, and a
 * combined height, gap and mark-offset command, all converted from millimetres to dots with
 * Data.printDpi. Each label is sent as a buffer clear, then its text, barcode and bitmap items,
 * then a print command. Rotation angles of 90, 180 and 270 degrees become the codes 1, 2 and 3.
 */
using System;
using System.Drawing;
using System.IO;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Infrastructure.Text;
using MiveDor.Cashier.Print.LabelPrinter.Instruction;

namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    public class PpleLabelPrintProcess : TransportLabelPrintProcess
    {
        public PpleLabelPrintProcess(IDataTransport dataTransport, PrintData printData) : base(dataTransport, printData)
        {
        }

        protected override DriverLanguageType LanguageType
        {
            get { return DriverLanguageType.PPLE; }
        }

        public override void InitDevice(int paperWidth, PrintData printData)
        {
            Transport.SendData(PpleInstruction.Width(ComputeDots(paperWidth)));
            // Normal direction sends "B" and any other direction sends "T".
            Transport.SendData(PpleInstruction.Direction(this.Data.PrintDirection == PrintDirection.Normal ? "B" : "T"));

            // On gap paper the configured height is the label height. On other media rowSpace is
            // taken out of it, so a height of 40 with a rowSpace of 2 gives a 38 mm label and a 2
            // mm space. The variable columnSpace holds rowSpace in both branches.
            decimal columnSpace, height;
            if (Data.PaperMedia == LabelPaperMedia.GapPaper)
            {
                height = Convert.ToDecimal(Data.height);
                columnSpace = Data.rowSpace;
            }
            else
            {
                columnSpace = Data.rowSpace;
                height = Convert.ToDecimal(Data.height) - columnSpace;
            }

            // All three values pass through ComputeDots, so the mark offset is also given in mm
            // and converted.
            Transport.SendData(PpleInstruction.HeightGap(ComputeDots(Convert.ToDouble(height)), ComputeDots(Convert.ToDouble(columnSpace)),
                ComputeDots(Convert.ToDouble(Data.MarkOffset))));
        }


        /// <summary>
        /// 每张打印前的处理
        /// </summary>
        public override void OnEachLabelBegin(LabelPrintContentObject label)
        {
            // A buffer clear starts each label, before any of its items are sent.
            Transport.SendData(PpleInstruction.ClearBuffer());
        }

        /// <summary>
        /// 每张打印后的处理
        /// </summary>
        public override void OnEachLabelEnd(LabelPrintContentObject label)
        {
            // One print command goes out per label, after all of that label's items.
            Transport.SendData(PpleInstruction.Print(1, 1));
        }

        public override void PrintBarcode(LabelPrintContent item, int x, int y)
        {
            int roate = ConvertToRotate(item.roateAngle);

            // EAN-13 data selects barcode type "E30" and any other data selects type "1". The bar
            // height is converted from mm to dots, and x and y are passed on as given.
            string type = BarcodeUtil.IsEAN13(item.data) ? "E30" : "1";
            Transport.SendData(PpleInstruction.Barcode(x, y, roate, ComputeDots(item.barCodeHeight), item.data, type));
        }

        public override void PrintBitmap(LabelPrintContent item, int x, int y)
        {
            // If the image file is missing, the item is skipped and the rest of the label still
            // prints.
            if (!File.Exists(item.data)) return;

            // The builder can return several buffers, which are sent in order. The Bitmap is
            // disposed only after all of them have gone out.
            using (var bmp = new Bitmap(item.data))
            {
                PpleInstruction.Bitmap(Transport.DataEncoding, bmp, x, y)
                     .ForEach(o => Transport.SendData(o));
            }
        }

        public override void PrintText(LabelPrintContent item, int x, int y, int offsetDotsX)
        {
            int roate = ConvertToRotate(item.roateAngle);
            // The font size is passed unconverted and the font argument is fixed at "6".
            Transport.SendData(PpleInstruction.Text(x, y, roate, item.fontSize, item.data, "6"));
        }

        /// <summary>
        /// Maps 90, 180 and 270 to 1, 2 and 3. Zero and any other angle, such as 45, fall back to
        /// 0.
        /// </summary>
        private static int ConvertToRotate(int roateAngle)
        {
            int roate;

            switch (roateAngle)
            {

                case 90:
                    roate = 1;
                    break;
                case 180:
                    roate = 2;
                    break;
                case 270:
                    roate = 3;
                    break;
                default:
                    roate = 0;
                    break;
            }
            return roate;
        }

        /// <summary>
        /// Every mm-to-dots conversion in this class uses Data.printDpi rather than a value passed
        /// in by the caller.
        /// </summary>
        private int ComputeDots(double lengthInMm)
        {
            return PrintHelper.MapMmToDots(Data.printDpi, lengthInMm);
        }
    }
}
