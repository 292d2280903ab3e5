/*
 * Drives a scale over a serial port with a poll-and-reply protocol. StartEngine opens the port
 * through OpenPort, sends an initial command and starts a timer. Each tick sends the single byte
 * 0x11, and replies arrive asynchronously in PBXReceiveDataEvent, which assembles 15-byte weight
 * frames in serialBytes and hands complete ones to ParsePbxData. The tick counts polls in
 * ps1xQueryTimes and every received chunk resets it, so only a run of unanswered polls reaches the
 * 称重异常 report. ClearZero and PeelSkin send their command up to three times, and replies containing
 * '<' set _clearZeroResult or _peelSkinResult and a matching Status.
 */
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using WeightStatus = MiveDor.Cashier.Common.Global.WeightStatus;

namespace MiveDor.Cashier.Device.Weight
{
    public class OS2X : BalanceBase
    {
        /// <summary>
        /// Bytes received so far for the current weight frame; it is emptied once it reaches 15
        /// bytes or after a command reply is handled.
        /// </summary>
        private byte[] serialBytes = new byte[] { };



        public override Tuple<bool, string> CloseEngine()
        {
            // Without a configured scale nothing is stopped and false is returned.
            if (CurWeightBalance == null)
            {
                return Tuple.Create(false, "未配置秤，不需关闭");
            }
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
            if (SerialPort != null)
            {
                // The handler is detached before closing so no further chunks reach
                // PBXReceiveDataEvent.
                SerialPort.ReceiveDataAction -= PBXReceiveDataEvent;
                SerialPort.Close();
                SerialPort = null;
            }

            return Tuple.Create(true, "成功关闭一体秤");
        }


        public override Tuple<bool, string> StartEngine()
        {
            string resultMsg = "";

            SerialPort = new SerialPortExtension();
            SerialPort.ReceiveDataAction -= PBXReceiveDataEvent;
            SerialPort.ReceiveDataAction += PBXReceiveDataEvent;

            // If the port cannot be opened no timer is started, so the 称重异常 status stays until a
            // later start succeeds.
            bool isSuccess = OpenPort();
            if (isSuccess)
            {
                SerialPort.Send(new byte[] { 0x3C, 0x41, 0x4C, 0x3E, 0x09 });

                timer = new System.Timers.Timer();
                timer.Interval = CurWeightBalance.WeightFrequency;
                timer.Elapsed += TimerQueryWeight;
                timer.Start();

                resultMsg = "打开顶尖PBX端口";

                return Tuple.Create(true, resultMsg);
            }
            else
            {
                Status = WeightStatus.称重异常;
                resultMsg = ($"打开顶尖PBX端口失败");
                return Tuple.Create(false, resultMsg);
            }
        }

        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on the thread pool and can raise it again before
            // a slow tick returns; this flag skips such overlapping ticks.
            if (_isQuerying)
            {
                LogManager.WriteLog($"称重正在查询中，忽略本次查询");
                return;
            }
            _isQuerying = true;
            var sw = Stopwatch.StartNew();
            try
            {
                if (SerialPort != null)
                {
                    // Only the request is sent here; the reply is handled in PBXReceiveDataEvent.
                    // The counter counts polls since the last received data. When it has already
                    // reached ps1xMaxErrorTimes, 称重异常 with weight 0 is set and the count restarts
                    // at 1 after the increment. This path does not call ReceiveDataAction, so the
                    // error shows only through Status and Weight until the next received chunk is
                    // forwarded.
                    SerialPort.Send(new byte[] { 0x11 });
                    if (ps1xQueryTimes >= ps1xMaxErrorTimes)  //超过 次未取到重量，上报称重异常
                    {
                        Status = WeightStatus.称重异常;
                        Weight = 0.000m;
                        LogManager.WriteLog($"顶尖PBX超过5次未获取到重量，上报异常");
                        ps1xQueryTimes = 0;
                    }
                    ps1xQueryTimes++;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, "轮询获取allvalue异常");
            }
            finally
            {
                sw.Stop();
                if (sw.ElapsedMilliseconds > 300)
                {
                    LogManager.WriteLog($"称重获取重量执行耗时<{sw.ElapsedMilliseconds}>");
                }
                _isQuerying = false;
            }

        }


