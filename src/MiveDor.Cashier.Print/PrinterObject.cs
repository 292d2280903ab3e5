using MiveDor.Cashier.Common.Enums;
using Newtonsoft.Json;
using PaperCutType = MiveDor.Cashier.Model.Enums.PaperCutType;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// 小票打印机设置(保存在配置usingPriters中)
    /// </summary>
    public class PrinterObject
    {
        /// <summary>
        /// 打印机标识
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 序号(保存时重新排序)
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 品牌Id(见ReceiptPrintService.GetSupportedBrands)
        /// </summary>
        public long BrandId { get; set; }

        /// <summary>
        /// 品牌名称
        /// </summary>
        public string BrandName { get; set; }

        /// <summary>
        /// 打印实现类名称(MiveDor.Cashier.Print下PrintBase的子类)
        /// </summary>
        public string PrintMethodName { get; set; }

        /// <summary>
        /// 用途：顾客小票或厨房单
        /// </summary>
        public ReceiptPrinterUsage Usage { get; set; }

        /// <summary>
        /// 是否为当前使用的打印机
        /// </summary>
        public bool IsUsing { get; set; }

        /// <summary>
        /// 连接状态 0未连接 1已连接
        /// </summary>
        public int ConnStatus { get; set; }

        /// <summary>
        /// 连接方式
        /// </summary>
        public PortType PortType { get; set; }

        /// <summary>
        /// 是否使用Windows标准驱动打印
        /// </summary>
        public bool IsUseWindowStandardPrinting { get; set; }

        /// <summary>
        /// 串口(或驱动打印机)名称
        /// </summary>
        public string COM_PORT_NAME { get; set; }

        /// <summary>
        /// 串口波特率
        /// </summary>
        public string COM_PORT_BAUD { get; set; }

        /// <summary>
        /// 网口打印机IP
        /// </summary>
        public string NET_IP_ADDRESS { get; set; }

        /// <summary>
        /// 纸张类型(每行字符数)
        /// </summary>
        public PagerType PageType { get; set; }

        /// <summary>
        /// 纸张宽度(毫米)
        /// </summary>
        public int PageWidth { get; set; }

        /// <summary>
        /// 切纸方式
        /// </summary>
        public PaperCutType CutType { get; set; }

        /// <summary>
        /// 打印后开钱箱
        /// </summary>
        public bool OpenCashbox { get; set; }

        /// <summary>
        /// 打印前发送初始化指令
        /// </summary>
        public bool InitCommand { get; set; }

        /// <summary>
        /// 打印后蜂鸣
        /// </summary>
        public bool Beep { get; set; }

        /// <summary>
        /// 打印前走纸行数
        /// </summary>
        public int FeedBackRow { get; set; }

        /// <summary>
        /// 票头空行数
        /// </summary>
        public int HeaderLines { get; set; }

        /// <summary>
        /// 票尾空行数
        /// </summary>
        public int FooterLines { get; set; }

        /// <summary>
        /// 打印指令集(不保存，每次使用默认指令，个别品牌在打印时修改)
        /// </summary>
        [JsonIgnore]
        public EscPosCommand EscPosCommand { get; set; } = new EscPosCommand();

        /// <summary>
        /// 每行最多字符数：纸张类型的字符数加上机型修正
        /// </summary>
        public int GetMaxLineChars()
        {
            return (int)PageType + PrintContentParse.GetLineCharsAmended(BrandId);
        }
    }
}
