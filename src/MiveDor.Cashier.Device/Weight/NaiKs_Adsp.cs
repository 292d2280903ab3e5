/*
 * Drives a scale that sends PBX weight frames over a serial port, and sends clear-zero, tare and
 * cash-box commands on the same port. StartEngine opens the port through OpenPort, hooks
 * NaiKsReceiveDataEvent and starts a timer. Each tick sends a 0x13 byte and counts ticks without
 * data in ps1xQueryTimes. The receive handler passes chunks that hold 0x3C to the command-reply
 * parsers. Other chunks are collected in serialBytes into 15-byte PBX frames for ParsePbxData,
 * which sets Weight in kilograms and Status and raises ReceiveDataAction. Each command method
 * sends its 5-byte frame up to three times and reopens the port if it was left closed.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Timers;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 耐克斯,顶尖PBX型一秤,主动发送数据
    /// </summary>
    public class NaiKs_Adsp : BalanceBase
    {
        /// <summary>
        /// Holds partial PBX frame bytes between calls. It is cleared once it holds 15 bytes or
        /// more, and after any dispatched 0x3C reply.
        /// </summary>
        byte[] serialBytes = new byte[0];

        /// <summary>
        /// 清零 用于清除秤的皮重
        /// 1.清楚上次称重的皮重，使秤的显示为0。应在每次称重前，用该命令清零。
        /// 注意：当该命令使秤的显示为0时，秤自动清除上次称重的皮重。
        /// </summary>
        /// <returns></returns>
        public override bool ClearZero()
        {
            // The result flag is reset first. The 5-byte command is sent three times, 100 ms
            // apart, until one send fails, and the flag holds whether the last send went out.
            _clearZeroResult = false;
            try
            {
                // With no port object the method returns false and touches nothing, not even the
                // reopen in the finally.
                if (SerialPort != null)
                {
                    // A closed port is reopened with every setting from WeightComInfo plus the
                    // configured Handshake before sending.
                    if (!SerialPort.IsOpen)
                    {
                        SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, CurWeightBalance.WeightComInfo.dataBits,
                            CurWeightBalance.WeightComInfo.stopBits, CurWeightBalance.WeightComInfo.parity, CurWeightBalance.Handshake);
                    }

                    if (SerialPort.IsOpen)
                    {

                        // Pending output is discarded so the command does not queue behind earlier
                        // bytes.
                        SerialPort.DiscardOutBuffer();
                        //自然零
                        if (SerialPort.Send(new byte[] { 0x7E, 0x00, 0xE4, 0x9A, 0x7F }))
                        {
                            Thread.Sleep(100);

                            //零点清零
                            if (SerialPort.Send(new byte[] { 0x7E, 0x00, 0xE4, 0x9A, 0x7F }))
                            {
                                Thread.Sleep(100);
                                //去皮
                                _clearZeroResult = SerialPort.Send(new byte[] { 0x7E, 0x00, 0xE4, 0x9A, 0x7F });
                            }
                        }
                    }
                    else
                    {
                        // Reached when the reopen attempt still leaves the port closed; the result
                        // stays false.
                        LogManager.WriteLog($"清零失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, and the method returns whatever the flag holds at that
                // point.
                LogManager.WriteError(ex, $"清零异常");
            }
            finally
            {
                // The finally reopens a closed port once more so the engine keeps receiving after
                // a failed command; an exception thrown by this Open leaves the method.
                if (SerialPort != null && !SerialPort.IsOpen)
                {
                    SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, CurWeightBalance.WeightComInfo.dataBits,
    CurWeightBalance.WeightComInfo.stopBits, CurWeightBalance.WeightComInfo.parity, CurWeightBalance.Handshake);
                }
            }
            // The value is read straight after the last send with no wait, so it reports the
            // sends; a reply that comes later is not reflected in this return.
            return _clearZeroResult;
        }

        /// <summary>
        /// Clear-zero reply rule: a 6-byte frame starting with 0x7E and with byte 3 equal to 0x00
        /// sets the flag true; any other frame sets it false.
        /// </summary>
        private void ParseADSPReceiveClearZeroData(byte[] data)
        {
            if (data.Length == 6 && data[0] == 0x7E)
            {
                if (data[3] == 0x00)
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
        }

        /// <summary>
        /// 关闭秤
        /// </summary>
        /// <returns></returns>
        public override Tuple<bool, string> CloseEngine()
        {
            // Without a configured scale, the call reports false and leaves the timer and port as
            // they are.
            if (CurWeightBalance == null)
            { return Tuple.Create(false, "未配置秤，不需关闭"); }
            if (timer != null)
            {
                // The poll timer is stopped before the port is closed, so no tick sends on a
                // released port.
                timer.Stop();
                timer = null;
            }
            if (SerialPort != null)
            {
                // The handler is unhooked before Close, and the reference is then cleared so a
                // second call skips this block.
                SerialPort.ReceiveDataAction -= NaiKsReceiveDataEvent;
                SerialPort.Close();
                SerialPort = null;
            }
            return Tuple.Create(true, "成功关闭一体秤");
        }


        /// <summary>
        /// 监听耐克斯ADSP串口数据事件
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        private void NaiKsReceiveDataEvent(object arg1, object arg2)
        {
            //收到数据，轮询次数清零
            ps1xQueryTimes = 0;
            //收到重量数据直接解析
            byte[] recBytes = (byte[])arg2;
            string serialData = BitConverter.ToString(recBytes, 0);
            if (recBytes.Length != 0)
            {
                // A chunk holding 0x3C is treated as a command reply; any other chunk is treated
                // as PBX weight data.
                if (recBytes.Contains<byte>(0x3C))
                {

                    //处理去掉开头非0x3C的多余字节
                    byte[] newBytes = recBytes.Skip(Array.FindIndex(recBytes, x => x == 0x3C)).ToArray();
                    // Only a trimmed reply of at least 8 bytes is dispatched; a shorter one is
                    // appended whole, without trimming, to serialBytes.
                    if (newBytes.Length >= 8)
                    {
                        // The second byte picks the reply type: 0x54 goes to the tare parser and
                        // 0x5A to the clear-zero parser; other values are dropped.
                        switch (newBytes[1])
                        {
                            case 0x54:
                                //去皮数据
                                ParseADSPReceivePeelSkinData(newBytes);
                                break;
                            case 0x5A:
                                //清零去皮数据
                                ParseADSPReceiveClearZeroData(newBytes);
                                break;
                            default:
                                break;
                        }
                        // The buffer is cleared after every dispatched reply, which also throws
                        // away any partial weight frame.
                        serialBytes = null;
                        serialBytes = new byte[] { };
                    }
                    else
                    {
                        serialBytes = serialBytes.Concat(recBytes).ToArray();
                    }
                }
                else
                {
                    serialBytes = serialBytes.Concat(recBytes).ToArray();
                    // A PBX frame must start at buffer index 0 with 0x01 0x02 and have 0x03 0x04
                    // at indexes 13 and 14. For example, chunks of 8 and 7 bytes join to 15 bytes
                    // and are parsed on the second call.
                    if (serialBytes.Length >= 15 && serialBytes[0] == 0x01 && serialBytes[1] == 0x02 && serialBytes[13] == 0x03 && serialBytes[14] == 0x04)
                    {
                        //顶尖PBX重量数据
                        try
                        {
                            // A parse failure is caught here so the buffer reset below still runs.
                            ParsePbxData(serialBytes);
                        }
                        catch (Exception ex)
                        {
                            LogManager.WriteError(ex, "顶尖PBX称重异常");
                        }
                    }
                    // Once 15 or more bytes are held, the buffer is cleared whether or not they
                    // formed a frame, so a frame that did not begin at index 0 is lost.
                    if (serialBytes.Length >= 15)
                    {
                        serialBytes = null;
                        serialBytes = new byte[] { };
                    }
                }
            }
        }

        /// <summary>
        /// 解析顶尖PBX型称重数据
        /// </summary>
        /// <param name="data"></param>
        private void ParsePbxData(byte[] data)
        {
            
            // Frame layout: byte 2 is the status flag, bytes 3 to 9 the weight text, bytes 10 and
            // 11 the unit, and 0x03 0x04 sit at indexes 13 and 14.
            if (data.Length >= 15 && data[0] == 0x01 && data[1] == 0x02 && data[13] == 0x03 && data[14] == 0x04)
            {
                //预留
                var payload = data.Skip(2).Take(1).ToArray();
                //单位
                var unit = data.Skip(10).Take(2).ToArray();
                //重量
                var weighing = data.Skip(3).Take(7).ToArray();

                //预留
                string payloadString = System.Text.Encoding.Default.GetString(payload);
                //单位
                string unitString = System.Text.Encoding.Default.GetString(unit);
                //重量
                decimal wv = StringUtils.GetDecimal(System.Text.Encoding.Default.GetString(weighing).Replace(" ", string.Empty).Replace(",", "."));

                //换算为公斤后的重量
                decimal conv = 0.000m;
                // Conversion to kg, for example 2 TJ is 1.2 kg and 10 TL is 10*37.5/1000 = 0.375 kg.
                // An unknown unit leaves conv at 0, which then reads as Standby.
                switch (unitString.ToUpper())
                {
                    // For example, weight text " 01,250" becomes "01.250"; if GetDecimal reads it
                    // as 1.250 and the unit is "kg", upper-cased to "KG", then conv is 1.250.
                    case "KG":
                        conv = wv; break;
                    case "TJ":
                        conv = wv * 0.6m; break;
                    case "TL":
                        conv = (wv * 37.5m) / 1000; break;
                    case "SJ":
                        conv = wv / 2; break;
                    case "LB":
                        conv = wv * 0.454m; break;
                    default:
                        break;
                }

                //重量为0 重量小于0 
                if (conv == 0)
                {
                    // Zero gives Standby; this includes any reading with an unknown unit.
                    Status = WeightStatus.Standby;
                }
                else if (conv < 0)
                {
                    // A negative value gives Negative without looking at the flag byte.
                    Status = WeightStatus.Negative;
                }
                else
                {
                    //解析状态
                    switch (payloadString)
                    {
                        // For a positive value the flag byte decides: "S" gives Stable, "U"
                        // Unstable and "F" FirstCalibration; any other flag is reported as
                        // PortDisConnect even though a weight was read.
                        case "S":
                            Status = WeightStatus.Stable;
                            break;
                        case "U":
                            Status = WeightStatus.Unstable;
                            break;
                        case "F":
                            Status = WeightStatus.FirstCalibration;
                            break;
                        default:
                            Status = WeightStatus.PortDisConnect;
                            break;
                    }
                }
                // Rounded to 3 decimal places; for example, 1.3 LB gives 1.3 * 0.454 = 0.5902,
                // which is stored as 0.590.
                Weight = Decimal.Round(conv, 3);
            }
            // This is the only place in this driver that raises ReceiveDataAction, so command
            // replies and timeout reports do not notify listeners.
            ReceiveDataAction?.Invoke(Status, Weight);
        }

        /// <summary>
        /// 开钱箱
        /// </summary>
        /// <returns></returns>
        public override bool OpenCashBox()
        {
            // Same pattern as ClearZero: a triple send, and a result that reports the sends.
            _openCashBoxResult = false;
            try
            {
                if (SerialPort != null)
                {
                    if (!SerialPort.IsOpen)
                    {
                        SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, CurWeightBalance.WeightComInfo.dataBits,
                            CurWeightBalance.WeightComInfo.stopBits, CurWeightBalance.WeightComInfo.parity, CurWeightBalance.Handshake);
                    }

                    if (SerialPort.IsOpen)
                    {
                        if (SerialPort.Send(new byte[] { 0x7E, 0x00, 0xE8, 0x96, 0x7F }))
                        {
                            Thread.Sleep(100);
                            if (SerialPort.Send(new byte[] { 0x7E, 0x00, 0xE8, 0x96, 0x7F }))
                            {
                                Thread.Sleep(100);
                                _openCashBoxResult = SerialPort.Send(new byte[] { 0x7E, 0x00, 0xE8, 0x96, 0x7F });
                            }
                        }
                    }
                    else
                    {
                        LogManager.WriteLog($"开钱箱失败：未打开端口");
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, $"打开钱箱异常");
            }
            finally
            {
                if (SerialPort != null && !SerialPort.IsOpen)
                {
                    SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, CurWeightBalance.WeightComInfo.dataBits,
    CurWeightBalance.WeightComInfo.stopBits, CurWeightBalance.WeightComInfo.parity, CurWeightBalance.Handshake);
                }
            }
            // True only if all three sends went out; false if the port is null or still closed, if
            // an earlier send failed, or if an exception was thrown.
            return _openCashBoxResult;
        }

        /// <summary>
        /// 解析ADSP开钱箱返回数据
        /// </summary>
        /// <param name="data"></param>
        private void ParseADSPReceiveOpenCashBoxData(byte[] data)
        {
            if (data.Length == 6 && data[0] == 0x7E)
            {
                if (data[3] == 0x00)
                {
                    _openCashBoxResult = true;
                }
                else
                {
                    _openCashBoxResult = false;
                }
            }
            else
            {
                _openCashBoxResult = false;
            }
        }

        /// <summary>
        /// 去皮
        /// </summary>
        /// <returns></returns>
        public override bool PeelSkin()
        {
            // Same three-send pattern with the tare command. A tare reply handled by
            // ParseADSPReceivePeelSkinData can set the flag during the 100 ms waits, but the third
            // send's result then overwrites it.
            _peelSkinResult = false;
            try
            {
                if (SerialPort != null)
                {
                    if (!SerialPort.IsOpen)
                    {
                        SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, CurWeightBalance.WeightComInfo.dataBits,
                            CurWeightBalance.WeightComInfo.stopBits, CurWeightBalance.WeightComInfo.parity, CurWeightBalance.Handshake);
                    }

                    if (SerialPort.IsOpen)
                    {
                        if (SerialPort.Send(new byte[] { 0x7E, 0x00, 0xE5, 0x9B, 0x7F }))
                        {
                            Thread.Sleep(100);
                            if (SerialPort.Send(new byte[] { 0x7E, 0x00, 0xE5, 0x9B, 0x7F }))
                            {
                                Thread.Sleep(100);
                                _peelSkinResult = SerialPort.Send(new byte[] { 0x7E, 0x00, 0xE5, 0x9B, 0x7F });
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
                LogManager.WriteError(ex, $"去皮异常");
            }
            finally
            {
                if (SerialPort != null && !SerialPort.IsOpen)
                {
                    SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, CurWeightBalance.WeightComInfo.dataBits,
    CurWeightBalance.WeightComInfo.stopBits, CurWeightBalance.WeightComInfo.parity, CurWeightBalance.Handshake);
                }
            }
            // Reports whether the last of the three tare sends went out, or false if an earlier
            // step failed.
            return _peelSkinResult;
        }

        /// <summary>
        /// 解析ADSP去皮数据
        /// </summary>
        /// <param name="data"></param>
        private void ParseADSPReceivePeelSkinData(byte[] data)
        {
            // The tare reply check is looser than the clear-zero one: any frame longer than 4
            // bytes that starts with 0x7E and has 0x00 at byte 3 counts as success.
            if (data.Length > 4 && data[0] == 0x7E)
            {
                if (data[3] == 0x00)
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
        }

        /// <summary>
        /// 开启引擎
        /// </summary>
        public override Tuple<bool, string> StartEngine()
        {
            var rlt = "";
            SerialPort = new SerialPortExtension();
            SerialPort.ReceiveDataAction -= NaiKsReceiveDataEvent;
            SerialPort.ReceiveDataAction += NaiKsReceiveDataEvent;
            // Only after OpenPort succeeds does the poll timer start; otherwise Status becomes
            // PortDisConnect and no timer runs.
            if (OpenPort())
            {
                timer = new System.Timers.Timer();
                // WeightFrequency sets the System.Timers.Timer interval in milliseconds, and the
                // ticks run on the timer's own thread.
                timer.Interval = CurWeightBalance.WeightFrequency;
                timer.Elapsed += TimerQueryWeight;
                timer.Start();
                rlt = "打开顶尖PBX一秤主动发端口";
                return Tuple.Create(true, rlt);
            }
            else
            {
                Status = WeightStatus.PortDisConnect;
                rlt = "打开顶尖PBX一秤主动发端口失败";
                return Tuple.Create(false, rlt);
            }
        }

        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {
            if (SerialPort != null)
            {
                // Each tick sends one 0x13 byte, whether or not the last one got an answer.
                SerialPort.Send(new byte[] { 0x13 });

                //轮询异常处理配置
                if (ps1xQueryTimes >=ps1xMaxErrorTimes)
                {
                    Status=WeightStatus.PortDisConnect;
                    Weight = 0.000m;
                    LogManager.WriteLog("耐克斯ADSP超过5次未获取到重量，上报异常");
                    ps1xQueryTimes = 0;
                }
                ps1xQueryTimes++;
            }
        }

        /// <summary>
        /// 测试串口连接状态
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="baundrate"></param>
        /// <param name="dataBits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        /// <param name="handshake"></param>
        /// <returns></returns>
        public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {
            // Set by the receive handler below, which runs while this method sleeps.
            bool connSucc = false;
            SerialPortExtension comInstance = new SerialPortExtension();
            comInstance.ClosePortAction = CloseTestCOM;
            try
            {
                // Waits 1 s before the test port is opened.
                System.Threading.Thread.Sleep(1000);

                //监听数据
                comInstance.ReceiveDataAction += (object arg1, object arg2) =>
                {
                    byte[] recBytes = (byte[])arg2;
                    if (recBytes.Length != 0)
                    {
                        //开头符，表示读入数值。
                        if (recBytes[0] == '\x01')
                        {
                            // Only the first byte of a chunk is checked, against 0x01, the same
                            // byte a PBX frame starts with.
                            connSucc = true;
                        }
                    }
                };

                // Unlike StartEngine, all of the caller's port settings are used here.
                if (comInstance.Open(portName, baundrate, dataBits, stopBits, parity, handshake))
                {
                    // After the 0x13 probe, the test waits 1 s for a chunk that starts with 0x01.
                    comInstance.Send(new byte[] { 0x13 });
                    System.Threading.Thread.Sleep(1000);
                    if (connSucc)
                    {
                        return Tuple.Create(true, "连接成功");
                    }
                    // Item1 is true only when a weight frame was received; the message carries the result.
                    return Tuple.Create(false, "连接失败");
                }
                else
                {
                    return Tuple.Create(false, "端口打开失败");
                }
            }
            catch (Exception ex)
            {
                // The exception's message is returned as the reply text.
                return Tuple.Create(false, ex.Message);
            }
            finally
            {
                // The finally closes the test port on every path, including success, a failed open
                // and an exception.
                comInstance.Close();
            }
        }

        private void CloseTestCOM(object arg1, object arg2)
        {
            try
            {
                // Waits 1 s, then closes the port in arg1 if it is still open.
                System.Threading.Thread.Sleep(1000);
                SerialPortExtension comInstance = (SerialPortExtension)arg1;
                if (!comInstance.IsOpen)
                {
                    comInstance = null;
                }
                else
                {
                    comInstance.Close();
                }
                // Raised whether the port was still open or already closed; failures, including a
                // wrong arg1 type, are logged.
                TestConnCloseSuccessAction?.Invoke();
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, "关闭测试COM口");
            }
        }
    }
}
