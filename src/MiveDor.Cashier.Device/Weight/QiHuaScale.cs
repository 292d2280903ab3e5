/*
 * Drives a scale that streams ASCII frames over a serial port; each frame starts with '=', ends
 * with CR LF, and carries tare, weight and status fields separated by commas. StartEngine creates
 * a new port wrapper, subscribes QiHuaReceiveDataEvent, makes up to three attempts to open the
 * port, and starts a timer whose handler only checks that the port is open and the handler is
 * still subscribed. Incoming bytes build up in serialBytes. When a CR LF arrives, the newest
 * complete frame is parsed into Weight, TWeight and Status, and ReceiveDataAction_Tare reports
 * those values after every received chunk. Zero, tare and preset tare are sent as short ASCII
 * commands.
 */
using System;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using NLog;
using System.Linq;
using System.Timers;
using System.IO;

namespace MiveDor.Cashier.Device.Weight
{
    public class QiHuaScale : BalanceBase
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        // 数据帧结构：=<P>,<N>,<T>,<Z>,<G>,<O>,<MM>,<CC><CR><LF>

        // 终止符（十六进制）
        private const byte CR = 0x0D;
        private const byte LF = 0x0A;

        public System.IO.Stream BaseStream { get; }
        /// <summary>
        /// With no configuration nothing is stopped and false is returned; otherwise the timer
        /// stops before the port closes, and the handler is unsubscribed so no further data reaches
        /// this instance.
        /// </summary>
        public override Tuple<bool, string> CloseEngine()
        {
            if (CurWeightBalance == null) return Tuple.Create(false, "未配置秤，不需关闭");

            // 停止定时器
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }

            // 关闭串口
            if (SerialPort != null)
            {
                SerialPort.ReceiveDataAction -= QiHuaReceiveDataEvent;
                SerialPort.Close();
                SerialPort = null;
            }

