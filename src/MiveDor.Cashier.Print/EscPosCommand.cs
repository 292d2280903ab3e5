using System;
using System.Linq;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Print.ReceiptPrint;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// 小票打印机的ESC/POS指令集
    /// <para>每条指令以逗号分隔的十进制字节书写，如"27,64"；含占位符n的指令在使用前替换n</para>
    /// </summary>
    public class EscPosCommand
    {
        /// <summary>
        /// 初始化打印机 ESC @
        /// </summary>
        public string InitCommand { get; set; } = "27,64";

        /// <summary>
        /// 正常字体 ESC ! 0
        /// </summary>
        public string NormalCommand { get; set; } = "27,33,0";

        /// <summary>
        /// 加粗字体 ESC ! 8
        /// </summary>
        public string BoldCommand { get; set; } = "27,33,8";

        /// <summary>
        /// 开钱箱(2号引脚) ESC p 0 t1 t2
        /// </summary>
        public string CashboxCommand { get; set; } = "27,112,0,60,120";

        /// <summary>
        /// 开钱箱(5号引脚) ESC p 1 t1 t2
        /// </summary>
        public string CashboxCommandPin5 { get; set; } = "27,112,1,60,120";

        /// <summary>
        /// 走纸n行 ESC d n
        /// </summary>
        public string FeedBackCommand { get; set; } = "27,100,n";

        /// <summary>
        /// 蜂鸣 ESC B n t(鸣叫3次，每次100毫秒)
        /// </summary>
        public string BeepCommand { get; set; } = "27,66,3,2";

        /// <summary>
        /// 左对齐 ESC a 0
        /// </summary>
        public string AlignLeftCommand { get; set; } = "27,97,0";

        /// <summary>
        /// 居中 ESC a 1
        /// </summary>
        public string AlignCenterCommand { get; set; } = "27,97,1";

        /// <summary>
        /// 右对齐 ESC a 2
        /// </summary>
        public string AlignRightCommand { get; set; } = "27,97,2";

        /// <summary>
        /// 二维码存储数据 GS ( k pL pH 49 80 48，n为数据长度加3(pL)，其后紧跟数据
        /// </summary>
        public string QrcodeStoreData { get; set; } = "29,40,107,n,0,49,80,48";

        /// <summary>
        /// 二维码模块大小 GS ( k 3 0 49 67 n
        /// </summary>
        public string QrcodeSize { get; set; } = "29,40,107,3,0,49,67,n";

        /// <summary>
        /// 二维码纠错等级 GS ( k 3 0 49 69 n(48:L 49:M 50:Q 51:H)
        /// </summary>
        public string QrcodeErrorCorrectionLevel { get; set; } = "29,40,107,3,0,49,69,n";

        /// <summary>
        /// 打印已存储的二维码 GS ( k 3 0 49 81 48
        /// </summary>
        public string QrcodePrint { get; set; } = "29,40,107,3,0,49,81,48";

        /// <summary>
        /// 把逗号分隔的十进制指令转成可与小票文本拼接的字符串
        /// <para>例："27,97,1"得到ESC a 1三个字符；空指令得到空字符串</para>
        /// </summary>
        public static string ParseEscPosCommand(string command)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                return string.Empty;
            }

            // Each code becomes the char of the same value, so codes below 0x80 go out as the
            // same byte whatever code page the text is sent in.
            var chars = command.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(o => (char)byte.Parse(o.Trim()))
                .ToArray();
            return new string(chars);
        }

        /// <summary>
        /// 字体样式对应的字号指令
        /// <para>宽高都放大的样式用倍宽倍高，只放大一个方向的用对应的放大指令，加粗用加粗指令，其余为正常字体</para>
        /// </summary>
        public static string ParseFontStyle(FontStyle fontStyle, EscPosCommand command)
        {
            switch (GetFontScale(fontStyle))
            {
                case FontScale.DoubleWidthHeight:
                    return EscPosInstruction.FontSizeBold();
                case FontScale.DoubleWidth:
                    return EscPosInstruction.FontSizeWidthBold();
                case FontScale.DoubleHeight:
                    return EscPosInstruction.FontSizeHeightBold();
                case FontScale.Bold:
                    return ParseEscPosCommand(command?.BoldCommand);
                default:
                    return ParseEscPosCommand(command?.NormalCommand);
            }
        }

        /// <summary>
        /// 字体样式打印时每个字符占用的宽度倍数(倍宽字体为2)
        /// </summary>
        public static int GetWidthRatio(FontStyle fontStyle)
        {
            var scale = GetFontScale(fontStyle);
            return scale == FontScale.DoubleWidthHeight || scale == FontScale.DoubleWidth ? 2 : 1;
        }

        private enum FontScale
        {
            Normal,
            Bold,
            DoubleWidth,
            DoubleHeight,
            DoubleWidthHeight
        }

        /// <summary>
        /// The ticket templates name their styles in several ways (Large, W_H_Bold ...), so the
        /// style is told by its name.
        /// </summary>
        private static FontScale GetFontScale(FontStyle fontStyle)
        {
            switch (fontStyle.ToString())
            {
                case "Large":
                case "Big":
                case "Headline":
                case "BigHeadline":
                case "W_H_Bold":
                case "FONT_TWO_BOLD":
                    return FontScale.DoubleWidthHeight;
                case "WidthBold":
                case "Width_Bold":
                    return FontScale.DoubleWidth;
                case "HeightBold":
                case "Height_Bold":
                    return FontScale.DoubleHeight;
                case "Bold":
                case "BOLD":
                case "BoltFont":
                case "Strong":
                    return FontScale.Bold;
                default:
                    return FontScale.Normal;
            }
        }
    }
}
