/*
 * Reads weights from a scale over the base class Transport with command frames that begin 04 02
 * and end 03. After opening it sends one weight request, and zero and tare send fixed frames of
 * the same shape. ResolveWeightData takes the 26 bytes that end at the last 03 received and keeps
 * them only if the first byte is 02. ParsePbxData derives stability from byte 4 and weight and
 * status markers from bytes 6 to 10; anything else gives WeightData.Error.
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
    /// 良信天平协议
    /// </summary>
    public class TuoLiDACSVIVAScale : TransportPricingScale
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
        /// 当前长度共26个字节
        /// </summary>
        private const int ItemLength = 26;//控制字符1+运输方向1+操作代码4+data11+ETB1+SCC4

        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 发送该指令标签秤回复一次重量
        /// 
        /// 实际该命令为  设定力值请求数据格式(激光标签秤)
        /// 命令格式:    控制字符   运行方向 操作代码  二进制数据  二进制数据  二进制数据  1 字节   1 字节
        /// 字节数:          1          1        1           1           1           1        1        1
        /// 长度:            1          1        4          11          11           4        1        4
        ///                &lt;04&gt;       &lt;02&gt;     &lt;31, 30&gt;   ...         ...          ...      &lt;03&gt;     CS
        ///
        ///  返回数据格式 
        ///        控制字符   运行方向 操作代码  二进制数据  二进制数据  二进制数据  1 字节   1 字节
        ///字节数:            1           1        1           1           1          1       1        1
        ///长度:              1           1        4          11          11          4       1        4
        ///                &lt;02&gt;        &lt;03&gt;     &lt;31, 30&gt;   ...         ...         ...     &lt;03&gt;     CS
        ///
        /// </summary>
        private static readonly byte[] GetWeightOrTimeCommand = new byte[] {0X04, 0X02, 0x31, 0x30, 0x03 };//命令 <04><02><31, 30>..<03>XX

        /// <summary>
        /// 置零命令
        /// </summary>
        private static readonly byte[] ZeroCommand = new byte[] { 0X04, 0X02, 0x31, 0x31, 0x03 };// <04><02><31, 31>..<03>XX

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
        /// The request, whose fourth byte 0x30 sets it apart from the zero and tare frames, is sent
        /// only here, once per successful open.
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

            // Below 26 bytes the input is logged and rejected; with enough bytes but no 03 or no
            // leading 02 the method returns Error silently.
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

                        // itemBeginIndex is index - 26 + 1, so the window closes on the 03: an 03
                        // at 30 gives bytes 5 to 30, while an 03 before byte 25 gives a negative
                        // start and is skipped.
                        IEnumerable<byte> itemInformationBytes = bytes.Skip(itemBeginIndex).Take(ItemLength);

                        // Only the leading 02 is verified; no other byte of the window is checked
                        // before parsing.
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
            // The reading counts as stable only when byte 4 is ASCII '0' (0x30).
            bool stable = data.Skip(4).Take(1).SequenceEqual(WieghtStable);
            //返回数据格式 
            //    控制字符   运行方向 操作代码  二进制数据  二进制数据  二进制数据  1 字节   1 字节
            //字节数:  1      1        1           1           1             1       1        1
            //长度:  11       4        4          11          11             4       1        4
            //STX	MI	SI	 Data1	Data2	Data3	 ETB	BCC
            //<02>   <03>  <31, 30> .....          .....         ....    <03>    CC      

            WeightStatus status;
            // Five ASCII characters at bytes 6 to 10 carry both the status markers and the weight
            // digits.
            string weightStatusStr = Encoding.ASCII.GetString(data.Skip(6).Take(5).ToArray());
            decimal weight = 0.000M;
            // A stable byte decides first and gives Stable whatever the field says; otherwise
            // "uuuuu" means Unknown, "^^^^^" Underload and all other text Instable.
            if (stable)
                status = WeightStatus.Stable;
            else if (weightStatusStr == "uuuuu")
                status = WeightStatus.Unknown;
            else if (weightStatusStr == "^^^^^")
                status = WeightStatus.Underload;
            else
                status = WeightStatus.Instable;
            // Weight is parsed only when StringUtils.IsRightWeightMatch accepts the field, so
            // marker text such as "^^^^^" leaves it at 0 with its status intact.
            if (StringUtils.IsRightWeightMatch(weightStatusStr))
            { 
                // After removing spaces and reading a comma as a point the value is divided by
                // 1000, for example "00500" gives 0.5, then NumberUtil.RoundFixed keeps 3 places.
                weight = (StringUtils.GetDecimal(weightStatusStr.Replace(" ", string.Empty).Replace(",", "."))/1000);
                weight = NumberUtil.RoundFixed(weight, 3);
            }
            return new WeightData { Status = status, Weight=weight};
        }


        /// <summary>
        /// Zero and tare each send one fixed frame inside OperateOnOpen and do not wait for an
        /// answer.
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