        private void PBXReceiveDataEvent(object arg1, object arg2)
        {
            // Any received chunk, even one that forms no valid frame, counts as an answer and
            // clears the poll counter.
            ps1xQueryTimes = 0;
            var data = (byte[])arg2;
            string msg = BitConverter.ToString(data, 0);
            if (data.Length != 0)
            {
                // A chunk containing '<' is handled as a command reply, and its bytes from the
                // first '<' onward are inspected. With 8 or more of them, the second byte picks
                // the parser; it is the same byte PeelSkin and ClearZero put second in their
                // commands.
                if (data.Contains((byte)'<')) //清零或去皮指令
                {
                    var index = Array.FindIndex(data, ch => ch == (byte)'<');
                    var bytes = data.Skip(index).ToArray();
                    if (bytes.Length >= 8)
                    {
                        switch (bytes[1])
                        {
                            case 0x54:  //去皮
                                ParsePBXReceivePeelSkinData(bytes);
                                break;
                            case 0x5A:  //清零
                                ParsePBXReceiveClearZeroData(bytes);
                                break;
                            default:
                                break;
                        }
                        serialBytes = null;
                        serialBytes = new byte[0];
                    }
                    else
                    {
                        // A shorter reply is appended whole, including any bytes before the '<'.
                        serialBytes = serialBytes.Concat(data).ToArray();
                    }

                }
                else  //称重读取数据
                {
                    // Weight chunks accumulate, and a frame is checked only at the start of the
                    // buffer. For example, chunks of 8 and 7 bytes make 15, and the frame is
                    // parsed if bytes 0, 1, 13 and 14 are 01, 02, 03 and 04. Chunks of 8 and 10
                    // make 18; only the first 15 are checked and the whole buffer is then dropped,
                    // so a frame must begin at index 0 to be read.
                    serialBytes = serialBytes.Concat(data).ToArray();
                    if (serialBytes.Length >= 15 && serialBytes[0] == 0x01 && serialBytes[1] == 0x02 && serialBytes[13] == 0x03 && serialBytes[14] == 0x04)
                    {
                        try
                        {
                            ParsePbxData(serialBytes);
                        }
                        catch (Exception ex)
                        {
                            LogManager.WriteError(ex, "顶尖PBX称重异常");
                        }
                    }
                    if (serialBytes.Length >= 15)
                    {
                        serialBytes = null;
                        serialBytes = new byte[0];
                    }
                }
            }
            // Status and Weight are forwarded for every chunk, including partial frames, so a
            // listener may receive the same values repeatedly.
            ReceiveDataAction?.Invoke(Status, Weight);

        }

        private void ParsePbxData(byte[] data)
        {
            // Byte 2 is a one-character status, bytes 3–9 are seven characters of weight text and
            // bytes 10–11 are the unit. Spaces are removed and a comma becomes a decimal point, so
            // "  0,500" reads as 0.500.
            if (data.Length >= 15 && data[0] == 0x01 && data[1] == 0x02 && data[13] == 0x03 && data[14] == 0x04)
            {
                var weightStatus = Encoding.Default.GetString(data.Skip(2).Take(1).ToArray());
                var unit = Encoding.Default.GetString(data.Skip(10).Take(2).ToArray()); //1,2位为单位
                var weight = StringUtils.GetDecimal(Encoding.Default.GetString(data.Skip(3).Take(7).ToArray()).Replace(" ", string.Empty).Replace(",", "."));
                var kgWeight = 0.000m;

                // Values are converted to kilograms. TJ: 2 × 0.6 = 1.2. TL: 10 × 37.5 / 1000 =
                // 0.375. SJ: 3 / 2 = 1.5. LB: 1 × 0.454. An unknown unit leaves 0, which is then
                // reported as 空秤.
                switch (unit.ToUpper())
                {
                    case "KG":  //KG
                        kgWeight = weight;
                        break;
                    case "TJ":  //斤
                        kgWeight = (weight * 0.6m); //台斤
                        break;
                    case "TL":  //两
                        kgWeight = (weight * 37.5m) / 1000m;
                        break;
                    case "SJ":  //市斤
                        kgWeight = weight / 2;
                        break;
                    case "LB":  //LB 
                        kgWeight = weight * 0.454m;
                        break;
                    default:
                        break;
                }
                // The zero and negative checks come before the status character, so a zero reading
                // reports 空秤 even when marked stable. Any character other than S, U or F gives
                // 称重异常.
                if (kgWeight == Decimal.Zero)
                {
                    Status = WeightStatus.空秤;
                }
                else if (kgWeight < Decimal.Zero)
                {
                    Status = WeightStatus.欠载;
                }
                else
                {
                    switch (weightStatus)
                    {
                        case "S":
                            Status = WeightStatus.发烧稳定;
                            break;
                        case "U":
                            Status = WeightStatus.连续不稳定;
                            break;
                        case "F":
                            Status = WeightStatus.过载;
                            break;
                        default:
                            Status = WeightStatus.称重异常;
                            break;
                    }
                }
                // Example: status "S", weight text "  1.250" and unit "kg" (upper-cased before the
                // switch) give kgWeight 1.250, Status 发烧稳定 and Weight 1.250.
                Weight = decimal.Round(kgWeight, 3);
            }
        }

