using System.Collections.Generic;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Print.LabelPrinter
{
    /// <summary>
    /// Carries one print job's layout and content. Lengths such as width, height, leftSpace and
    /// columnSpace are in millimetres; positions inside content are in canvas units scaled by
    /// CavasWidth and CavasHeight.
    /// </summary>
    public  class PrintData
    {
        /// <summary>
        /// 打印列数
        /// </summary>
        public int rowCount { get; set; }

        /// <summary>
        /// 行间距
        /// </summary>
        public decimal rowSpace { get; set; }

        /// <summary>
        /// 列间距
        /// </summary>
        public decimal columnSpace { get; set; }

        /// <summary>
        /// Not read by the processes shown here.
        /// </summary>
        public decimal MarkOffset { get; set; }

        /// <summary>
        /// 左边距
        /// </summary>
        public int leftSpace { get; set; }
        /// <summary>
        /// 上边距
        /// </summary>
        public int TopSpace { get; set; }
        /// <summary>
        /// 打印机走纸模式
        /// </summary>
        public LabelPaperMedia PaperMedia { get; set; }
        /// <summary>
        /// 打印方向
        /// </summary>
        public PrintDirection PrintDirection { get; set; }
        /// <summary>
        /// 内容偏移方向
        /// </summary>
        public PaperContentDirection ContentDirection { get; set; }


        /// <summary>
        /// Defaults to 1. Note that rowCount, not this value, is the number of labels printed side
        /// by side across the paper.
        /// </summary>
        public int Rows { get; set; } = 1;
        /// <summary>
        /// 纸张宽，毫米
        /// </summary>
        public int width { get; set; }
        /// <summary>
        /// 纸张高
        /// </summary>
        public int height { get; set; }
        /// <summary>
        /// 打印机DPI设置
        /// </summary>
        public int printDpi { get; set; }
        /// <summary>
        /// 拍摄的DPI
        /// </summary>
        public int localDpiX { get; set; }
        /// <summary>
        /// 拍摄的DPI
        /// </summary>
        public int localDpiY { get; set; }
        /// <summary>
        /// 画布宽
        /// </summary>
        public int CavasWidth { get; set; }
        /// <summary>
        /// 画布高
        /// </summary>
        public int CavasHeight { get; set; }
        /// <summary>
        /// 连接类型
        /// </summary>
        public PortType PortType { get; set; }

        /// <summary>
        /// LPT/USB端口名
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// 打印的内容
        /// </summary>
        public List<LabelPrintContentObject> printContents { get; set; }

        /// <summary>
        /// 是否使用内置字库
        /// </summary>
        public bool IsChineseFontBuiltin { get; set; }
        /// <summary>
        /// 打印字体字符
        /// </summary>
        public string PrintingFont { get; set; }

        /// <summary>
        /// Not read by the processes shown here.
        /// </summary>
        public bool SupportBmpInstruction { get; set; }
    }
}
