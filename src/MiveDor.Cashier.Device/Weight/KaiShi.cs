/*
 * Reads weights from a KaiShi price scale over a serial port, for the two models told apart by
 * CurWeightBalance.BalanceName, "凯士PRPLUS404" and "凯士PRPLUS216". StartEngine opens the configured
 * port and hooks CasReceiveDataEvent. That handler collects incoming chunks in serialBytes and,
 * once the buffer reaches the model's fixed frame length, passes it to ParseCas404Data or
 * ParseCas216Data to set Weight and Status. Each chunk handled without error then raises
 * ReceiveDataAction with the current values. TestConn checks a port on its own instance using the
 * same framing, CloseEngine unhooks and releases the running port, and the clear-zero, tare and
 * cash-box calls do nothing here and report success.
 */
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Linq;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Helper;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 凯士电子秤
    /// </summary>
    public class KaiShi : BalanceBase
    {
        /// <summary>
        /// Bytes of the frame being built, kept between CasReceiveDataEvent calls; it starts over
        /// whenever a chunk begins with 0x0A 0x0D.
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
            // No command goes to the scale; the call just reports success.
            return true;
        }

        /// <summary>
        /// 关闭秤
        /// </summary>
        /// <returns></returns>
        public override Tuple<bool, string> CloseEngine()
        {
            try
            {
                // A null port means the engine was never started or is already closed, and the
                // call still reports success.
                if (SerialPort != null)
                {
                    // The handler is unhooked before Close so the closed instance no longer calls
                    // into this parser.
                    SerialPort.ReceiveDataAction -= CasReceiveDataEvent;
                    SerialPort.Close();
                    // Clearing the reference makes a second CloseEngine a no-op that returns true.
                    SerialPort = null;
                }
                return Tuple.Create(true, "");
            }
            catch (Exception ex)
            {
                LogManager.WriteLog($"关闭凯士电子秤异常：{ex}");
                // Any failure during close is logged and reported as false with an empty message.
                return Tuple.Create(false, "");
            }
        }


        /// <summary>
        /// 监听串口数据事件 
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        private void CasReceiveDataEvent(object arg1, object arg2)
        {
            try
            {
                // arg2 carries the received chunk as a byte array; any other type throws here and
                // is logged by the catch below.
                byte[] recBytes = (byte[])arg2;
                string serialData = BitConverter.ToString(recBytes);

                // An empty chunk leaves the buffer alone, but ReceiveDataAction below is still
                // raised with the previous Status and Weight.
                if (recBytes.Length != 0)
                {
                    // A chunk starting 0x0A 0x0D opens a new frame and replaces whatever was
                    // buffered; any other chunk is appended to the frame in progress.
                    if (recBytes.Length > 1 && recBytes[0] == 0x0A && recBytes[1] == 0x0D)
                    {
                        serialBytes = new byte[] { };
                        serialBytes = serialBytes.Concat(recBytes).ToArray();
                    }
                    else
                    {
                        serialBytes = serialBytes.Concat(recBytes).ToArray();
                    }

                    // A frame is parsed only when the buffer length matches exactly: 25 bytes for
                    // the 404, 7 for the 216. If chunks overshoot that length, the buffer keeps
                    // growing and never matches again until the next start chunk resets it. Any
                    // other balance name never parses.
                    switch (CurWeightBalance.BalanceName)
                    {
                        case "凯士PRPLUS404":
                            // For example, a 20-byte start chunk followed by a 5-byte chunk makes
                            // 25 bytes and is parsed on the second call.
                            if (serialBytes.Length == 25)
                            {
                                //重量
                                ParseCas404Data(serialBytes);
                            }
                            break;
                        case "凯士PRPLUS216":
                            if (serialBytes.Length == 7)
                            {
                                //重量
                                ParseCas216Data(serialBytes);
                            }
                            break;
                    }
                }
                // Raised after every chunk, whether a frame was parsed or not, so listeners may
                // get the same values repeatedly.
                ReceiveDataAction?.Invoke(Status, Weight);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; ReceiveDataAction is skipped for that chunk.
                LogManager.WriteLog($"{CurWeightBalance.BalanceName}秤接收数据异常：{ex}");
            }
        }

        /// <summary>
        ///  解析CAS 216数据
        /// </summary>
        /// <param name="data"></param>
        private void ParseCas216Data(byte[] data)
        {
            // The start pair is checked again here, so a 7-byte buffer that does not begin with
            // 0x0A 0x0D leaves Weight and Status unchanged.
            if (data.Length == 7 && data[0] == 0x0A && data[1] == 0x0D)
            {
                // With a 7-byte frame, Skip(2).Take(6) yields only the 5 bytes left after the
                // start pair.
                var weighing = data.Skip(2).Take(6).ToArray();
                //重量
                decimal wv = StringUtils.GetDecimal(System.Text.Encoding.Default.GetString(weighing));

                //凯士是克，要转换为公斤
                wv = decimal.Round(wv / 1000, 3);

                // 重量为0 重量小于0 重量不稳或
                if (wv == 0)
                {
                    // Only the sign of the kilogram value sets Status: zero gives Standby, below
                    // zero gives Negative, and any positive value is taken as Stable, since this
                    // frame is not read for a stability flag.
                    Status = WeightStatus.Standby;
                }
                else if (wv < 0)
                {
                    Status = WeightStatus.Negative;
                }
                else
                {
                    //解析状态
                    Status = WeightStatus.Stable;
                }
                // Weight is stored in kilograms; for example, a text value read as 1500 becomes
                // 1500 / 1000 = 1.500.
                Weight = Convert.ToDecimal(wv);
            }
        }

        /// <summary>
        /// 根据凯士404协议解析数据
        /// </summary>
        /// <param name="data"></param>
        private void ParseCas404Data(byte[] data)
        {
            // A 404 frame is 25 bytes behind the 0x0A 0x0D start pair, with the weight text at
            // bytes 2 to 7.
            if (data.Length == 25 && data[0] == 0x0A && data[1] == 0x0D)
            {
                // Unlike the 216 parser, no division by 1000 and no rounding is applied, so Weight
                // keeps whatever unit and scale the text carries.
                var weighing = data.Skip(2).Take(6).ToArray();
                var piece = data.Skip(10).Take(6).ToArray();
                var unitPrice = data.Skip(18).ToArray();
                string weighingString = System.Text.Encoding.Default.GetString(weighing);
                string pieceString = System.Text.Encoding.Default.GetString(piece);
                string unitPriceString = System.Text.Encoding.Default.GetString(unitPrice);


                //重量
                decimal wv = StringUtils.GetDecimal(weighingString);

                // Same sign rule as the 216 parser: zero is Standby, below zero is Negative, above
                // zero is Stable.
                if (wv == 0)
                {
                    Status = WeightStatus.Standby;
                }
                else if (wv < 0)
                {
                    Status = WeightStatus.Negative;
                }
                else
                {
                    //解析状态
                    Status = WeightStatus.Stable;
                }
                Weight = Convert.ToDecimal(wv);
            }
        }

        /// <summary>
        /// 开钱箱
        /// </summary>
        /// <returns></returns>
        public override bool OpenCashBox()
        {
            // Nothing is sent to the scale; the call always reports success.
            return true;
        }

        /// <summary>
        /// 去皮
        /// </summary>
        /// <returns></returns>
        public override bool PeelSkin()
        {
            // Tare is not sent to this scale either; the call always reports success.
            return true;
        }

        /// <summary>
        /// 开启引擎
        /// </summary>
        public override Tuple<bool, string> StartEngine()
        {
            SerialPort = new SerialPortExtension();
            SerialPort.ReceiveDataAction -= CasReceiveDataEvent;
            // The handler is removed before it is added so it stays registered only once.
            SerialPort.ReceiveDataAction += CasReceiveDataEvent;
            var rlt = "";
            // Only the port name and baud rate come from WeightComInfo; data bits, stop bits,
            // parity and handshake are fixed at 8, 1, 0 and "None".
            var isrlt = SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate,8,1,0, "None");

            if (isrlt)
            {
                rlt = "打开凯士PRPLUS端口";
                return Tuple.Create(true, rlt);
            }
            // On failure Status becomes PortDisConnect, but no ReceiveDataAction is raised here.
            Status = WeightStatus.PortDisConnect;
            rlt = "打开凯士PRPLUS端口失败";
            return Tuple.Create(false, rlt);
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
            string reply = "";
            // The test uses its own port instance, separate from the running engine's SerialPort.
            SerialPortExtension balanceCom = new SerialPortExtension();
            balanceCom.ClosePortAction = CloseTestCOM;
            System.Threading.Thread.Sleep(1000);
            // This local buffer hides the serialBytes field, so a test never touches the frame
            // that the running handler is building.
            byte[] serialBytes = new byte[0];
            bool succ=false;
            // The handler only sets succ; the decoded text does not affect the result.
            balanceCom.ReceiveDataAction += (object o, object args) =>
            {
                byte[] recBytes = (byte[])args;
                string serialData = BitConverter.ToString(recBytes, 0).Replace("-", string.Empty);
                string hex = BitConverter.ToString(recBytes);
                Console.WriteLine("Received Data<{0}>:{1} ", recBytes.Length, hex);
                if (recBytes.Length == 0) return;

                // A start chunk restarts the buffer and is checked like any other chunk, so a
                // complete frame delivered in one read counts as well.
                if (recBytes.Length > 1 && recBytes[0] == 0x0A && recBytes[1] == 0x0D)
                {
                    serialBytes = new byte[] { };
                    serialBytes = serialBytes.Concat(recBytes).ToArray();
                }
                else
                {
                    serialBytes = serialBytes.Concat(recBytes).ToArray();
                }

                //CAS404秤 固定25位   CAS216秤  固定7位
                if (CurWeightBalance.BalanceName == "凯士PRPLUS404" && serialBytes.Length == 25)
                {
                    var weighing = serialBytes.Skip(2).Take(6).ToArray();
                    var piece = serialBytes.Skip(10).Take(6).ToArray();
                    var unitPrice = serialBytes.Skip(18).ToArray();

                    string weighingString = System.Text.Encoding.Default.GetString(weighing);
                    string pieceString = System.Text.Encoding.Default.GetString(piece);
                    string unitPriceString = System.Text.Encoding.Default.GetString(unitPrice);
                    succ = true;
                }
                else if (CurWeightBalance.BalanceName == "凯士PRPLUS216")
                {
                    if (serialBytes.Length == 7)
                    {
                        var weighing = serialBytes.Skip(2).Take(6).ToArray();
                        string weighingString = System.Text.Encoding.Default.GetString(weighing);
                        succ = true;
                    }
                }
            };
            // Only portName and baundrate are passed on; the other settings are fixed at 8, 1, 0
            // and "None". The result of Open is not checked, so a port that fails to open just
            // sends no data and the test fails.
            balanceCom.Open(portName, baundrate, 8, 1,0,"None");
            // The test waits a fixed 5 s for a complete frame before deciding.
            System.Threading.Thread.Sleep(5000);
            if (!succ)
            {
                // On failure the test port is closed before the result is returned.
                balanceCom.Close();
                reply = "连接失败";
                return System.Tuple.Create(false, reply);
            }
            else
            {
                reply = "连接成功！";
                return System.Tuple.Create(true, reply);
            }
        }

        /// <summary>
        /// 测试连接完成后关闭计价秤
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        private void CloseTestCOM(object arg1, object arg2)
        {
            try
            {
                // Waits 1 s before acting on the port passed in arg1.
                System.Threading.Thread.Sleep(1000);
                // arg1 must be the SerialPortExtension being closed; any other type throws and is
                // logged.
                SerialPortExtension comInstance = (SerialPortExtension)arg1;
                if (!comInstance.IsOpen)
                {
                    comInstance = null;
                }
                else
                {
                    comInstance.Close();
                }
                // TestConnCloseSuccessAction is raised whether the port was still open or already
                // closed.
                TestConnCloseSuccessAction?.Invoke();
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, "关闭测试COM口");
            }
        }

    }
}
