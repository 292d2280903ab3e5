/*
 * Reads weights from a pricing scale that can send three kinds of frame. ResolveWeightData first
 * finds the last LF CR pair and tries a 20-byte weight, price and amount line in front of it, then
 * a bare 5-byte weight in front of it. Only when no such pair is usable does it look for a frame
 * ending in " KG", the reply format for the 'P' request sent by OnWeightGetting. ResolveWeight and
 * ResolveWeightResponsive turn the characters into a decimal, and anything that does not fit gives
 * WeightData.Error.
 */
using NLog;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace MiveDor.Cashier.Device.Weight.PricingScales.DaHua
{
    /// <summary>
    /// 大华计价称(电子亚模式)
    /// </summary>
    public class DaHuaAcsPricingScale : TransportPricingScale
    {
        private static readonly NLog.Logger s_logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 填充默认字节
        /// </summary>
        private const byte PadByte = (byte)' ';

        /// <summary>
        /// 数据项掩码
        /// </summary>
        private const byte DataMask = 0x0f;

        /// <summary>
        /// 负数标志
        /// </summary>
        private const byte MinusByte = (byte)'-';

        /// <summary>
        /// 小数点
        /// </summary>
        private const byte DecimalPointSign = (byte)'.';

        /// <summary>
        /// Two spaces separate weight, price and amount in the 20-byte line format.
        /// </summary>
        private static readonly byte[] Separator = new byte[] { PadByte, PadByte };

        // \n\r : 金额、单价、重量以 换行回车结尾
        private static readonly byte[] EndSign = new byte[] { 0X0A, 0X0D };

     
        // 空格 KG 结尾
        private static readonly byte[] ResponsiveEndSign = new byte[] { PadByte, (byte)'K', (byte)'G' };

        // STX(02) 空格 开头
        private static readonly byte[] ResponsiveStartSign = new byte[] { 2, PadByte };

        /// <summary>
        /// Single-byte request sent before every read; its answer is the frame matched by the
        /// responsive branch of ResolveWeightData.
        /// </summary>
        private static readonly byte[] ResponsiveReadWeightInstruction = new byte[] { (byte)'P' };

        /// <summary>
        /// 重量数据长度（非标二进制模式下的默认值）
        /// </summary>
        private static readonly int ResponsiveDataLength =
            ResponsiveStartSign.Length + ResponsiveWeightLength + ResponsiveEndSign.Length;

        /// <summary>
        /// ResponsiveDataLength above works out to 2 + 6 + 3 = 11; it may use this const although
        /// it is declared later because consts are fixed at compile time, while the two sign arrays
        /// it reads are initialized before it in textual order.
        /// </summary>
        private const int ResponsiveWeightLength = 6;
        /// <summary>
        /// Upper bound in milliseconds for the polling loop in OnWeightGetting.
        /// </summary>
        private const int ResponsiveMaxWait = 200;

        /// <summary>
        /// 重量项数据长度
        /// </summary>
        private const int WeightLength = 5;

        /// <summary>
        /// 单价项数据长度
        /// </summary>
        private const int PriceLength = 5;

        /// <summary>
        /// 金额项数据长度
        /// </summary>
        private const int AmountLength = 6;

        /// <summary>
        /// 分隔符字节长度
        /// </summary>
        private static readonly int SeparatorLength = Separator.Length;

        public override WeightData ResolveWeightData(byte[] weightDataBytes)
        {
                // 经检测。手动发送模式与自动发送模式发送的数据格式相同，标准模式不同于亚模式

                // 查找换行回车符的位置
                int eidx = weightDataBytes.FindSequenceReversed(0, EndSign);
                if (eidx > -1)
                {
                    // 4: 符合条件的一帧数据的长度 20
                    // WeightLength + SeparatorLength + PriceLength + SeparatorLength + AmountLength ：
                    int itemLength = WeightLength + SeparatorLength + PriceLength + SeparatorLength + AmountLength;

                    //符合要求的数据起始位置
                    int itemBeginIndex = eidx - itemLength;

                    // itemLength is 5 + 2 + 5 + 2 + 6 = 20, taken from the bytes just before LF
                    // CR: with LF CR at 30 the line is bytes 10 to 29, and it is accepted only if
                    // bytes 5-6 and 12-13 of it are both two spaces.
                    if (itemBeginIndex > -1)
                    {
                        // 从换行回车开始计算，向前取 LINE_DATA_LEN 长度的行。数据格式为(20)：3*(0x20)+20位重量+0x20+20位单价+0x20+11位金额+换行回车
                        byte[] itemInformationBytes = weightDataBytes.Skip(itemBeginIndex).Take(itemLength).ToArray();

                        // 符合 (4个长度的数据 第3字节==0x20， 第4字节==0x20 ， 第8字节 ==0x20 ，第 13 字节==0x20)
                        if (itemInformationBytes.Skip(WeightLength).Take(SeparatorLength).SequenceEqual(Separator) &&
                            itemInformationBytes.Skip(WeightLength + SeparatorLength + PriceLength).Take(SeparatorLength).SequenceEqual(Separator))
                        {
                            // Only the leading 5-byte weight field is decoded; price and amount
                            // are not read.
                            IEnumerable<byte> weightItemAmountBytes = itemInformationBytes.Take(WeightLength);

                            return ResolveWeight(weightItemAmountBytes);
                        }
                    }

                    // 亚模式
                    const int amountItemLength = WeightLength;
                    // Taken whenever the 20-byte line did not match: the 5 bytes before LF CR are
                    // treated as the weight. Because this returns whenever eidx is at least 5, the
                    // responsive branch below is reached only when there is no LF CR pair or it
                    // sits within the first 5 bytes.
                    itemBeginIndex = eidx - amountItemLength;
                    if (itemBeginIndex > -1)
                    {
                        IEnumerable<byte> weightItemBytes = weightDataBytes.Skip(itemBeginIndex).Take(amountItemLength);
                        return ResolveWeight(weightItemBytes);
                    }
                }

                // 处理响应模式数据
                int kgIdx = weightDataBytes.FindSequenceReversed(0, ResponsiveEndSign);
                // The responsive frame is STX, space, six weight characters, space, K, G;
                // kgBeginIdx steps back 8 bytes from the " KG" match so the 11-byte window ends on
                // the G. A match at 20 gives bytes 12 to 22.
                if (kgIdx > -1)
                {
                    int kgBeginIdx = kgIdx - (ResponsiveDataLength - ResponsiveEndSign.Length);
                    if (kgBeginIdx > -1)
                    {
                        byte[] itemInformationBytes = weightDataBytes.Skip(kgBeginIdx).Take(ResponsiveDataLength).ToArray();
                        // The window must open with STX and a space, which rejects a " KG" whose
                        // frame is cut off at the front.
                        if (itemInformationBytes.FindSequence(0, ResponsiveStartSign) == 0)
                        {
                            IEnumerable<byte> weightItemBytes = itemInformationBytes.Skip(ResponsiveStartSign.Length).Take(ResponsiveWeightLength);
                            return ResolveWeightResponsive(weightItemBytes);
                        }
                    }
                }

                return WeightData.Error;
        }

        /// <summary>
        /// 解析重量字节得到重量值
        /// </summary>
        /// <param name="fullWeightBytes">重量字节</param>
        /// <returns>重量值</returns>
        private WeightData ResolveWeight(IEnumerable<byte> fullWeightBytes)
        {
                // 去掉最前面的若干空格
                IEnumerable<byte> weightBytes =
                    fullWeightBytes.SkipWhile(item => item == PadByte);

                // 重量字符串
                StringBuilder weightSb = new StringBuilder();

                // Leading spaces are already gone; each remaining byte adds "-" for a minus sign
                // or else its low four bits as a number, so ASCII '0' to '9' become 0 to 9.
                foreach (byte b in weightBytes)
                {

                    if (b == MinusByte)// "Memory + I 出气"的情况，出现了 ' '
                    {
                        weightSb.Append("-");
                    }
                    else
                    {
                        weightSb.Append(b & DataMask);
                    }
                }

                // The last three digits are taken as decimals: " 1250" gives "1250", then "1.250"
                // and 1.25. Fewer than three characters cannot hold them and give Error.
                if (weightSb.Length >= 3)
                {
                    weightSb.Insert(weightSb.Length - 3, ".");

                    if (decimal.TryParse(weightSb.ToString(), out decimal weight))
                    {
                        return WeightData.FromWeightAutoStableFirst(weight);
                    }
                }

                return WeightData.Error;
        }

        /// <summary>
        /// 解析响应模式下的重量字节得到重量值
        /// </summary>
        /// <param name="fullWeightBytes">重量字节</param>
        /// <returns>重量值</returns>
        private WeightData ResolveWeightResponsive(IEnumerable<byte> fullWeightBytes)
        {
                // 重量字符串
                StringBuilder weightSb = new StringBuilder();

                // This field carries its own decimal point, so none is inserted; " 1.250" maps the
                // leading space to 0, giving "01.250" and 1.25.
                foreach (byte b in fullWeightBytes)
                {
                    if (b== DecimalPointSign)
                    {
                        weightSb.Append(".");
                    }
                    else if (b == MinusByte)
                    {
                        weightSb.Append("-");
                    }
                    else
                    {
                        // Only the decimal point and a minus sign are kept as they are; every other
                        // byte, including spaces, is reduced to its low nibble.
                        weightSb.Append(b & DataMask);
                    }
                }

                if (decimal.TryParse(weightSb.ToString(), out decimal weight))
                {
                    return WeightData.FromWeightAutoStableFirst(weight);
                }

                return WeightData.Error;
        }

        /// <summary>
        /// Sends 'P', then polls BytesToRead every 20 ms (a tenth of 200) until at least 11 bytes
        /// wait or 200 ms have passed, so at most ten sleeps. It reads nothing itself and returns
        /// even if the frame has not arrived.
        /// </summary>
        protected override void OnWeightGetting()
        {
                Transport.SendData(ResponsiveReadWeightInstruction);

                // 等待数据
                int totalWait = 0;
                int waitInterval = ResponsiveMaxWait / 10;
                while (Transport.BytesToRead < ResponsiveDataLength && totalWait < ResponsiveMaxWait)
                {
                    if (s_logger.IsTraceEnabled)
                    {
                        s_logger.Trace($"wait for data, Transport.BytesToRead={Transport.BytesToRead}, totalWait={totalWait}");
                    }
                    Thread.Sleep(waitInterval);
                    totalWait += waitInterval;
                }

                // Logged only when at least one wait happened, that is, when the reply was not
                // already buffered.
                if (totalWait > 0 && s_logger.IsTraceEnabled)
                {
                    s_logger.Trace($"got weight within {totalWait}ms");
                }
        }
    }
}
