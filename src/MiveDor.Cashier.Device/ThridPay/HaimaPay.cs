/*
 * Talks to a payment terminal over a serial transport using framed messages. Each frame holds the
 * head byte 0x5A, a two-byte high-first sequence number, the version, a command, a two-byte
 * high-first length, the payload and an LRC byte. Pay, PayHasGoods, CancelPay and GetTerminalPara
 * build frames and send them through Transport. Open must come first: it creates a serial
 * transport if none is set and subscribes the receive handler. Incoming chunks are joined by
 * GetQueue when they arrive split, parsed into a HaimaPayResult and passed to DataCallBack. The
 * sequence counter is static, so all instances share it.
 */
using NLog;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Device.Peripheral;
using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Transport.Peripheral;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MiveDor.Cashier.Device.ThridPay
{
    /// <summary>
    /// 海马支付串口
    /// </summary>
    public class HaimaPay : AccessablePeripharal
    {
        /// <summary>
        /// 网络请求日志记录
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 流水号计数 2字节不会超
        /// </summary>
        private static ushort _index = 1;

        /// <summary>
        /// 报文头
        /// </summary>
        private static readonly byte HeadCmd = 0x5A;

        /// <summary>
        /// 协议版本
        /// </summary>
        private static readonly byte VerCmd = 0x01;

        /// <summary>
        /// 支付命令
        /// </summary>
        private static readonly byte PayCmd = 0xA2;

        /// <summary>
        /// 支付返回
        /// </summary>
        private const byte PayReturnCmd = 0x52;

        /// <summary>
        /// 取消支付命令 A4
        /// </summary>
        private static readonly byte CancelPayCmd = 0xA4;

        /// <summary>
        /// 取消支付返回 54
        /// </summary>
        private const byte CancelPayReturnCmd = 0x54;

        /// <summary>
        /// 终端参数命令
        /// </summary>
        private static readonly byte TerminalParaCmd = 0x99;

        /// <summary>
        /// 终端参数报文返回
        /// </summary>
        private const byte TerminalParaReturnCmd = 0x19;

        /// <summary>
        /// 事件回调
        /// </summary>
        public Action<HaimaPayResult> DataCallBack { private get; set; }

        /// <summary>
        /// 包含商品时，支付命令
        /// </summary>
        private static readonly byte PayHasGoodsCmd = 0xA6;

        /// <summary>
        /// 报文接收的超时时间
        /// </summary>
        private static readonly int receiveTimeOut = 800;

        /// <summary>
        /// 报文长度，报文头1位 流水号2位 协议版本1位 命令1位 报文长度 2位 起码两字节 0x00 0x00 LRC校验 1位 共8位
        /// </summary>
        private static readonly int minMessageLen = 8;

        /// <summary>
        /// 编码格式，此款串口返回的编码都是按UTF8，中文也是
        /// </summary>
        private readonly Encoding CurEncoding = Encoding.UTF8;

        /// <summary>
        /// 海马支付串口
        /// </summary>
        public HaimaPay()
        {
        }

        #region 公共方法

        /// <summary>
        /// The setter lifts 0 to 1, so the counter never holds 0.
        /// </summary>
        public ushort Index
        {
            get { return _index; }
            set { _index = Math.Max(value, (ushort)1); }
        }
        /// <summary>
        /// Returns the current sequence number as high-first bytes together with its value, then
        /// advances the counter. After 0xFFFF it wraps to 1, so 0 is never issued; Pay and
        /// PayHasGoods rely on that when they return 0 for a frame that was not sent.
        /// </summary>
        private (byte[] indexCmd, ushort index) GetIndexCmd()
        {
            ushort curIndex = _index;
            byte[] curIndexCmd = BitConverter.GetBytes(curIndex);
            if (_index < 0xFFFF)
            {
                _index++;
            }
            else
            {
                _index = 1;
            }
            // BitConverter gives the low byte first on a little-endian machine, so the bytes are
            // reversed; for example 0x0102 is sent as 01 02.
            Array.Reverse(curIndexCmd);
            return (curIndexCmd, curIndex);
        }
        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="portParam">端口参数</param>
        /// <returns></returns>
        public bool Open(PortParam portParam)
        {
            // A serial transport is created only when none has been assigned, so a transport set
            // beforehand is kept.
            if (Transport == null)
            {
                Transport = DataTransportFactory.GetTransport(Common.Enums.PortType.Serial);
            }
            var result = Transport.Open(PeripheralType.ThridPay, portParam);
            if (result)
            {
                // The receive handler is attached only after a successful open.
                Transport.OnDataReceived += Transport_OnDataReceived;
            }
            return result;
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public void Close()
        {
            if (Transport == null)
            {
                return;
            }
            Transport.Close();
            // The handler is detached after closing, so no more results reach DataCallBack.
            Transport.OnDataReceived -= Transport_OnDataReceived;
        }

        #endregion 公共方法

        #region 串口数据处理

        /// <summary>
        /// 队列
        /// </summary>
        private List<byte> lstData = new List<byte>();

        /// <summary>
        /// 队列锁
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// 收到数据的时间
        /// </summary>
        private DateTime lastTime = DateTime.MinValue;
        /// <summary>
        /// 获取队列是否存汉字处理后的数据
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private byte[] GetQueue(byte[] bytes)
        {
            // Builds up fragments in lstData until they form a frame that passes IsLRC. It returns
            // the whole frame and empties the buffer, or returns null and keeps the buffer for the
            // next fragment. The lock guards lstData and lastTime.
            List<byte> lst = new List<byte>();
            lock (_lock)
            {
                if (lstData.IsNotNullAndEmpty())
                {
                    // A gap of more than 800 ms since the last fragment marks the buffered bytes
                    // as stale, and they are dropped before the new chunk is added.
                    if ((DateTime.Now - lastTime).TotalMilliseconds > receiveTimeOut)
                    {
                        lstData.Clear();
                    }
                }
                lastTime = DateTime.Now;
                lstData.AddRange(bytes);
                // IsLRC needs at least 8 bytes and a matching last byte, so a partial frame stays
                // buffered here.
                if (IsLRC(lstData) == false)
                {
                    return null;
                }
                else
                {
                    // The buffered bytes are taken into lst and the buffer is cleared, so the next
                    // frame starts fresh.
                    lst = lstData.AdaptClone();
                    lstData.Clear();
                }
            }

            _logger.Info("Lrc校验成功(hex)：" + lst.ToArray().ToHexString(true));
            return lst.ToArray();
        }

        /// <summary>
        /// 数据处理
        /// </summary>
        private void Transport_OnDataReceived(object sender, PortDataReceivedEventArgs eventArgs)
        {
            _logger.Info("HaimaPay收到(hex)：" + eventArgs.Data.ToHexString(true));
            var bytes = eventArgs.Data;
            if (bytes.IsNullOrEmpty())
            {
                return;
            }
            var curByteLen = bytes.Length;
            // Chunks shorter than a minimal frame (8 bytes) are buffered; parsing goes on only
            // when the buffer now holds a full frame.
            if (curByteLen < minMessageLen)
            {
                bytes = GetQueue(bytes);
                if (bytes.IsNullOrEmpty())
                {
                    return;
                }
                curByteLen = bytes.Length;
                if (curByteLen < minMessageLen)
                {
                    return;
                }
            }
            // A chunk that does not start with the head byte is treated as a continuation and
            // added to the buffer.
            if (bytes[0] != HeadCmd)
            {
                bytes = GetQueue(bytes);
                if (bytes.IsNullOrEmpty())
                {
                    return;
                }
                curByteLen = bytes.Length;
            }
            var lst = bytes.ToList();
            lst.RemoveAt(lst.Count - 1);
            // The last byte must equal the LRC of all bytes before it; on a mismatch the chunk is
            // buffered in case it is only part of a longer frame.
            if (LrcBitCalc(lst) != bytes.LastOrDefault())
            {
                _logger.Info("Lrc校验失败(hex)：" + eventArgs.Data.ToHexString(true));
                bytes = GetQueue(bytes);
                if (bytes.IsNullOrEmpty())
                {
                    return;
                }
                curByteLen = bytes.Length;
            }
            var payResult = new HaimaPayResult();
            var indexByte = new byte[2];
            Array.Copy(bytes, 1, indexByte, 0, 2);
            // The sequence number is read high byte first, matching GetIndexCmd. For example,
            // bytes 01 02 are read as 0x0102.
            payResult.Index = (ushort)(indexByte[0] * 256 + indexByte[1]);
            // Byte 4 holds the response command. Unknown commands leave the result at its
            // defaults, but it is still passed to the callback.
            switch (bytes[4])
            {
                case PayReturnCmd:
                    payResult.BusinessType = EnumHmBusinessType.Pay;
                    // Byte 7 is the first payload byte after the two-byte length: 0 means paid,
                    // 0x07 means the terminal timed out, and any other value leaves Success false.
                    if (bytes[7] == 0)
                    {
                        payResult.Success = true;
                    }
                    else if (bytes[7] == 0x07)
                    {
                        payResult.PayTimeOut = true;
                    }
                    break;

                case CancelPayReturnCmd:
                    // A cancel response counts as success whatever its payload holds.
                    payResult.Success = true;
                    payResult.BusinessType = EnumHmBusinessType.CancelPay;
                    break;

                case TerminalParaReturnCmd:
                    //非海马规范 自定义 成功
                    payResult.BusinessType = EnumHmBusinessType.TerminalPara;
                    payResult.TerminalInfo = new HaimaTerminalParaResult();
                    // In this response bytes 5, 6 and 7 give the lengths of the merchant, terminal
                    // and school code fields, which follow one after another from index 9.
                    var merchatLen = bytes[5];
                    var terminalLen = bytes[6];
                    var schoolCodeLen = bytes[7];
                    var totalLen = merchatLen + terminalLen + schoolCodeLen;
                    // The frame must be exactly 8 + the three lengths + 2 bytes long: head,
                    // sequence, version, command and the three length bytes make 8, then index 8,
                    // the fields, and the LRC. For example, lengths 4, 4 and 2 need 20 bytes. If
                    // the size differs, Success stays false and TerminalInfo stays empty.
                    if (curByteLen == minMessageLen + totalLen + 2)
                    {
                        payResult.Success = true;
                        payResult.TerminalInfo = new HaimaTerminalParaResult();
                        var merchatArray = new byte[merchatLen];
                        Array.Copy(bytes, 9, merchatArray, 0, merchatLen);
                        // Each field is turned into its hex text with leading '0' characters
                        // removed.
                        payResult.TerminalInfo.MerchantNo = merchatArray.ToHexString(true).TrimStart('0');
                        var terminalArray = new byte[terminalLen];
                        Array.Copy(bytes, 9 + merchatLen, terminalArray, 0, terminalLen);
                        payResult.TerminalInfo.TerminalNo = terminalArray.ToHexString(true).TrimStart('0');
                        var schoolCodeArray = new byte[schoolCodeLen];
                        Array.Copy(bytes, 9 + merchatLen + terminalLen, schoolCodeArray, 0, schoolCodeLen);
                        payResult.TerminalInfo.SchoolCode = schoolCodeArray.ToHexString(true).TrimStart('0');
                    }
                    break;

                default:
                    break;
            }

            // Called for every frame that reaches this point, including failed payments and
            // unknown commands, so callers must check BusinessType and Success.
            DataCallBack?.Invoke(payResult);
        }

        #endregion 串口数据处理

        #region PC发送海马

        /// <summary>
        /// 发卡消费
        /// </summary>
        /// <param name="money">金额（分）</param>
        /// <param name="traceNo">商户流水号</param>
        /// <param name="traceTime">交易日期时间YYYYMMDDHHMMSS</param>
        public (bool, ushort) Pay(int money, string traceNo, string traceTime)
        {
            // Invalid input returns (false, 0) without sending, and the counter is not advanced.
            if (money <= 0)
            {
                return (false, 0);
            }
            if (traceNo.Length > 32)
            {
                return (false, 0);
            }
            // Padding to 32 hex digits makes the order number exactly 16 bytes after conversion.
            traceNo = traceNo.PadLeft(32, '0');
            //海马>>头+交易流水+协议版本号+支付命令+报文长度（0x00  0x1B）+交易金额+商户订单编号+交易日期和时间+LRC校验
            var cmdCollection = new List<byte>() { HeadCmd };
            var (indexCmd, curIndex) = GetIndexCmd();
            cmdCollection.AddRange(indexCmd);
            cmdCollection.Add(VerCmd);
            cmdCollection.Add(PayCmd);
            cmdCollection.Add(0x00);
            // 0x1B (27) is the payload size: 4 bytes of amount, 16 bytes of order number and 7
            // bytes for the 14-digit date and time.
            cmdCollection.Add(0x1B);
            var moneyCmd = BitConverter.GetBytes(money);
            // The amount is sent high byte first on a little-endian machine; for example 100 fen
            // becomes 00 00 00 64.
            Array.Reverse(moneyCmd);
            cmdCollection.AddRange(moneyCmd);
            var traceNoByte = traceNo.HexStringToBytes();
            // If the order number converts to nothing, that section is left out of the frame
            // entirely.
            if (traceNoByte.IsNotNullAndEmpty())
            {
                cmdCollection.AddRange(traceNoByte);
            }
            var traceTimeByte = traceTime.HexStringToBytes();
            if (traceTimeByte.IsNotNullAndEmpty())
            {
                cmdCollection.AddRange(traceTimeByte);
            }
            // The LRC covers everything added so far and is appended last.
            cmdCollection.Add(LrcBitCalc(cmdCollection));
            _logger.Info("海马支付报文(hex)：" + cmdCollection.ToArray().ToHexString(true));
            // The sequence number is returned so that CancelPay can refer to this payment and
            // responses can be matched to it.
            return (this.Transport.SendData(cmdCollection.ToArray()), curIndex);
        }

        /// <summary>
        /// 发卡消费（包含商品信息)
        /// </summary>
        /// <param name="money">金额（分）</param>
        /// <param name="traceNo">商户流水号</param>
        /// <param name="traceTime">交易日期时间YYYYMMDDHHMMSS</param>
        /// <param name="goodsInfo">商品信息</param>
        public (bool, ushort) PayHasGoods(int money, string traceNo, string traceTime, string goodsInfo)
        {
            if (money <= 0)
            {
                return (false, 0);
            }
            if (traceNo.Length > 32)
            {
                return (false, 0);
            }
            traceNo = traceNo.PadLeft(32, '0');
            // 27 is the fixed payload of amount, order number and time, as in Pay; the goods text
            // in UTF-8 is added to it.
            var len = 27;
            var goodsInfoBytes = CurEncoding.GetBytes(goodsInfo);
            len += goodsInfoBytes.Length;
            // The length field has only two bytes, so a payload over 0xFFFF is rejected before the
            // counter is advanced.
            if (len > 0xFFFF)
            {
                return (false, 0);
            }
            //海马>>头+交易流水+协议版本号+支付命令+报文长度+交易金额+商户订单编号+交易日期和时间+商品信息+LRC校验
            var cmdCollection = new List<byte>() { HeadCmd };
            var (indexCmd, curIndex) = GetIndexCmd();
            cmdCollection.AddRange(indexCmd);
            cmdCollection.Add(VerCmd);
            cmdCollection.Add(PayHasGoodsCmd);
            // Written high byte first; for example a 2-byte goods text gives 29, sent as 00 1D.
            var lenCmd = BitConverter.GetBytes((ushort)len);
            Array.Reverse(lenCmd);
            cmdCollection.AddRange(lenCmd);
            var moneyCmd = BitConverter.GetBytes(money);
            Array.Reverse(moneyCmd);
            cmdCollection.AddRange(moneyCmd);
            var traceNoByte = traceNo.HexStringToBytes();
            if (traceNoByte.IsNotNullAndEmpty())
            {
                cmdCollection.AddRange(traceNoByte);
            }
            var traceTimeByte = traceTime.HexStringToBytes();
            if (traceTimeByte.IsNotNullAndEmpty())
            {
                cmdCollection.AddRange(traceTimeByte);
            }
            // The goods bytes go after the time and before the LRC.
            cmdCollection.AddRange(goodsInfoBytes);
            cmdCollection.Add(LrcBitCalc(cmdCollection));
            _logger.Info("海马支付报文(hex)：" + cmdCollection.ToArray().ToHexString(true));
            return (this.Transport.SendData(cmdCollection.ToArray()), curIndex);
        }

        /// <summary>
        /// 取消支付
        /// </summary>
        public bool CancelPay(ushort index)
        {
            //海马>>头+ 交易流水+协议版本号+ 取消支付+ 报文长度(00 00) +LRC校验
            var cmdCollection = new List<byte>();
            cmdCollection.Add(HeadCmd);
            // The cancel frame reuses the caller's sequence number, normally the one returned by
            // Pay, instead of taking a new one, so the counter is not advanced.
            cmdCollection.AddRange(BitConverter.GetBytes(index).Reverse());
            cmdCollection.Add(VerCmd);
            cmdCollection.Add(CancelPayCmd);
            // Two zero bytes make the length 0: a cancel frame carries no payload.
            cmdCollection.AddRange(new byte[2]);
            cmdCollection.Add(LrcBitCalc(cmdCollection));
            _logger.Info("海马取消支付报文(hex)：" + cmdCollection.ToArray().ToHexString(true));
            return this.Transport.SendData(cmdCollection.ToArray());
        }

        /// <summary>
        /// 获取终端参数
        /// </summary>
        /// <returns></returns>
        public bool GetTerminalPara()
        {
            var cmdCollection = new List<byte>();
            cmdCollection.Add(HeadCmd);
            // Only the bytes are used; the request takes a new sequence number, which is not
            // returned to the caller.
            cmdCollection.AddRange(GetIndexCmd().indexCmd);
            cmdCollection.Add(VerCmd);
            cmdCollection.Add(TerminalParaCmd);
            //长度 4位
            cmdCollection.AddRange(new byte[] { 0x00, 0x04 });
            //POS代码 硬件编码 8位 转16进制1位 4个字节
            if (!string.IsNullOrEmpty(ShareData.posNo) && ShareData.posNo.Length <= 8 && MacAddressHelper.IsPureNumber(ShareData.posNo))
            {
                // posNo is read as hex digits into a four-byte number, sent high byte first; for
                // example "12345678" becomes 12 34 56 78.
                var posCmd = BitConverter.GetBytes(Convert.ToInt32(ShareData.posNo, 16)).Reverse();
                cmdCollection.AddRange(posCmd);
            }
            else
            {
                // In this case the frame is sent without the 4 POS bytes, although the length
                // field still says 4.
                _logger.Info("海马获取终端参数PosNo错误,posNo:" + ShareData.posNo);
            }
            cmdCollection.Add(LrcBitCalc(cmdCollection));
            return this.Transport.SendData(cmdCollection.ToArray());
        }

        #endregion PC发送海马

        #region LRC校验

        /// <summary>
        /// LRC校验
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        private bool IsLRC(List<byte> lst)
        {
            if (lst.IsNullOrEmpty())
            {
                return false;
            }
            // Fewer than 8 bytes cannot be a complete frame, so the check fails without computing
            // an LRC.
            if (lst.Count() < minMessageLen)//起码应答海马是8位 小于8位的情况下
            {
                return false;
            }
            // Every byte except the last is copied, so the checksum is computed over the frame
            // without its own LRC byte.
            var newLst = new byte[lst.Count - 1];
            lst.CopyTo(0, newLst, 0, lst.Count - 1);
            //检查校验码是否和计算的一致
            if (LrcBitCalc(newLst.ToList()) != lst.LastOrDefault())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 计算LRC校验
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private byte LrcBitCalc(List<byte> bytes)
        {
            if (bytes.IsNullOrEmpty())
            {
                return 0;
            }
            var sun = 0;
            // The loop starts at index 1, so the head byte 0x5A is left out of the sum.
            for (var i = 1; i < bytes.Count; i++)
            {
                sun += bytes[i];
            }
            // The result makes the summed bytes plus the checksum a multiple of 256. For example,
            // bytes 5A 00 01 01 A4 00 00 sum to 166 after the head, giving 90 (0x5A). A sum that
            // is already a multiple of 256 gives 256, which the cast turns into 0.
            return (byte)(256 - (sun % 256));
        }
        #endregion LRC校验

        /// <summary>
        /// Identifies this peripheral as the third-party pay type; Open uses the same value when it
        /// opens the transport.
        /// </summary>
        public override PeripheralType PeripheralType => PeripheralType.ThridPay;
    }
}
