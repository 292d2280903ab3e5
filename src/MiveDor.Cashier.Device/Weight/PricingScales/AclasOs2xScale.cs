/*
 * Talks to a pricing scale through the base class Transport. After the port opens it sends an init
 * command, and on each weight request it sends a one-byte request; zero and tare each send one
 * fixed command. ResolveWeightData cuts the last 15-byte frame that ends with 03 04 and starts
 * with 01 02 out of the raw reply. ParsePbxData turns that frame into a weight in kilograms and a
 * status, and any other input yields WeightData.Error.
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

namespace MiveDor.Cashier.Device.Weight.PricingScales
{
    /// <summary>
    /// 阿克拉斯 Os2x系列
    /// </summary>
    public class AclasOs2xScale : TransportPricingScale
    {
        /// <summary>
        /// 数据项长度
        /// 长度->数据项定义->例如：
        /// 15->37(STX)30(sgn)3f(unit)31(data)31(data)32(data)32(data)32(data)32(data)32(data)20(data)20(data)20(data)20(data)20(data)20(data)20(data)20(data)20(data)03(ETX)04($)->汇总
        /// 16->37(STX)20(sp)3f(unit)4b(data)4b(data)20(data)20(data)20(data)20(data)20(data)20(data)20(data)20(data)20(data)20(data)20(data)20(data)20(data)20(data)03(ETX)04($)->汇总
        /// 
        /// 目前没有看到符号方面的区别
        /// 没人想研究气泡识别，最后使用去符号值
        /// 使用（S,U,F,Q,?）
        /// </summary>
        private const int ItemLength = 15;

        /// <summary>
        /// 检测
        /// </summary>
        private static readonly byte[] InitCommand = new byte[] { 0X3C, 0X50, 0X42, 0X3E, 0X09 };//"<PB>"

        /// <summary>
        /// 请求数据
        /// </summary>
        private static readonly byte[] GetWeightCommand = new byte[] { 0X11 };//"DC1"

        /// <summary>
        /// 结束符
        /// </summary>
        private static readonly byte[] ItemEndSign = new byte[] { 0X03, 0X04 };

        /// <summary>
        /// 开始符
        /// </summary>
        private static readonly byte[] ItemBeginSign = new byte[] { 0X01, 0X02 };


        /// <summary>
        /// 置零命令
        /// </summary>
        private static readonly byte[] ZeroCommand = new byte[] { 0X3C, 0X5A, 0X4B, 0X3E, 0X09 };//"<ZK>"

        /// <summary>
        /// 去皮命令
        /// </summary>
        private static readonly byte[] TareCommand = new byte[] { 0X3C, 0X54, 0X4B, 0X3E, 0X09 };//"<TK>"

        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Sends the single request byte each time this hook runs; the reply is parsed separately
        /// by ResolveWeightData, and the hex dump is built only when trace logging is on.
        /// </summary>
        protected override void OnWeightGetting()
        {
            Transport.SendData(GetWeightCommand);
            if (_logger.IsTraceEnabled)
            {
                _logger.Trace($"向秤发送命令(hex)：{GetWeightCommand.ToHexString()}");
            }
        }

        /// <summary>
        /// Runs after a successful open and sends InitCommand; no reply to it is read here.
        /// </summary>
        protected override void OnOpenSuccess()
        {
            Transport.SendData(InitCommand);
            if(_logger.IsTraceEnabled)
            {
                _logger.Trace($"向秤发送命令(hex)：{InitCommand.ToHexString()}");
            }
        }

        public override WeightData ResolveWeightData(byte[] bytes)
        {
            if (bytes.IsNullOrEmpty())
            {
                if(_logger.IsTraceEnabled)
                {
                    _logger.Trace($"未读取任何重量数据");
                }

                return WeightData.Error;
            }

            // Inputs shorter than ItemLength only log and fall through to Error; longer inputs
            // with no 03 04 marker or a bad frame start also return Error, but without a log line.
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
                        // itemBeginIndex is index - 15 + 2, so when index is where the marker
                        // starts the 15-byte window ends on the marker's second byte; a marker at
                        // 20 gives bytes 7 to 21, and a marker before byte 13 gives a negative
                        // start and is rejected.
                        IEnumerable<byte> itemInformationBytes = bytes.Skip(itemBeginIndex).Take(ItemLength);

                        // A window that does not open with 01 02 is rejected, which drops frames
                        // cut off at the front of the buffer.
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

        /// <summary>
        /// Reads fixed offsets in the frame: byte 2 is the status letter, bytes 3 to 9 the weight
        /// text and bytes 10 and 11 the unit.
        /// </summary>
        private WeightData ParsePbxData(byte[] data)
        {
            string signal = Encoding.Default.GetString(data.Skip(2).Take(1).ToArray());

            string unit = Encoding.Default.GetString(data.Skip(10).Take(2).ToArray());
            // Spaces are stripped and a comma becomes a point before StringUtils.GetDecimal parses
            // the text, so " 1,250 " and "1.250" give the same value.
            decimal weightValue = StringUtils.GetDecimal(Encoding.Default.GetString(data.Skip(3).Take(7).ToArray()).Replace(" ",string.Empty).Replace(",","."));
            decimal weight = 0.000M;
            // Converts to kilograms by unit, matched case-insensitively: KG unchanged, TJ times
            // 0.6, TL times 37.5 then divided by 1000, SJ halved, LB times 0.454, so 2 LB gives
            // 0.908. A unit not listed leaves weight at 0, which then reports as Zero.
            switch (unit.ToUpper())
            {
                case "KG":
                    weight = weightValue;
                    break;
                case "TJ":
                    weight = weightValue * 0.6M;
                    break;
                case "TL":
                    weight = (weightValue * 37.5M) / 1000;
                    break;
                case "SJ":
                    weight = weightValue / 2;
                    break;
                case "LB":
                    weight = weightValue * 0.454M;
                    break;
            }
            weight = NumberUtil.RoundFixed(weight, 3);
            WeightStatus status;

            // Zero and negative weights take their status from the value alone; the status letter
            // is consulted only for positive weights.
            if (weight == decimal.Zero)
                status = WeightStatus.Zero;
            else if (weight < decimal.Zero)
                status = WeightStatus.Negative;
            else
            {
                // S maps to Stable, U to Instable and F to Underload; any other character,
                // including a space, is Unknown.
                switch (signal)
                {
                    case "S":
                        status = WeightStatus.Stable;
                        break;
                    case "U":
                        status = WeightStatus.Instable;
                        break;
                    case "F":
                        status = WeightStatus.Underload;
                        break;
                    default:
                        status = WeightStatus.Unknown;
                        break;
                }
            }
            return new WeightData { Status = status, Weight = weight };
        }


        /// <summary>
        /// Zero and tare each send one fixed command inside the base class OperateOnOpen wrapper;
        /// no reply is read here.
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
