/*
 * Talks to a scale through the base class Transport using command frames that start 04 02 and end
 * 03. The weight request goes out once after the port opens, and zero and tare send their own
 * fixed frames. ResolveWeightData finds the last 03 in the received bytes, takes the 31 bytes
 * ending there and accepts them only if they begin with 02. ParsePbxData then reads a stability
 * byte and a five-character field that serves as both status marker and weight; empty, short or
 * unmatched input returns WeightData.Error.
 */
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MiveDor.Cashier.Device.Weight.Scale.PricingScales
{
    /// <summary>
    /// 哈瓦
    /// </summary>
    public class ToLiDuoArivaSScale: TransportPricingScale
    {
        /// <summary>
        /// 命令数据字段的通用定义，obis-x: x.8.0.0.0。
        /// 
        /// x&lt;3e&gt;Aktueller Preis&lt;05&gt;&lt;01&gt;&lt;3b&gt;xxxxxxx&lt;02&gt;&lt;03&gt;&lt;3b&gt;xxxx.xx&lt;02&gt;&lt;04&gt;&lt;0a&gt;FFFFFFFF&lt;2f&gt;1314&lt;2f&gt;0&lt;37&gt;
        /// x&lt;3e&gt;Nummer des Tarifs&lt;05&gt;&lt;01&gt;&lt;3b&gt;xxxxxxx&lt;02&gt;&lt;03&gt;&lt;3b&gt;xx&lt;02&gt;&lt;04&gt;&lt;0a&gt;FFFFFFFF&lt;2f&gt;1314&lt;2f&gt;0&lt;37&gt;
        /// x&lt;3e&gt;Stabiles Gewicht&lt;05&gt;&lt;01&gt;&lt;3b&gt;xxxxxxx&lt;02&gt;&lt;03&gt;&lt;3b&gt;xxxxxx.xxx&lt;02&gt;&lt;04&gt;&lt;0a&gt;FFFFFFFF&lt;2f&gt;1314&lt;2f&gt;0&lt;37&gt;
        /// x&lt;3e&gt;Typ: Einzelpreisbildung&lt;05&gt;&lt;01&gt;&lt;3b&gt;xxxxxxx&lt;02&gt;&lt;03&gt;&lt;3b&gt;x&lt;02&gt;&lt;04&gt;&lt;0a&gt;FFFFFFFF&lt;2f&gt;1314&lt;2f&gt;0&lt;37&gt;
        /// x&lt;3e&gt;Waagen-Stabilität&lt;05&gt;&lt;01&gt;&lt;3b&gt;xxxxxxx&lt;02&gt;&lt;03&gt;&lt;3b&gt;x&lt;02&gt;&lt;04&gt;&lt;0a&gt;FFFFFFFF&lt;2f&gt;1314&lt;2f&gt;0&lt;37&gt;
        /// x&lt;3e&gt;Akt. Gesamtpreis&lt;05&gt;&lt;01&gt;&lt;3b&gt;xxxxxxx&lt;02&gt;&lt;03&gt;&lt;3b&gt;xxxxxx.xxx&lt;02&gt;&lt;04&gt;&lt;0a&gt;FFFFFFFF&lt;2f&gt;1314&lt;2f&gt;0&lt;37&gt;
        /// 当前长度共31个字节
        /// </summary>
        private const int ItemLength = 31;

        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 发送该指令标签秤回复一次重量
        /// 
        /// 实际该命令为  设定力值请求数据格式(激光标签秤)
        /// 命令格式:    控制字符   运行方向 操作代码  二进制数据  二进制数据  二进制数据  1 字节   1 字节
        /// 字节数:          1          1        1           1           1           1        1        1
        /// 长度:            1          1        4          11          11           4        1        4
        ///                &lt;04&gt;       &lt;02&gt;     &lt;31, 33&gt;   ...         ...          ...      &lt;03&gt;     CS
        ///
        ///  返回数据格式 
        ///        控制字符   运行方向 操作代码  二进制数据  二进制数据  二进制数据  1 字节   1 字节
        ///字节数:            1           1        1           1           1          1       1        1
        ///长度:              1           1        4          11          11          4       1        4
        ///                &lt;02&gt;        &lt;03&gt;     &lt;31, 33&gt;   ...         ...         ...     &lt;03&gt;     CS
        ///
        /// </summary>
        private static readonly byte[] GetWeightOrTimeCommand = new byte[] {0X04, 0X02, 0x31, 0x33, 0x03 };//命令 <04><02><31, 33>..<03>XX

        /// <summary>
        /// 置零命令
        /// </summary>
        private static readonly byte[] ZeroCommand = new byte[] { 0X04, 0X02, 0x31,0x31, 0x03 };// <04><02><31, 31>..<03>XX

        /// <summary>
        /// 去皮命令
        /// </summary>
        private static readonly byte[] TareCommand = new byte[] { 0X04, 0X02, 0x31, 0x32, 0x03 };// <04><02><31, 32>..<03>XX

        /// <summary>
        /// 结束符
        /// </summary>
        private static readonly byte[] ItemEndSign = new byte[] { 0X03 };

        /// <summary>
        /// 开始符
        /// </summary>
        private static readonly byte[] ItemBeginSign = new byte[] { 0x02 };


        /// <summary>
        /// 稳定单位符号
        /// 无符号 = 动态，"0" = 稳定
        /// </summary>
        private static readonly byte[] WieghtStable = new byte[] { 0X30};

        /// <summary>
        /// Sends the weight request a single time after opening; this class does not override
        /// OnWeightGetting, so it adds no per-read request of its own.
        /// </summary>
        protected override void OnOpenSuccess()
        {
            Transport.SendData(GetWeightOrTimeCommand);
            if (_logger.IsTraceEnabled)
            {
                _logger.Trace($"向秤发送命令(hex)：{GetWeightOrTimeCommand.ToHexString()}");
            }
        }

        public override WeightData ResolveWeightData(byte[] bytes)
        {
            if (bytes.IsNullOrEmpty())
            {
                if (_logger.IsTraceEnabled)
                {
                    _logger.Trace($"未读取任何重量数据");
                }

                return WeightData.Error;
            }

            // Inputs shorter than 31 bytes are logged and rejected; longer inputs with no 03, or
            // whose window does not start with 02, return Error without a log line.
            if (bytes.Length >= ItemLength)
            {
                //来查找倒数|class<ItemEndSign.Length>据中是否包含结束字符,查找结束字符的位置
                int index = bytes.FindSequenceReversed(ItemEndSign);

                // 当前条一定包含了类型构成的重量信息和结束字符，当前条为非最后一条单位重量记录
                if (index != -1)
                {
                    // 结束字符所处的位置 - 4类型构成的重量信息总长度 - 1结束字符  + 2结束字符
                    int itemBeginIndex = index - ItemLength + ItemEndSign.Length;

                    // 解析当前的非n,w类型构成的的重量信息的字节数据结果
                    if (itemBeginIndex > -1)
                    {

                        // itemBeginIndex is index - 31 + 1, so the window ends on the 03 itself:
                        // an 03 at 40 gives bytes 10 to 40, and an 03 before byte 30 gives a
                        // negative start and is rejected.
                        IEnumerable<byte> itemInformationBytes = bytes.Skip(itemBeginIndex).Take(ItemLength);

                        // Only the first byte is checked against 02; the bytes in between are not
                        // validated here.
                        if (itemInformationBytes.Take(ItemBeginSign.Length).SequenceEqual(ItemBeginSign))
                        {
                            return ParsePbxData(itemInformationBytes.ToArray());
                        }
                    }
                }
            }
            else
            {
                if (_logger.IsTraceEnabled)
                {
                    _logger.Trace($"读取到的重量数据长度小于{ItemLength}，不符合要求无法解析");
                }
            }

            return WeightData.Error;
        }

        private WeightData ParsePbxData(byte[] data)
        {
            // Byte 4 equal to ASCII '0' (0x30) marks a stable reading; any other value counts as
            // not stable.
            bool stable = data.Skip(4).Take(1).SequenceEqual(WieghtStable);
            //返回数据格式 
            //    控制字符   运行方向 操作代码  二进制数据  二进制数据  二进制数据  1 字节   1 字节
            //字节数:  1      1        1           1           1             1       1        1
            //长度:  11       4        4          11          11             4       1        4
            //STX	MI	SI	 Data1	Data2	Data3	 ETB	BCC
            //<02>   <03>  <31, 33> .....          .....         ....    <03>    CC      

            WeightStatus status;
            // Bytes 6 to 10 are read as five ASCII characters used both for the status markers
            // below and as the weight digits.
            string weightStatusStr = Encoding.ASCII.GetString(data.Skip(6).Take(5).ToArray());
            decimal weight = 0.000M;
            // Stability wins over the markers: a stable frame is Stable even if the field reads
            // "uuuuu"; otherwise "uuuuu" is Unknown, "^^^^^" Underload and any other text
            // Instable.
            if (stable)
                status = WeightStatus.Stable;
            else if (weightStatusStr == "uuuuu")
                status = WeightStatus.Unknown;
            else if (weightStatusStr == "^^^^^")
                status = WeightStatus.Underload;
            else
                status = WeightStatus.Instable;
            // The weight is set only when StringUtils.IsRightWeightMatch accepts the text;
            // otherwise it stays 0 and the status chosen above is kept.
            if (StringUtils.IsRightWeightMatch(weightStatusStr))
            { 
                // Spaces are removed and a comma is read as a point, then the value is divided by
                // 1000: "01250" becomes 1250 / 1000 = 1.25, passed through NumberUtil.RoundFixed
                // with 3 places.
                weight = (StringUtils.GetDecimal(weightStatusStr.Replace(" ", string.Empty).Replace(",", "."))/1000);
                weight = NumberUtil.RoundFixed(weight, 3);
            }
            return new WeightData { Status = status, Weight=weight};
        }


        /// <summary>
        /// Zero and tare frames differ from the weight request only in their fourth byte; no reply
        /// is read here.
        /// </summary>
        public override void SetZero()
        {
             OperateOnOpen(()=> Transport.SendData(ZeroCommand));
        }

        public override void Tare()
        {
             OperateOnOpen(()=> Transport.SendData(TareCommand));
        }

    }
}
