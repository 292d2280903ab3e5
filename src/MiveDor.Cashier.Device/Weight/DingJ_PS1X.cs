/*
 * Drives a serial scale that answers a one-byte poll with a 15-byte binary frame. StartEngine
 * opens SerialPort, hooks PS1XReceiveDataEvent and starts a timer whose TimerQueryWeight sends the
 * poll and counts unanswered ticks. The receive handler resets that count and reassembles chunks
 * in serialBytes. Once a delimited frame is complete, it hands the frame to ParsePs1xData, which
 * sets Weight in kilograms and Status, and every chunk is followed by a ReceiveDataAction
 * notification. ClearZero and PeelSkin pause the timer while they send their command frames and
 * resume it in finally, and CloseEngine stops the timer before it closes the port.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 顶尖PS1X
    /// </summary>
    public class DingJ_PS1X : BalanceBase
    {
        /// <summary>
        /// Receive accumulator shared across chunks. It is replaced by a new empty array after a
        /// frame is parsed, on a lone 0x06 or 0x15 byte, and once it grows past 45 bytes.
        /// </summary>
        private byte[] serialBytes = new byte[0];

        /// <summary>
        /// 【清零】
        /// </summary>
        /// <returns></returns>
        public override bool ClearZero()
        {
            // The result is fixed to true before anything runs and is not changed below, so a
            // closed port or a failed send still returns true.
            _clearZeroResult = true;
            try
            {
                // Polling is paused so the poll byte cannot be written between the repeated
                // command frames.
                if (timer != null)
                {
                    timer.Stop();
                }
                if (SerialPort != null)
                {
                    if (!SerialPort.IsOpen)
                    {
                        // A closed port is reopened with the configured name and baud, 8 data
                        // bits, 1 stop bit, parity 0 and no handshake.
                        SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, 8, 1, 0, "None");

                    }
                    if (SerialPort.IsOpen)
                    {
                        #region hex 20
                        /*
                         * <  hex 3C
                         * Z  hex 5A
                         * K hex 4B
                         * > hex 3E
                         * STX Hex 02
                         * ETX Hex 03
                         *  清零顶尖秤指令：
                         *  down  01 32h 3Ch 5Ah 4Bh 3Eh 09h 55h AAh  00h 19h 第2次有效区解码错误
                         *  up 02 32h 3Ch 5Ah 4Bh 3Eh  09h_AAh 55h_00h_19h 第3次成功 
                         */
                        #endregion
                        SerialPort.DiscardOutBuffer();
                        // Pending outgoing bytes were dropped just before, so no queued poll goes
                        // out ahead of the command. The frame is sent up to three times, 100 ms
                        // apart, and each repeat happens only if the previous Send returned true.
                        if (SerialPort.Send(new byte[] { 0x3C, 0x5A, 0x4B, 0x3E, 0x09 }))
                        {
                            Thread.Sleep(100);
                            if (SerialPort.Send(new byte[] { 0x3C, 0x5A, 0x4B, 0x3E, 0x09 }))
                            {
                                Thread.Sleep(100);
                                SerialPort.Send(new byte[] { 0x3C, 0x5A, 0x4B, 0x3E, 0x09 });
                            }
                        }
                    }
                    else
                    {
                        LogManager.WriteLog("清零失败：未打开端口");
                    }

                }
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, "清零异常");
            }
            finally
            {
                // The finally block reopens a port found closed, so the resumed polling writes to
                // an open port.
                if (SerialPort != null)
                {
                    if (!SerialPort.IsOpen)
                    {
                        SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, 8, 1, 0, "None");
                    }
                }
                // timer is null if the engine was never started or was closed, so it is only
                // restarted when present.
                timer?.Start();
            }
            return _clearZeroResult;
        }

        public override Tuple<bool, string> CloseEngine()
        {
            // Returns false when no scale configuration is loaded, and leaves timer and port
            // untouched.
            if (CurWeightBalance == null)
            {
                return Tuple.Create(false, "未配置秤，不需关闭");
            }
            // The timer is stopped and dropped first, so no new poll is started against the port
            // being closed.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
            if (SerialPort != null)
            {
                SerialPort.Close();
                SerialPort = null;
            }

            return Tuple.Create(true, "成功关闭一体秤");
        }

        public override bool OpenCashBox()
        {
            return false;
        }

        /// <summary>
        /// 【去皮】
        /// </summary>
        /// <returns></returns>
        public override bool PeelSkin()
        {
            // Polling stops before the try here, so it is paused even when reopening the port
            // throws.
            if (timer != null)
            {
                timer.Stop();
            }
            // The result is fixed to true and never changed below, so a failed send still returns
            // true.
            _peelSkinResult = true;
            try
            {
                if (SerialPort != null)
                {
                    if (!SerialPort.IsOpen)
                    {
                        SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, 8, 1, 0, "None");
                    }
                    // When the port is open, the tare frame is sent up to three times, 100 ms
                    // apart. Each repeat happens only if the previous Send returned true.
                    if (SerialPort.IsOpen)
                    {
                        #region hex 20
                        /*
                         * <  hex 3C
                         * T  hex 54
                         * K hex 4B
                         * > hex  3E
                         * STX Hex 02
                         * ETX Hex 03
                         * 
                         * 去皮顶尖秤指令：
                         *  down  1h 32h 3Ch 54h 4Bh 3Eh 09h 55h AAh 00h E1h 第2次出现查询区域解码错误 
                         *  up 2h 32h 3Ch 54h 4Bh 3Eh 09h AAh 55h 00h E1h
                         */

                        #endregion


                        if (SerialPort.Send(new byte[] { 0x3C, 0x54, 0x4B, 0x3E, 0x09 }))
                        {
                            Thread.Sleep(100);
                            if (SerialPort.Send(new byte[] { 0x3C, 0x54, 0x4B, 0x3E, 0x09 }))
                            {
                                Thread.Sleep(100);
                                SerialPort.Send(new byte[] { 0x3C, 0x54, 0x4B, 0x3E, 0x09 });
                            }
                        }
                    }
                    else
                    {
                        LogManager.WriteLog("去皮失败：未打开端口");
                    }

                }
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, "去皮异常");
            }
            finally
            {
                // The finally block reopens a port found closed and resumes polling if a timer
                // exists.
                if (SerialPort != null)
                {
                    if (!SerialPort.IsOpen)
                    {
                        SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, 8, 1, 0, "None");
                    }
                }
                timer?.Start();
            }
            return _peelSkinResult;
        }

        public override Tuple<bool, string> StartEngine()
        {
            try
            {
                // Each call builds a new port object. Removing the handler before adding it keeps
                // it attached exactly once on that object.
                SerialPort = new SerialPortExtension();
                SerialPort.ReceiveDataAction -= PS1XReceiveDataEvent;
                SerialPort.ReceiveDataAction += PS1XReceiveDataEvent;
                var flag = SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, 8, 1, 0, "None");
                if (flag)
                {
                    // Polling starts only after a successful Open. Interval is taken as
                    // milliseconds from WeightFrequency.
                    timer = new System.Timers.Timer();
                    timer.Interval = CurWeightBalance.WeightFrequency;
                    timer.Elapsed += TimerQueryWeight;
                    timer.Start();
                    LogManager.WriteLog("打开顶尖PS1X端口");
                }
                else
                {
                    // On failure no timer exists, so later ticks never run and the other methods
                    // skip the timer.
                    Status = WeightStatus.Exception;
                    LogManager.WriteLog("打开顶尖PS1X端口失败");
                }

                return Tuple.Create(flag, "");
            }
            catch (Exception ex)
            {
                // Exceptions from construction or Open are logged and returned as false with the
                // exception message.
                LogManager.WriteLog(string.Format("顶尖PS1X打开端口异常：{0}", ex));
                return Tuple.Create(false, ex.Message);
            }

        }

        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {
            // Ticks that fire after CloseEngine set the port to null do nothing.
            if (SerialPort != null)
            {
                // Sends the one-byte poll 0x05 and then counts the tick. PS1XReceiveDataEvent sets
                // the count back to 0 on any received chunk, so it only climbs while the scale is
                // silent.
                SerialPort.Send(new byte[] { 0x05});
                // Once the count reaches ps1xMaxErrorTimes, Weight drops to 0 and Status becomes
                // Exception. With a limit of 5, the sixth silent tick in a row triggers this and
                // the count restarts. No notification is raised here.
                if (ps1xQueryTimes >= ps1xMaxErrorTimes)
                {
                    Status = WeightStatus.Exception; Weight = 0.000M;
                    LogManager.WriteLog($"顶尖PS1X超时5次未获取到重量，上报异常");
                    ps1xQueryTimes = 0;
                }
                ps1xQueryTimes++;
            }
        }
        private void PS1XReceiveDataEvent(object arg1, object arg2)
        {
            try
            {
                // Any chunk, even an empty one, counts as a sign the scale is answering.
                ps1xQueryTimes = 0;
                var buffer = (byte[])arg2;

                var bufferStr = BitConverter.ToString(buffer, 0);
                var strMsg = BitConverter.ToString(buffer).Replace("-", string.Empty);
                if (buffer.Length != 0)
                {
                    // A lone 0x06 or 0x15 byte discards the partial frame. Any other single byte
                    // is appended as part of a frame arriving byte by byte.
                    if (buffer.Length == 1)
                    {
                        if (buffer[0] == 0x06 || buffer[0] == 0x15)
                        {
                            //清空serialBytes
                            serialBytes = null;
                            serialBytes = new byte[] { };
                        }
                        else
                        {
                            serialBytes = serialBytes.Concat(buffer).ToArray();
                        }
                    }
                    else
                    {

                        // In a longer chunk, bytes before the first 0x01 are dropped. When no 0x01
                        // exists, FindIndex returns -1, Skip(-1) skips nothing, and the whole
                        // chunk is appended.
                        var indexStart = Array.FindIndex(buffer, x => x == 0x01);
                        var tempArr = buffer.Skip(indexStart).ToArray();
                        serialBytes = serialBytes.Concat(tempArr).ToArray();
                    }
                    // A frame is accepted only when the accumulator starts with 01 02 and holds 03
                    // 04 at offsets 13 and 14. A 20-byte accumulator that starts with such a frame
                    // also parses, and its trailing 5 bytes are lost in the reset.
                    if (serialBytes.Length >= 15)
                    {
                        if (serialBytes[0] == 0x01 && serialBytes[1] == 0x02 && serialBytes[13] == 0x03 && serialBytes[14] == 0x04)
                        {
                            try
                            {
                                ParsePs1xData(serialBytes);
                            }
                            catch (Exception ex)
                            {
                                LogManager.WriteError(ex, "顶尖PS1X称重异常");
                            }
                            finally
                            {
                                // The accumulator is emptied whether parsing succeeded or threw.
                                serialBytes = null;
                                serialBytes = new byte[] { };
                            }


                        }
                    }
                }
                // Apart from a lone 0x06 or 0x15, this is the only way to discard data whose start
                // does not match the frame markers, since it is never realigned.
                if (serialBytes.Length > 15 * 3) //超过三个完整指令还未匹配上 直接清空
                {
                    serialBytes = null;
                    serialBytes = new byte[] { };
                }
                // Listeners are notified after every chunk, so partial chunks repeat the last
                // parsed Status and Weight.
                ReceiveDataAction?.Invoke(Status, Weight);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(string.Format("ps1X接收秤体数据异常：{0}", ex));
            }

        }
        /// <summary>
        /// 解析顶尖PS1X秤重
        /// </summary>
        /// <param name="data"></param>
        private void ParsePs1xData(byte[] data)
        {
            try
            {
                // The framing check is repeated here. A buffer that fails it leaves Status and
                // Weight untouched.
                if (data.Length >= 15)
                {
                    if (data[0] == 0x01 && data[1] == 0x02 && data[13] == 0x03 && data[14] == 0x04)
                    {
                        // Byte 2 is the stability flag, bytes 3 to 9 are the reading and bytes 10
                        // and 11 are the unit, all decoded with Encoding.Default. Spaces are
                        // stripped and a comma is read as a decimal point, so ' 12,345' becomes
                        // '12.345'.
                        var isFlag = System.Text.Encoding.Default.GetString(data.Skip(2).Take(1).ToArray());
                        var unit = System.Text.Encoding.Default.GetString(data.Skip(10).Take(2).ToArray());
                        var data1 = System.Text.Encoding.Default.GetString(data.Skip(3).Take(7).ToArray()).Replace(" ", string.Empty).Replace(",", ".");

                        var weight = StringUtils.GetDecimal(data1);

                        var tempWeight = 0.000M;
                        // Converts the reading to kilograms. For example 2 SJ gives 1 kg, 10 LB
                        // gives 4.54 kg, and 100 TL gives 100×37.5/1000 = 3.75 kg. An unknown unit
                        // leaves 0.
                        switch (unit.ToUpper())
                        {
                            case "KG":// KG
                                tempWeight = weight;
                                break;
                            // Unit matching ignores case. A TJ reading is multiplied by 0.6, so 5
                            // TJ gives 3 kg.
                            case "TJ":// TJ
                                tempWeight = weight * 0.6M;
                                break;
                            case "TL":// TL
                                tempWeight = weight * 37.5M / 1000;
                                break;
                            case "SJ":// SJ
                                tempWeight = weight / 2;
                                break;
                            case "LB":// LB
                                tempWeight = weight * 0.454M;
                                break;
                        }
                        // Zero kilograms, including any unknown unit, reports Under, and a
                        // negative value reports OverLoad, whatever the stability flag says. Only
                        // positive weights consult the flag.
                        if (tempWeight == 0)
                        {
                            Status = WeightStatus.Under;
                        }
                        else if (tempWeight < 0)
                        {
                            Status = WeightStatus.OverLoad;
                        }
                        else
                        {
                            switch (isFlag)
                            {
                                case "S":
                                    Status = WeightStatus.Ok;
                                    break;
                                case "U":
                                    Status = WeightStatus.Teminor;
                                    break;
                                default:
                                    Status = WeightStatus.Exception;
                                    break;
                            }
                        }
                        // decimal.Round rounds half to even, so 3 TL, which is 0.1125 kg, is
                        // stored as 0.112.
                        Weight = decimal.Round(tempWeight, 3);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(string.Format("ps1X接收秤体数据转换异常：{0}", ex));
            }
        }

        #region 测试配置连接
        /// <summary>
        /// 连接测试
        /// </summary>

        /// <returns></returns>
        public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {
            try
            {
                // This local port shadows the SerialPort property, so the running engine's port is
                // not touched. Its ClosePortAction is wired to CloseTestCOM.
                SerialPortExtension SerialPort = new SerialPortExtension();
                SerialPort.ClosePortAction = CloseTestCOM;

                Thread.Sleep(1000);
                bool result = false;
                string msg = "";
                // The handler only notes that some bytes arrived. The captured result is read
                // after the waits below.
                SerialPort.ReceiveDataAction += delegate (object o, object args)
                {
                    var data = (byte[])args;

                    LogManager.WriteLog("测试接收到的操作指令返回数据:" + BitConverter.ToString(data));

                    if (data.Length> 0) {
                        result = true;
                    }
                };
                bool falg = SerialPort.Open(portName, baundrate, 8, 1, 0, "None");  //打开扫描枪接口
                if (falg)
                {
                    // The port gets 2 s after opening before the poll byte is sent, then 200 ms
                    // for an answer. A reply that arrives later does not count.
                    Thread.Sleep(2000);
                    SerialPort.Send(new byte[] { 0x05 });  //触发电子秤接收数据
                    Thread.Sleep(200);
                    // The port is closed on both outcomes. An open failure has already returned
                    // false without closing anything.
                    if (result)
                    {
                        msg = "连接成功";
                        SerialPort.Close();
                    }
                    else
                    {
                        msg = "连接失败";
                        SerialPort.Close();
                    }
                }
                else
                {
                    return Tuple.Create(false, "端口打开失败");
                }
                return Tuple.Create(result, msg);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported as false with a fixed message.
                LogManager.WriteLog(string.Format("顶尖PS1X端口打开异常：{0}", ex));
                return Tuple.Create(false, "端口打开异常");
            }
        }
        private void CloseTestCOM(object arg1, object arg2)
        {
            try
            {
                // Waits 1 s, then closes the port passed as arg1 if it is open, and raises
                // TestConnCloseSuccessAction. An arg1 that is not a port ends in the catch without
                // raising it.
                Thread.Sleep(1000);
                var txtBarcodePort = arg1 as SerialPortExtension;
                if (!txtBarcodePort.IsOpen)
                {
                    txtBarcodePort = null;
                }
                else
                {
                    txtBarcodePort.Close();
                }
                TestConnCloseSuccessAction?.Invoke();
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, "关闭测试COM口");
            }
        }
        #endregion
    }
}