            return Tuple.Create(true, "成功关闭七华称重设备");
        }

        public override Tuple<bool, string> StartEngine()
        {
            string msg = "";
            bool result = false;
            int retry = 0;

            try
            {
                // 清理旧串口对象
                if (SerialPort != null)
                {
                    _logger.Info("清理旧串口对象");
                    if (SerialPort.IsOpen)
                    {
                        SerialPort.Close();
                    }
                    // Unsubscribing before the old wrapper is dropped keeps it from calling into
                    // this instance if it raises more data.
                    SerialPort.ReceiveDataAction -= QiHuaReceiveDataEvent;
                    SerialPort = null;
                }

                // 创建串口对象
                SerialPort = new SerialPortExtension();
                // Removing first means an earlier subscription on this wrapper is not doubled, so
                // each chunk is handled only once.
                SerialPort.ReceiveDataAction -= QiHuaReceiveDataEvent; // 防止重复订阅
                SerialPort.ReceiveDataAction += QiHuaReceiveDataEvent;

                // 检查事件订阅是否成功
                if (SerialPort.ReceiveDataAction == null ||
                    !SerialPort.ReceiveDataAction.GetInvocationList().Any(d => d.Method.Name == "QiHuaReceiveDataEvent"))
                {
                    // The check looks for the handler by method name in the invocation list; if it
                    // is missing, Status becomes Error and the port is never opened.
                    _logger.Error("ReceiveDataAction 事件订阅失败");
                    Status = WeightStatus.Error;
                    msg = "事件订阅失败";
                    return Tuple.Create(false, msg);
                }
                else
                {
                    _logger.Info("ReceiveDataAction 事件订阅成功");
                }

                // 打开串口，带重试机制
                while (retry < 3)
                {
                    // Makes up to three open attempts, each preceded by a 200 ms pause; the loop
                    // ends at the first success or after the third failure.
                    System.Threading.Thread.Sleep(200);
                    result = OpenPort();
                    if (result) break;
                    retry++;
                    _logger.Error($"打开串口失败，第 {retry} 次重试");
                }

                if (result)
                {
                    // 确保定时器只创建一次
                    if (timer != null)
                    {
                        // A timer left over from an earlier start is stopped and replaced, so only
                        // one polling timer fires.
                        timer.Stop();
                        timer = null;
                    }

                    // WeightFrequency is the interval in milliseconds; System.Timers.Timer throws
                    // for a zero or negative interval, and the general catch below turns that into
                    // an Error result.
                    timer = new Timer
                    {
                        Interval = CurWeightBalance.WeightFrequency // 确保 WeightFrequency 在配置中设置
                    };
                    // Elapsed runs on thread-pool threads, so ticks can overlap; TimerQueryWeight
                    // guards against that with _isQuerying.
                    timer.Elapsed += TimerQueryWeight;
                    timer.Start();

                    msg = "打开七华协议端口成功";
                    _logger.Info(msg);
                    return Tuple.Create(true, msg);
                }
                else
                {
                    // The wrapper stays assigned but closed, and Status is Error.
                    Status = WeightStatus.Error;
                    msg = $"打开七华协议端口失败，重试 {3} 次后仍未成功";
                    _logger.Error(msg);
                    return Tuple.Create(false, msg);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Access and IO failures get their own message prefixes; any other exception is
                // reported as a general start failure, and every path sets Status to Error.
                Status = WeightStatus.Error;
                msg = "串口访问权限错误: " + ex.Message;
                _logger.Error(ex, msg);
                return Tuple.Create(false, msg);
            }
            catch (IOException ioEx)
            {
                Status = WeightStatus.Error;
                msg = "串口IO错误: " + ioEx.Message;
                _logger.Error(ioEx, msg);
                return Tuple.Create(false, msg);
            }
            catch (Exception e)
            {
                Status = WeightStatus.Error;
                msg = "启动七华协议失败: " + e.Message;
                _logger.Error(e, msg);
                return Tuple.Create(false, msg);
            }
        }

        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {
            // Skips the tick while an earlier one is still running; finally resets the flag,
            // including after the early returns below.
            if (_isQuerying)
            {
                _logger.Info("称重正在处理中，忽略本次轮询");
                return;
            }
            _isQuerying = true;
            try
            {
                // 检查串口有效性
                if (SerialPort == null || !SerialPort.IsOpen)
                {
                    // The timer keeps running, and Status stays Error until a later frame is
                    // parsed.
                    _logger.Error("串口未打开，状态异常");
                    Status = WeightStatus.Error;
                    return;
                }

                // 检查串口事件绑定
                if (SerialPort.ReceiveDataAction == null ||
                    !SerialPort.ReceiveDataAction.GetInvocationList().Any(d => d.Method.Name == "QiHuaReceiveDataEvent"))
                {
                    // Re-adds the handler if it has dropped out of the wrapper's subscriber list;
                    // if it is still missing, Status becomes Error.
                    _logger.Error("ReceiveDataAction 事件未绑定，尝试重新绑定");
                    SerialPort.ReceiveDataAction -= QiHuaReceiveDataEvent; // 防止重复订阅
                    SerialPort.ReceiveDataAction += QiHuaReceiveDataEvent;
                    if (SerialPort.ReceiveDataAction == null ||
                        !SerialPort.ReceiveDataAction.GetInvocationList().Any(d => d.Method.Name == "QiHuaReceiveDataEvent"))
                    {
                        _logger.Error("重新绑定 ReceiveDataAction 失败");
                        Status = WeightStatus.Error;
                        return;
                    }
                    _logger.Error("ReceiveDataAction 事件重新绑定成功");
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "轮询处理异常");
            }
            finally
            {
                _isQuerying = false;
            }
        }

        private void QiHuaReceiveDataEvent(object arg1, object arg2)
        {
            // arg2 is expected to be the received byte array; an empty chunk returns early without
            // raising ReceiveDataAction_Tare.
            byte[] b = (byte[])arg2;
            if (b.Length == 0)
                return;

            // 追加数据到缓冲区
            serialBytes = serialBytes.Concat(b).ToArray();

            // 缓冲区中存在 CRLF 时解析最新的完整帧
            int endIndex = -1;
            // Scans backward for the last CR LF pair, so when several frames arrive together only
            // the newest is parsed. Example: for the buffer "=A\r\n=B\r\n=C", endIndex is 7 (the
            // second LF); "=B\r\n" is parsed and "=C" is kept for the next chunk. With no CR LF,
            // the buffer keeps growing until one arrives.
            for (int i = serialBytes.Length - 1; i >= 1; i--)
            {
                if (serialBytes[i - 1] == CR && serialBytes[i] == LF)
                {
                    endIndex = i;
                    break;
                }
            }
            if (endIndex != -1)
            {
                try
                {
                    // 查找帧头 '=' 标记
                    int startIndex = Array.LastIndexOf(serialBytes, (byte)'=', endIndex);
                    // LastIndexOf searches backward from endIndex, so it finds the '=' that opens
                    // the newest frame. Bytes before that '=' are discarded along with the frame.
                    // If there is no '=', nothing is parsed, but everything up to the CR LF is
                    // still removed.
                    if (startIndex != -1)
                    {
                        // Covers '=' through LF inclusive; in the example above 7 + 1 - 4 = 4
                        // bytes.
                        int validFrameLength = endIndex + 1 - startIndex; // 截取帧头到帧尾 CRLF
                        byte[] validFrame = new byte[validFrameLength];
                        Array.Copy(serialBytes, startIndex, validFrame, 0, validFrameLength);

                        ParseQiHuaData(validFrame);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "七华协议数据解析异常");
                }
                finally
                {
                    // 移除已处理的数据，仅保留帧尾之后的部分，防止出错时影响后续数据
                    serialBytes = serialBytes.Skip(endIndex + 1).ToArray();
                }
            }

            // Raised after every non-empty chunk, whether or not it completed a frame, with the
            // current Status, Weight and TWeight, so listeners can receive the same values several
            // times.
            ReceiveDataAction_Tare?.Invoke(this.Status, this.Weight, this.TWeight);
        }

        private void ParseQiHuaData(byte[] frameBytes)
        {
            // Decodes everything except the last two bytes, which drops the trailing CR LF; a
            // frame that does not start with '=' leaves the previous values unchanged.
            string dataString = System.Text.Encoding.ASCII.GetString(frameBytes, 0, frameBytes.Length - 2);
            if (!dataString.StartsWith("="))
            {
                return;
            }
            dataString = dataString.Substring(1); // 去除'='

            // Fields are read by position once the '=' is removed: 0 is tare, 1 is weight with any
            // "kg" stripped, 2 is the zero marker and 4 is the stability code. Fewer than six
            // fields leaves every value unchanged. Example: "=0.100,1.250,Z,M,S,+" gives TWeight
            // 0.100, Weight 1.250 and Status Stable.
            string[] parts = dataString.Split(',');
            if (parts.Length < 6)
            {
                _logger.Info("数据格式错误：" + dataString);
                return;
            }
            try
            {
                string totalWeightStr = parts[1].Trim();
                decimal weightValue;
                if (!decimal.TryParse(totalWeightStr.Replace("kg", "").Trim(), out weightValue))
                {
                    _logger.Info("净重解析失败：" + totalWeightStr);
                    return;
                }

                string tareStr = parts[0].Trim();
                decimal tareValue;
                if (!decimal.TryParse(tareStr, out tareValue))
                {
                    _logger.Info("皮重解析失败：" + tareStr);
                    return;
                }

                string zeroPoint = parts[2];           // 零位/去皮
                string motionStatus = parts[3];        // 动态状态
                string stabilityMode = parts[4];       // 稳定状态
                string symbol = parts[5];              // 符号位

                // Values are stored only after both numbers parse, rounded to three decimals, e.g.
                // 1.2346 becomes 1.235.
                this.Weight = decimal.Round(weightValue, 3);
                this.TWeight = decimal.Round(tareValue, 3);

                // The stability code is compared untrimmed, so only exactly S, N or O maps to
                // Stable, Dynamic or Overload; anything else, including an empty field, becomes
                // Error.
                switch (stabilityMode)
                {
                    case "S":
                        Status = WeightStatus.Stable;
                        break;
                    case "N":
                        Status = WeightStatus.Dynamic;
                        break;
                    case "O":
                        Status = WeightStatus.Overload;
                        break;
                    default:
                        Status = WeightStatus.Error;
                        break;
                }

                // 零位判断
                if (zeroPoint == "Z" && weightValue == 0)
                {
                    // Zero overrides the stability result only when the marker is exactly Z and
                    // the weight is 0; a zero weight without the marker keeps the stability
                    // status.
                    Status = WeightStatus.Zero;
                }
            }
            catch (Exception ex)
            {
                // Status becomes Error, and any values already written before the exception
                // remain.
                _logger.Error(ex, "解析数据帧异常：" + dataString);
                Status = WeightStatus.Error;
            }
        }

        /// <summary>
        /// Compares a two-digit code with the sum of the first 26 frame bytes modulo 100; e.g. a
        /// byte sum of 2345 must match "45" and 2307 must match "07". Frames shorter than 27 bytes
        /// fail.
        /// </summary>
        private bool VerifyCheckCode(byte[] frameBytes, string checkCode)
        {
            if (frameBytes.Length < 27) // 至少包含26个字符 + 校验码
                return false;

            // 取前26个字符进行求和
            int sum = 0;
            for (int i = 0; i < 26; i++)
            {
                sum += frameBytes[i];
            }

            // 校验码是字符串形式，需要转换为数值
            return (sum % 100).ToString("D2") == checkCode;
        }
        public override bool ClearZero()
        {
            try
            {
                // Sends Z followed by CR LF and waits 100 ms. The wrapper's Send result does not
                // affect the return value, which is true whenever nothing throws; the new zero
                // shows up only in later frames.
                if (SerialPort == null || !SerialPort.IsOpen)
                {
                    _logger.Info("端口未打开，置零失败");
                    return false;
                }

                // 发送置零命令
                byte[] zeroCmdBytes = new byte[] { (byte)'Z', CR, LF }; // 置零命令
                SerialPort.Send(zeroCmdBytes);
                System.Threading.Thread.Sleep(100); // 等待置零完成

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "置零操作异常");
                return false;
            }
        }

        public override bool PeelSkin()
        {
            try
            {
                if (SerialPort == null || !SerialPort.IsOpen)
                {
                    _logger.Info("端口未打开，去皮失败");
                    return false;
                }

                // 发送去皮命令
                byte[] tareCmdBytes = new byte[] { (byte)'T', CR, LF }; // 去皮命令
                SerialPort.Send(tareCmdBytes);

                System.Threading.Thread.Sleep(100); // 等待去皮完成
                
                // OffsetAdjusting lasts only until the next parsed frame overwrites Status.
                Status = WeightStatus.OffsetAdjusting;
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "去皮操作异常");
                return false;
            }
        }

        /// <summary>
        /// 预置皮重操作（可选功能）
        /// </summary>
        /// <param name="tareWeight">预置皮重值，单位：kg</param>
        /// <returns></returns>
        public bool PresetTare(decimal tareWeight)
        {
            try
            {
                if (SerialPort == null || !SerialPort.IsOpen)
                {
                    _logger.Info("端口未打开，预置皮重失败");
                    return false;
                }

                // 发送预置皮重命令
                string presetCmd = string.Format("pTARE:{0:0.000}\r\n", tareWeight);
                // The command is "pTARE:" followed by the value to three decimals and CR LF, e.g.
                // 0.25 becomes "pTARE:0.250\r\n"; unlike zero and tare, the wrapper's send result
                // is returned here.
                byte[] presetCmdBytes = System.Text.Encoding.ASCII.GetBytes(presetCmd);

                return SerialPort.Send(presetCmdBytes);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "预置皮重异常");
                return false;
            }
        }

        /// <summary>
        /// Opens a separate wrapper with the given settings; the local variable hides the
        /// SerialPort property, which is left untouched. It listens for one second and reports
        /// success if any chunk received in that time contained '='. finally closes the wrapper on
        /// every path, including a failed open.
        /// </summary>
        public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {
            bool result = false;
            SerialPortExtension SerialPort = new SerialPortExtension();
            try
            {
                SerialPort.ReceiveDataAction += (arg1, arg2) =>
                {
                    // The receive callback sets result on another thread; the one-second sleep
                    // below gives data time to arrive before result is read.
                    if ((arg2 as byte[]).Any(b => b == '='))
                        result = true;
                };

                if (!SerialPort.Open(portName, baundrate, dataBits, stopBits, parity, handshake))
                    return Tuple.Create(false, "端口打开失败");

                System.Threading.Thread.Sleep(1000);
                return Tuple.Create(result, result ? "连接成功" : "未检测到有效数据");
            }
            catch (Exception ex)
            {
                return Tuple.Create(false, ex.Message);
            }
            finally
            {
                SerialPort.Close();
            }
        }

        /// <summary>
        /// Waits one second, closes the sender if it is a port wrapper, then raises
        /// TestConnCloseSuccessAction; any exception is only logged.
        /// </summary>
        private void CloseTestCOM(object arg1, object arg2)
        {
            try
            {
                System.Threading.Thread.Sleep(1000);
                (arg1 as SerialPortExtension)?.Close();
                TestConnCloseSuccessAction?.Invoke();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "关闭测试COM口异常");
            }
        }
        /// <summary>
        /// Reports success without sending anything to the device.
        /// </summary>
        public override bool OpenCashBox()
        {
            return true;
        }


        /// <summary>
        /// 数据接收緩衝區
        /// </summary>
        byte[] serialBytes = new byte[0];

        /// <summary>
        /// CreateBalance needs this public parameterless constructor to build the driver by
        /// reflection.
        /// </summary>
        public QiHuaScale()
        {
            
        }
    }
}
