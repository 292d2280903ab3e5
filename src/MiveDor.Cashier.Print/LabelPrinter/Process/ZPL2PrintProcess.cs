using System.Drawing;
using System.Text;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Print.LabelPrinter.Instruction;

namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    /// <summary>
    /// 针对斑马ZPL2标签机
    /// </summary>
    public class ZPL2PrintProcess : TransportLabelPrintProcess
    {

        public ZPL2PrintProcess(IDataTransport dataTransport, PrintData printData) : base(dataTransport, printData)
        {
        }

        protected override DriverLanguageType LanguageType
        {
            get { return DriverLanguageType.ZPL2; }
        }

        public override void InitDevice(int paperWidth, PrintData printData)
        {
            //printing config each round not per job
        }


        public override void OnEachLabelBegin(LabelPrintContentObject label)
        {
            //参考 斑马ZPL2编程手册《ZSeriesProgrammingGuide.3.pdf》
            StringBuilder sb = new StringBuilder();
            // The setup commands follow the label start so that they sit inside this label's
            // command block.
            sb.Append(ZPL2Instruction.StartLabel());
            sb.Append(ZPL2Instruction.Clear());

            //MediaPositioning 定位设置
            sb.Append(ZPL2Instruction.PaperType(this.Data.PaperMedia == LabelPaperMedia.BlackMarkPaper ? "M" : "W",
                Data.MarkOffset.ToInt()));
            sb.Append(ZPL2Instruction.Direction(Data.PrintDirection == PrintDirection.Normal ? "N" : "I"));
            // The unit is set to dots, which matches the dot values used below, such as the paper
            // width and barcode height.
            sb.Append(ZPL2Instruction.SetLengthUnit("D"));
            // The paper width in mm is converted to dots at the configured DPI.
            var paperWidthDots = MapMmToDots(GetPaperWidthInMm());
            sb.Append(ZPL2Instruction.PaperWidth(paperWidthDots));//Paper Characteristic
            // The density is fixed at 25 for every label.
            sb.Append(ZPL2Instruction.Density(25));

            Transport.SendData(sb.ToString());
        }

        public override void OnEachLabelEnd(LabelPrintContentObject label)
        {
            Transport.SendData(ZPL2Instruction.EndLabel());
        }

        public override void PrintBarcode(LabelPrintContent item, int x, int y)
        {
            //ZPL2里面默认是按点来计算的
            var barCodeHeight = PrintHelper.MapMmToDots(Data.printDpi, item.barCodeHeight);
            var roateAngle = MapRorate(item.roateAngle);
            Transport.SendData(ZPL2Instruction.Barcode(item.data, x, y, barCodeHeight, roateAngle));
        }

        /// <summary>
        /// Any angle other than 90, 180 or 270 returns "N", the same as 0.
        /// </summary>
        private static string MapRorate(int roateAngle)
        {
            switch (roateAngle)
            {

                case 0:
                    return "N";
                case 90:
                    return "R";
                case 180:
                    return "I";
                case 270:
                    return "B";
                default:
                    return "N";
            }

        }

        public override void PrintBitmap(LabelPrintContent item, int x, int y)
        {
            Bitmap bitmap = null;

            try
            {
                // A missing file throws from this constructor, because this method has no
                // existence check. The finally block still disposes a Bitmap that loaded before a
                // later step failed.
                bitmap = new Bitmap(item.data);

                Transport.SendData(ZPL2Instruction.Bitmap(bitmap, x, y, GenerateUniqueImageName()));
            }
            finally
            {
                bitmap?.Dispose();
            }

        }

        public override void PrintText(LabelPrintContent item, int x, int y, int xOffsetDots)
        {
            //更多ZPL2标签指令，参考手册ZebraZPLII.pdf

            //ZPL2标准不能打印中文，打印中文需要下载中文字体，把中文字库编码当作32X32字符集的伪字符打印出来

            //ZPL2指令没有像TSPL2那样提供  BITMAP指令
            var imageName = GenerateUniqueImageName();
            // The font argument is an empty string here. The whole result is one string sent in a
            // single call.
            var dataStr = ZPL2Instruction.TextViaBitmap(
                Transport.DataEncoding,
                item.data,
                x,
                y,
                item.fontSize,
                item.fontSizeStyle,
                item.roateAngle,
                Data.printDpi,
                "",
                xOffsetDots,
                GetWidthDots(),
                imageName);
            Transport.SendData(dataStr);
        }
    }
}
