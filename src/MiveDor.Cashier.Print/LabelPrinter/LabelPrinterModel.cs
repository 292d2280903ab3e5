using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Print.LabelPrinter
{
    /// <summary>
    /// 标签打印机设置
    /// </summary>
    public class LabelPrinterModel
    {
        /// <summary>
        /// 打印机品牌(决定使用的打印指令)
        /// </summary>
        public LabelPrinterBrand Brand { get; set; }

        /// <summary>
        /// 连接方式：设置界面填的是驱动打印机名称，默认经打印机驱动
        /// </summary>
        public PortType PortType { get; set; } = PortType.DRIVE;

        /// <summary>
        /// 驱动打印机名称(或LPT/USB端口名)
        /// </summary>
        public string driverName { get; set; }

        /// <summary>
        /// 打印机DPI
        /// </summary>
        public int dpi { get; set; }

        /// <summary>
        /// 是否使用打印机内置中文字库
        /// </summary>
        public bool IsChineseFontBuiltin { get; set; }

        /// <summary>
        /// 打印字体
        /// </summary>
        public string PrintingFont { get; set; }

        /// <summary>
        /// 打印机是否支持BMP图片指令
        /// </summary>
        public bool SupportBmpInstruction { get; set; }
    }
}
