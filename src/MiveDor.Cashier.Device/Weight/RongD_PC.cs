/*
 * Talks to a serial scale directly through System.IO.Ports instead of a vendor DLL. StartEngine
 * opens the port with the configured settings and starts a timer. On each tick GetAllValue drains
 * the receive buffer, ExtractFirstCompleteMessage picks the first valid 19-byte frame, and
 * ParseScaleData decodes that frame into the instance fields and the result code retv.
 * RongDaPcReceiveDataEvent then turns those fields into Weight, Status and TWeight and raises
 * ReceiveDataAction_Tare. Zero and tare pause the timer while they write short byte commands, and
 * reading, parsing and writing all take one static lock shared by every instance of this class.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Timers;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 容大PC秤
    /// </summary>
    public class RongD_PC : BalanceBase
    {
        #region 变量
        private static readonly object _syncLock = new object();  // 静态对象锁
        private static readonly object _globalLock = new object(); // 全局锁，保证所有解析共享
        /// <summary>
        /// Result of the last ParseScaleData call: 1 parsed, 3 overload, 0 rejected. It keeps its
        /// previous value on ticks that produce no valid frame, and RongDaPcReceiveDataEvent reads
        /// it to choose its branch.
        /// </summary>
        private int retv = -1;
        /// <summary>
        /// Raw readings filled by reference in ParseScaleData. Net and tare are integers whose last
        /// three digits become decimal places when RongDaPcReceiveDataEvent formats them.
        /// </summary>
        private int _NetWeight;
        private int _TareWeight;
        private int _IsStable;
        private int _AtZero;
        private int _AtTare;
        private int _WeiOver;

        private SerialPort serialPort = new SerialPort();
        /// <summary>
        /// Toggled by TestConn, so successive calls alternate between opening and closing.
        /// </summary>
        private bool isConnected = false;

        /// <summary>
        /// 构造
        /// </summary>
        #endregion


        public RongD_PC()
        {
            _NetWeight = 0;
            _TareWeight = 0;
            _IsStable = 0;
            _AtZero = 0;
            _AtTare = 0;
            _WeiOver = 1;
        }

        /// <summary>
        /// 置零
        /// </summary>
        public override bool ClearZero()
        {
            // Holding the lock keeps the command write from interleaving with a poll that reads
            // the same port. The timer is stopped around the write and then restarted. The method
            // returns true even when the port is closed and nothing is written.
            lock (_globalLock)
            {
                try
                {
                    // 暂停定时器
                    timer.Stop();

                    if (serialPort.IsOpen)
                    {
                        byte[] data = { 0x02, 0x5A, 0x03, 0x0D };
                        serialPort.Write(data, 0, data.Length);
                    }

                    // 恢复定时器
                    timer.Start();

                    return true;
                }
                catch (Exception e)
                {
                    LogManager.WriteLog($"容大电子秤清零异常：{e}");
                    return false;
                }
            }
        }

        /// <summary>
        /// 关闭引擎
        /// </summary>
        public override Tuple<bool, string> CloseEngine()
        {
            // Without a configured scale nothing was started, so this reports failure without
            // touching the timer or the port.
            if (CurWeightBalance == null)
            {
                return Tuple.Create<bool, string>(false, "未配置秤，不需关闭");
            }
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
            // Success is judged by IsOpen after Close, not by Close itself.
            serialPort.Close();
            if (!serialPort.IsOpen)
            {
                return Tuple.Create<bool, string>(true, "成功关闭一体秤");
            }
            else
            {
                return Tuple.Create<bool, string>(false, "关闭容大一体秤失败");
            }
        }

        /// <summary>
        /// 打开钞箱
        /// </summary>
        public override bool OpenCashBox()
        {
            // No drawer command is sent; the call always reports failure.
            return false;
        }

        /// <summary>
        /// 去皮
        /// </summary>
        public override bool PeelSkin()
        {
            // Follows the same pause, write and resume pattern as ClearZero but skips the IsOpen
            // check. Writing to a closed SerialPort throws, which is logged and returns false.
            lock (_globalLock)
            {
                try
                {
                    // 暂停定时器
                    timer.Stop();
                    // 模拟去皮指令
                    byte[] data = { 0x02, 0x54, 0x03, 0x0D };
                    serialPort.Write(data, 0, data.Length);

                    // 恢复定时器
                    timer.Start();

                    return true;
                }
                catch (Exception e)
                {
                    LogManager.WriteLog($"容大电子秤清零异常：{e}");
                    return false;
                }
            }
        }

        /// <summary>
        /// 启动引擎
        /// </summary>
        public override Tuple<bool, string> StartEngine()
        {
            string msg = "";
            string prot = CurWeightBalance.WeightComInfo.PortName;
            // The stored settings are converted with StringUtils.GetInt before they are applied to
            // the port.
            int baound = StringUtils.GetInt(CurWeightBalance.WeightComInfo.baundRate);
            int dataBits = StringUtils.GetInt(CurWeightBalance.WeightComInfo.dataBits);
            int parity = StringUtils.GetInt(CurWeightBalance.WeightComInfo.parity);         // 0 = None // 校验位 枚举值 奇校验=1  偶校验=2 无=0其他
            int stopBits = StringUtils.GetInt(CurWeightBalance.WeightComInfo.stopBits);    // 停止位 枚举值 0=None; 1=1; 2=2; 3=1.5


            LogManager.WriteLog("容大PC秤连接的地址是:" + prot);
            try
            {
                serialPort.PortName = prot;
                serialPort.BaudRate = baound;
                serialPort.DataBits = dataBits;
                // The integers are cast straight to the StopBits and Parity enums, so the stored
                // numbers must match those enum values.
                serialPort.StopBits = (StopBits)stopBits; 
                serialPort.Parity = (Parity)parity;
                // If any setting or Open throws, the port is closed again and failure is returned
                // before any timer is created.
                serialPort?.Open();
            }
            catch (Exception error)
            {
                LogManager.WriteLog($"容大连接打开失败，原因：" + error.Message);
                serialPort?.Close();
                return Tuple.Create<bool, string>(false, prot + "秤测试失败，原因：端口打开失败");
            }
            // Only an open port gets a polling timer. System.Timers.Timer raises Elapsed on
            // thread-pool threads, so ticks can overlap; the lock in the handlers serialises them.
            if (serialPort.IsOpen)
            {
                LogManager.WriteLog($"容大连接打开");
                timer = new System.Timers.Timer();

                //设置更新的频率
                timer.Interval = CurWeightBalance.WeightFrequency;
                //绑定事件
                timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerQueryWeight);
                //允许引发事件
                timer.Start();

                LogManager.WriteLog("启动容大PC秤端口");
                msg = "启动容大PC秤端口";
                return Tuple.Create<bool, string>(true, msg);
            }
            else
            {
                Status = WeightStatus.打开端口失败;
                LogManager.WriteLog("打开容大PC秤端口失败");
                msg = "打开容大PC秤端口失败";
                return Tuple.Create<bool, string>(false, msg);
            }
        }

        /// <summary>
        /// 定时获取重量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {
            // Polling takes two steps. GetAllValue reads and parses under the lock and returns a
            // summary string, then RongDaPcReceiveDataEvent takes the lock again to convert the
            // stored fields, so the lock is released between the two steps.
            var value = GetAllValue();
            RongDaPcReceiveDataEvent(value);
        }

        /// <summary>
        /// Converts the fields left by GetAllValue into Weight, Status and TWeight. The string only
        /// gates the work: it must be non-empty and split into exactly six fields, while the
        /// numbers are read from the instance fields. retv 1 updates the weight, 3 sets 曾经有称重量未清空
        /// without touching Weight, and any other value sets failure status and zero weight. The
        /// finally block raises ReceiveDataAction_Tare after every path, early returns included.
        /// </summary>
        private void RongDaPcReceiveDataEvent(string param)
        {
            lock (_globalLock)
            {
                try
                {
                    if (string.IsNullOrEmpty(param))
                    {
                        LogManager.WriteLog("容大PC秤获取重量为空");
                        return;
                    }


                    var rets = param.Split(',');
                    if (rets.Length != 6)
                    {
                        LogManager.WriteLog("容大PC秤获取重量非法:" + param);
                        return;
                    }

                    bool overFlg = false;

                    //显示稳定状态， 电子秤的稳定状态 _IsStable
                    if (retv == 1)
                    {
                        overFlg = false;
                    }
                    else if (retv == 3)
                    {
                        overFlg = true;
                    }
                    else
                    {
                        Status = WeightStatus.打开端口失败;
                        Weight = new decimal(0, 0, 0, false,3);
                        return;
                    }

                    // The net weight is split into a whole part and three decimal digits, which
                    // are joined as text. For example, -1234 gives digit 1, remainder 234,
                    // minDigit 2, remainder2 3 and maxDigit 4, producing "-1.234", while 56
                    // produces "0.056". Digits come from absolute values, and the sign returns
                    // only through the "-" prefix.
                    int digit = _NetWeight / 1000;
                    if (digit < 0)
                    {
                        digit = 0 - digit;
                    }
                    int remainder = _NetWeight % 1000;
                    if (remainder < 0)
                    {
                        remainder = 0 - remainder;
                    }
                    int minDigit = remainder / 100;
                    int remainder2 = remainder % 100;
                    remainder2 = remainder2 / 10;
                    int maxDigit = remainder % 10;
                    // An overload keeps the previous Weight and changes only Status.
                    if (overFlg)
                    {
                        Status = WeightStatus.曾经有称重量未清空;
                    }
                    else
                    {

                        if (_NetWeight < 0)
                            Weight = StringUtils.GetDecimal($"{"-"}{digit}.{minDigit}{remainder2}{maxDigit}"); //重量
                        else
                            Weight = StringUtils.GetDecimal($"{""}{digit}.{minDigit}{remainder2}{maxDigit}");

                        // Status follows the sign of the formatted weight. Negative gives 负重,
                        // positive depends on the stability flag, and exactly zero gives 理论稳定.
                        if (Weight < 0.0M)
                        {
                            Status = WeightStatus.负重;
                        }
                        else if (Weight > 0.0M)
                        {
                            if (_IsStable > 0)
                            {
                                Status = WeightStatus.称重成功;
                            }
                            else
                            {
                                Status = WeightStatus.等待稳定;
                            }
                        }
                        else
                        {
                            Status = WeightStatus.理论稳定;
                        }
                    }
                    // Tare is formatted the same way but never carries a sign; for example, 250
                    // becomes "0.250".
                    digit = _TareWeight / 1000; //皮重
                    if (digit < 0)
                    {
                        digit = 0 - digit;
                    }
                    remainder = _TareWeight % 1000;
                    if (remainder < 0)
                    {
                        remainder = 0 - remainder;
                    }
                    minDigit = remainder / 100;
                    remainder2 = remainder % 100;
                    remainder2 = remainder2 / 10;
                    maxDigit = remainder % 10;
                    TWeight= StringUtils.GetDecimal($"{""}{digit}.{minDigit}{remainder2}{maxDigit}");
                }
                catch (Exception ee)
                {
                    LogManager.WriteError(ee, "容大PC秤数据处理异常");
                }
                finally
                {
                    ReceiveDataAction_Tare?.Invoke(Status, Weight, TWeight);
                }
            }

        }

        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="rawData"></param>
        /// <param name="netWeight"></param>
        /// <param name="tareWeight"></param>
        /// <param name="isStable"></param>
        /// <param name="atZero"></param>
        /// <param name="atTare"></param>
        /// <returns> 1解析成功   3超载   0异常  </returns>
        public static int ParseScaleData(byte[] rawData, ref int netWeight, ref int tareWeight, ref int isStable, ref int atZero, ref int atTare)
        {
            try
            {
                // Frame layout is checked first: at least 19 bytes, 0x02 at index 0 and 0x0D at
                // index 18.
                if (rawData == null || rawData.Length < 19)
                    return 0;

                if (rawData[0] != 0x02 || rawData[18] != 0x0D)
                    return 0;

                // The checksum is the low byte of the sum of bytes 1 to 8, compared with byte 10;
                // bytes summing to 0x1A3 must carry 0xA3 there. ExtractFirstCompleteMessage
                // applies the same test.
                int sum = 0;
                for (int i = 1; i <= 8; i++)
                    sum += rawData[i];
                sum &= 0xFF;

                if ((byte)sum != rawData[10])
                    return 0;

                // A 0x2D at index 1 makes the value negative; any other byte there counts as
                // positive.
                int sign = (rawData[1] == 0x2D) ? -1 : 1;

                // Bytes 2 to 6 are ASCII digits, most significant first, and subtracting 48 turns
                // each into its value, so the text 01234 yields 1234. Non-digit bytes are not
                // rejected here.
                int value = ((rawData[2] - 48) * 10000) +
                            ((rawData[3] - 48) * 1000) +
                            ((rawData[4] - 48) * 100) +
                            ((rawData[5] - 48) * 10) +
                            (rawData[6] - 48);
                netWeight = value * sign;
                //   超载定义 绝对值
                if (Math.Abs(netWeight) > 15000)
                    return 3;

                byte status = rawData[8];
                // Bit 0x10 of byte 8 sets isStable, and bit 0x08 sets atZero.
                isStable = (status & 0x10) != 0 ? 1 : 0;
                atZero = (status & 0x08) != 0 ? 1 : 0;

                // Tare digits at indexes 13 to 17 are read only when byte 12 is 'T'; otherwise
                // tare and atTare are forced to 0. Tare therefore never goes negative.
                if (rawData[12] == 'T')
                {
                    int t = ((rawData[13] - 48) * 10000) +
                            ((rawData[14] - 48) * 1000) +
                            ((rawData[15] - 48) * 100) +
                            ((rawData[16] - 48) * 10) +
                            (rawData[17] - 48);
                    tareWeight = t;
                    atTare = (t != 0) ? 1 : 0;
                }
                else
                {
                    tareWeight = 0;
                    atTare = 0;
                }

                return 1;
            }
            catch (Exception ex)
            {
                // An exception is logged and reported as 0, the same code as a rejected frame.
                LogManager.WriteLog("解析数据失败: " + ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// 从多帧中获取dll接受的有效帧信息
        /// </summary>
        /// <param name="rawData"></param>
        /// <returns></returns>
        public byte[] ExtractFirstCompleteMessage(byte[] rawData)
        {
            // Slides one byte at a time looking for a 19-byte frame that starts with 0x02, has
            // 0x0D eighteen bytes later and passes the checksum, then returns a copy of that
            // frame. Corrupt or partial frames are skipped by advancing a single byte. A buffer
            // shorter than 19 bytes, an empty one included, returns null without entering the
            // loop.
            int index = 0;

            while (index <= rawData.Length - 19)
            {
                // 找到第一个 STX(0x02)
                if (rawData[index] == 0x02)
                {
                    // 确保不会越界
                    if (index + 18 >= rawData.Length)
                        break;

                    // 检查 ETX(0x0D)
                    if (rawData[index + 18] != 0x0D)
                    {
                        index++;
                        continue;
                    }

                    // 校验 checksum
                    int sum = 0;
                    for (int j = 1; j <= 8; j++)
                        sum += rawData[index + j];
                    sum = sum & 0xFF;

                    if ((byte)sum != rawData[index + 10])
                    {
                        // checksum 校验失败 → 丢弃这一帧，再往后找
                        index++;
                        continue;
                    }

                    // 到这里 → 一帧完整 + 合法
                    byte[] result = new byte[19];
                    Array.Copy(rawData, index, result, 0, 19);
                    return result;
                }

                index++;
            }

            return null; // 没找到合法数据
        }

        /// <summary>
        /// 读取一体秤的信息
        /// </summary>
        public override string GetAllValue()
        {
            // This check comes before taking the lock, so a closed port returns empty at once.
            if (!serialPort.IsOpen)
            {
                LogManager.WriteLog($"容大秤未打开");
                return "";
            }
            lock (_globalLock)
            {
                try
                {
                    // 读取数据
                    byte[] buffer = new byte[serialPort.BytesToRead];
                    serialPort.Read(buffer, 0, buffer.Length);

                    var buffer2 = ExtractFirstCompleteMessage(buffer);
                    if (buffer2 == null)
                    {
                        return "";
                    }

                    // 调用解析函数
                    retv = ParseScaleData(buffer2, ref _NetWeight, ref _TareWeight, ref _IsStable, ref _AtZero, ref _AtTare);
                    if (retv == 0)
                    {
                        LogManager.WriteLog("解析数据失败");
                        return "";
                    }
                    //  1解析成功   3超载  其他异常
                    return $"{retv},{_NetWeight},{_TareWeight},{_IsStable},{_AtZero},{_AtTare}";
                }
                catch (Exception e)
                {
                    LogManager.WriteLog("GetAllValue 异常: " + e.Message);
                    return "";
                }
            }
        }

        /// <summary>
        /// 测试连接
        /// </summary>
        public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {
            // Each call alternates on isConnected. When not connected, it opens a temporary
            // SerialPortExtension with the given settings, runs GetAllValue once and discards its
            // result, closes the port and sets the flag. The next call only closes the port and
            // clears the flag. Both paths report success unless opening fails or an exception
            // occurs.
            SerialPortExtension serialPort = new SerialPortExtension();
            try
            {
                //避免多次点击打开端口，提前判断是否已经打开
                if (isConnected)
                {
                    serialPort?.Close();
                    LogManager.WriteLog($"容大连接关闭");
                    isConnected = false;
                }
                else//检测串口是否开启
                {
                    if (!serialPort.Open(portName, baundrate, dataBits, stopBits, parity, handshake))
                    {
                        return Tuple.Create<bool, string>(false, portName + "秤测试失败，原因：端口打开失败");
                    }

                    GetAllValue();
                    serialPort.Close();

                    LogManager.WriteLog($"容大连接打开");
                    //设置串口开启标识
                    isConnected = true;
                }
            }
            catch (Exception error)
            {
                LogManager.WriteLog($"容大连接打开失败，原因：" + error.Message);
                serialPort?.Close();
                return Tuple.Create<bool, string>(false, portName + "秤测试失败，原因：端口打开失败");
            }
            return Tuple.Create<bool, string>(true, "连接成功");
        }
    }
}