        /// <summary>
        /// 清零后，对应置零按键
        /// </summary>
        /// <param name="data"></param>
        private void ParsePBXReceiveClearZeroData(byte[] data)
        {
            if (data.Length >= 8 && data[0] == 0x3c && data[1] == 0x5A)
            {
                if (data[6] == 0x0e || data[6] == 0x0d)  //0E表示成功，0D表示失败
                {
                    _clearZeroResult = true;
                }
                else
                {
                    _clearZeroResult = false;
                }
            }
            else
            {
                _clearZeroResult = false;
            }
            // The status becomes 清零 whatever the outcome, and PBXReceiveDataEvent then forwards
            // it.
            Status = WeightStatus.清零;
        }

        public override bool ClearZero()
        {
            // The result field is shared with ParsePBXReceiveClearZeroData, which runs on the
            // receive thread and can overwrite it while this method is sending.
            _clearZeroResult = false;
            try
            {
                if (SerialPort != null)
                {
                    // A closed port is reopened from the configured COM settings before sending.
                    if (!SerialPort.IsOpen)
                    {
                        SerialPort.Open(CurWeightBalance.WeightComInfo.PortName,
                            CurWeightBalance.WeightComInfo.baundRate,
                            CurWeightBalance.WeightComInfo.dataBits,
                            CurWeightBalance.WeightComInfo.stopBits,
                            CurWeightBalance.WeightComInfo.parity,
                            CurWeightBalance.Handshake);
                    }
                    if (SerialPort.IsOpen)
                    {
                        // Output still queued is discarded so the zero command goes out next.
                        SerialPort.DiscardOutBuffer();
                        // The command is sent up to three times, 100 ms apart. Each resend happens
                        // only if the previous Send returned true, and the result is that of the
                        // last send made. The caller blocks for about 200 ms when all sends
                        // succeed.
                        _clearZeroResult = SerialPort.Send(new byte[] { 0x3C, 0x5A, 0x4B, 0x3E, 0x09 });
                        if (_clearZeroResult)
                        {
                            Thread.Sleep(100);
                            _clearZeroResult = SerialPort.Send(new byte[] { 0x3C, 0x5A, 0x4B, 0x3E, 0x09 });
                            if (_clearZeroResult)
                            {
                                Thread.Sleep(100);
                                _clearZeroResult = SerialPort.Send(new byte[] { 0x3C, 0x5A, 0x4B, 0x3E, 0x09 });
                            }
                        }
                    }
                    else
                    {
                        LogManager.WriteLog($"清零失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, "清零异常");
            }
            finally
            {
                // If the port is still closed after the attempt, one more open is tried; an
                // exception from this open is not caught here.
                if (SerialPort != null && !SerialPort.IsOpen)
                {
                    SerialPort.Open(CurWeightBalance.WeightComInfo.PortName,
                            CurWeightBalance.WeightComInfo.baundRate,
                            CurWeightBalance.WeightComInfo.dataBits,
                            CurWeightBalance.WeightComInfo.stopBits,
                            CurWeightBalance.WeightComInfo.parity,
                            CurWeightBalance.Handshake);
                }
            }

            return _clearZeroResult;
        }

        private void ParsePBXReceivePeelSkinData(byte[] data)
        {
            if (data.Length >= 8 && data[0] == 0x3c && data[1] == 0x54)
            {
                if (data[6] == 0x0e || data[6] == 0x0d)  //0E表示成功，0D表示失败
                {
                    _peelSkinResult = true;
                }
                else
                {
                    _peelSkinResult = false;
                }
            }
            else
            {
                _peelSkinResult = false;
            }
            // As with zeroing, the status becomes 去皮 whatever the outcome.
            Status = WeightStatus.去皮;
        }

        public override bool PeelSkin()
        {
            _peelSkinResult = false;
            try
            {
                if (SerialPort != null)
                {
                    if (!SerialPort.IsOpen)
                    {
                        SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, CurWeightBalance.WeightComInfo.dataBits, CurWeightBalance.WeightComInfo.stopBits, CurWeightBalance.WeightComInfo.parity, CurWeightBalance.Handshake);
                    }
                    if (SerialPort.IsOpen)
                    {
                        // Same three-send sequence as ClearZero, but without discarding pending
                        // output.
                        _peelSkinResult = SerialPort.Send(new byte[] { 0x3C, 0x54, 0x4B, 0x3E, 0x09 });
                        if (_peelSkinResult)
                        {
                            Thread.Sleep(100);
                            _peelSkinResult = SerialPort.Send(new byte[] { 0x3C, 0x54, 0x4B, 0x3E, 0x09 });
                            if (_peelSkinResult)
                            {
                                Thread.Sleep(100);
                                _peelSkinResult = SerialPort.Send(new byte[] { 0x3C, 0x54, 0x4B, 0x3E, 0x09 });
                            }
                        }
                    }
                    else
                    {
                        LogManager.WriteLog($"去皮失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, "去皮异常");
            }
            finally
            {
                if (SerialPort != null && !SerialPort.IsOpen)
                {
                    SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, CurWeightBalance.WeightComInfo.dataBits, CurWeightBalance.WeightComInfo.stopBits, CurWeightBalance.WeightComInfo.parity, CurWeightBalance.Handshake);
                }
            }

            return _peelSkinResult;
        }

        /// <summary>
        /// A separate port object is used so the test leaves SerialPort alone. After a one-second
        /// pause the poll byte 0x11 is sent. A second later, the test passes only if some received
        /// chunk began with 0x01, the first byte of a weight frame. isSuccess is set from the
        /// receive callback, and the port is closed in finally on every path.
        /// </summary>
        public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {
            bool isSuccess = false;

            SerialPortExtension serialPortExtension = new SerialPortExtension();
            serialPortExtension.ClosePortAction = CloseTestCOM;
            try
            {
                Thread.Sleep(1000);

                serialPortExtension.ReceiveDataAction += (arg1, arg2) =>
                {
                    var data = (byte[])arg2;
                    if (data.Length != 0)
                    {
                        if (data[0] == 0x01)
                        {
                            isSuccess = true;
                        }
                    }
                };


                if (serialPortExtension.Open(portName, baundrate, dataBits, stopBits, parity, handshake))
                {
                    serialPortExtension.Send(new byte[] { 0x11 });
                    Thread.Sleep(1000);
                    if (isSuccess)
                    {
                        return Tuple.Create(true, "连接成功");
                    }
                    else
                    {
                        return Tuple.Create(false, "连接失败");
                    }
                }
                else
                {
                    return Tuple.Create(false, "端口打开失败");
                }
            }
            catch (Exception ex)
            {
                return Tuple.Create(false, ex.Message);
            }
            finally
            {
                serialPortExtension.Close();
            }
        }

        /// <summary>
        /// Waits a second, closes the given port if it is still open, then raises
        /// TestConnCloseSuccessAction; exceptions are only logged.
        /// </summary>
        private void CloseTestCOM(object arg1, object arg2)
        {
            try
            {
                Thread.Sleep(1000);
                var serialPort = arg1 as SerialPortExtension;
                if (serialPort.IsOpen)
                {
                    serialPort.Close();
                }
                else
                {
                    serialPort = null;
                }

                TestConnCloseSuccessAction?.Invoke();
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, "关闭测试COM口");
            }
        }

        /// <summary>
        /// No cash drawer command is sent; success is always reported.
        /// </summary>
        public override bool OpenCashBox()
        {
            return true;
        }
    }
}
