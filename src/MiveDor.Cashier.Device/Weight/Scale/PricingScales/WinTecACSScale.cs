/*
 * Reads weight lines ending in CR LF from a scale through the base class Transport and sends a
 * fixed text command for zero and for tare. ResolveWeightData sizes the last line at 18 bytes plus
 * 9 for each Z or L marker found near it. It then takes that many bytes ending with the CR LF and
 * requires them to begin with ItemBeginSign. ParsePbxData reads a status bit and a six-character
 * weight; empty, short or unmatched input gives WeightData.Error.
 */
using NLog;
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
    /// 文泰 30/30-ACS,GWT 30/30-AC,30/30-ACS,{ Zmin, Max }, 测量精度 Zählwerk 量程分度值 30000 x 20 g,测量精度 Readability 量程分度值 30000 x 10 g
    /// </summary>
    public class WinTecACSScale : TransportPricingScale
    {
        /// <summary>
        /// 可选信息最大数目
        /// </summary>
        private static readonly int OptionalItemLength = 9;

        /// <summary>
        /// 固定信息字段长度
        /// 长度->数据项定义->例如：
        /// E,xxxxxxキkg&lt;CR&gt;&lt;LF&gt; =18
        /// 
        /// z-Unit charge Stichwort,xxxxxxキkg&lt;CR&gt;&lt;LF&gt; =26
        /// z-Direct costs?xxxxxxやkg&lt;CR&gt;&lt;LF&gt; =26
        /// l-Packing unit xxxxキxkg&lt;CR&gt;&lt;LF&gt; =18
        /// </summary>
        private static readonly int FixedItemLength =18;

        /// <summary>
        /// 单位
        /// </summary>
        static string unit = "KG";

        /// <summary>
        /// 结束符
        /// 回车 &lt;CR&gt;换行 &lt;LF&gt;
        /// </summary>
        private static readonly byte[] ItemEndSign = new byte[] { 0X0D, 0X0A };

        /// <summary>
        /// 固定的开始符
        /// </summary>
        private static readonly byte[] ItemBeginSign = new byte[] { 0X57, 0X47, 0X54 };//WGT…

        /// <summary>
        /// 可选的开始符
        /// </summary>
        private static readonly byte[] ZSign = new byte[] { 0X5A };//Z

        private static readonly byte[] LSign = new byte[] { 0X4C };//L

        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

  

        /// <summary>
        /// 置零命令
        /// </summary>
        private static readonly byte[] ZeroCommand = new byte[] { 0X5A, 0X45, 0X52, 0X4F, 0X0D, 0X0A };//"Zero<CR><LF>

        /// <summary>
        /// 去皮命令
        /// </summary>
        private static readonly byte[] TareCommand = new byte[] { 0X5A, 0X45, 0X52, 0X4F, 0X0D, 0X0A };//"ZERO<CR><LF>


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

            // Inputs shorter than 18 bytes are logged and rejected; longer ones with no usable
            // line return Error without a log line.
            if (bytes.Length >= FixedItemLength)
            {
                //来查找倒数|class<ItemEndSign.Length>据中是否包含结束字符,查找结束字符的位置
                int index = bytes.FindSequenceReversed(ItemEndSign);
                //查找Z,l标志，相同项大小和最小
                int zsign = bytes.FindSequence(index - 2* OptionalItemLength, ZSign);
                // Z and L are searched from 18 bytes (twice OptionalItemLength) before the CR LF;
                // each one found lengthens the expected line by 9, giving 18, 27 or 36 bytes.
                int lsign = bytes.FindSequence(index - 2* OptionalItemLength, LSign);
                int fixedItemLength = FixedItemLength;
                if (zsign != -1)
                {
                    fixedItemLength += OptionalItemLength;
                }
                if (lsign != -1)
                {
                    fixedItemLength += OptionalItemLength;
                }

                // 当前条一定包含了类型构成的重量信息和结束字符，当前条为非最后一条单位重量记录
                if (index != -1)
                {
                    // 结束字符所处的位置 - 4类型构成的重量信息总长度 - 1结束字符  + 2结束字符
                    int itemBeginIndex = index + ItemEndSign.Length - fixedItemLength;

                    // 解析当前的非n,w类型构成的的重量信息的字节数据结果
                    if (itemBeginIndex > -1)
                    {
                        // itemBeginIndex is index + 2 - length, so the window ends on the LF: CR
                        // LF at 40 with no marker gives bytes 24 to 41, and with a Z found gives
                        // bytes 15 to 41.
                        IEnumerable<byte> itemInformationBytes = bytes.Skip(itemBeginIndex).Take( fixedItemLength);
                        // A window that does not open with ItemBeginSign is dropped, which also
                        // rejects a length guessed wrongly from the Z or L search.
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
                    _logger.Trace($"读取到的重量数据长度小于固定长度:{FixedItemLength}，不符合要求无法解析");
                }

            }

            return WeightData.Error;
        }

        private WeightData ParsePbxData(byte[] data)
        {
            WeightStatus status;
            //返回数据格式
            //E,?   0.06kg<CR><LF>(W=0)	总重（Gross Weight）
            //E,=   0.06kg<CR><LF>(W=1)	净重（Net Weight）
            //  xxxxxxキkg<CR><LF>（H）	稳定，非超载，非负载，净重
            //z-Unit charge Stichwort, xxxxxxキkg<CR><LF>	计量单位
            //z-Direct costs?xxxxxxやkg<CR><LF>	是否手动置零
            //l-Packing unit xxxxキxkg<CR><LF>	装箱数量
            //ansch,xx
            //ansch,xxxx
            //ansch,xxxxxx
            //ansch,xxxxxxxx
            //STX	MI	SI	 Data1	Data2	Data3	 ETB	BCC
            //<02>   <03>  <31, 30> .....   .....    ....    <03>    CC      
            //状态位的第4位 1：净重  0：总重

            int status4Bit;
            decimal weight;

            // Bit 0 of byte 4 is the stability bit: when set, a positive weight is Stable,
            // otherwise Instable.
            status4Bit = GetBit(data.Skip(4).Take(1).ToArray()[0], 0);
            // Bytes 5 to 10 hold the weight text; spaces are removed before parsing, so "  0.06"
            // gives 0.06 after NumberUtil.RoundFixed with 3 places.
            string weightStatusStr = Encoding.ASCII.GetString(data.Skip(5).Take(6).ToArray());
            weight = NumberUtil.RoundFixed(StringUtils.GetDecimal(weightStatusStr.Replace(" ", string.Empty)), 3);

            // Zero and negative values set the status before the stability bit is consulted.
            if (weight == decimal.Zero)
                status = WeightStatus.Zero;
            else if (weight < decimal.Zero)
                status = WeightStatus.Negative;
            else if (status4Bit > 0)
                status = WeightStatus.Stable;
            else
                status = WeightStatus.Instable;
            return new WeightData { Status = status, Weight = weight };
        }


        /// <summary>
        /// 获取指定位的值
        /// </summary>
        public static int GetBit(byte b, int index)
        {
            // Masks one bit with 1 shifted left by index: for b = 0x05, index 0 and 2 give 1 and
            // index 1 gives 0.
            return (b & (0x01 << index)) > 0 ? 1 : 0;
        }



        /// <summary>
        /// Zero and tare send their command inside the base class OperateOnOpen wrapper; no reply
        /// is read here.
        /// </summary>
        public override void SetZero()
        {
            OperateOnOpen(() => Transport.SendData(ZeroCommand));
        }

        public override void Tare()
        {
            OperateOnOpen(() => Transport.SendData(TareCommand));
        }
    }
}
