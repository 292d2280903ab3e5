/*
 * Drives a LinLuo all-in-one scale whose readings arrive over a serial port as ASCII text.
 * StartEngine opens the configured port, sends a single 'P' byte and starts a timer. ReceiveData
 * turns each incoming chunk into Weight and Status and raises ReceiveDataAction. A chunk is read
 * either by its "kgf" suffix or by an "=" sign with digits from its second character on. TestConn
 * probes a port on a separate instance, CloseEngine stops the timer and releases the port, and the
 * clear-zero, tare and cash-box calls send nothing and return false.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Timers;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 林洛一体秤
    /// </summary>
    public class LinLuoACS_15 : BalanceBase
    {

        /// <summary>
        /// 关闭一体秤
        /// </summary>
        public override Tuple<bool, string> CloseEngine()
        {
            // Without a configured scale nothing was opened, so the call reports false and touches
            // neither timer nor port.
            if (CurWeightBalance == null)
            { return Tuple.Create(false, "未配置秤，不需关闭"); }
            if (timer != null)
            {
                // The timer is stopped before the port is closed, so no tick runs against a port
                // being released.
                timer.Stop();
                timer = null;
            }
            if (SerialPort != null) 
            { 
                // The handler is unhooked before Close, and the reference is then cleared so a
                // second call skips this block.
                SerialPort.ReceiveDataAction -= ReceiveData;
                SerialPort.Close();
                SerialPort = null;
            }
            return Tuple.Create(true, "成功关闭一体秤");
        }
        /// <summary>
        /// 开钱箱
        /// </summary>
        /// <returns></returns>
        public override bool OpenCashBox()
        {
            // No cash-box command exists for this scale; false is returned and no bytes are sent.
            return false;
        }

        /// <summary>
        /// 清零 用于清除秤的皮重
        /// </summary>
        /// <returns></returns>
        public override bool ClearZero()
        {
            // Clear zero is not supported here; the call returns false without any I/O.
            return false;
        }

        /// <summary>
        /// 去皮
        /// </summary>
        /// <returns></returns>
        public override bool PeelSkin()
        {
            // Tare is not supported here; the call returns false without any I/O.
            return false;
        }

        /// <summary>
        /// 开启引擎
        /// </summary>
        public override Tuple<bool, string> StartEngine()
        {
            SerialPort = new SerialPortExtension();
            SerialPort.ReceiveDataAction -= ReceiveData;
            // The handler is removed before it is added so it stays registered only once.
            SerialPort.ReceiveDataAction += ReceiveData;
            // Port name and baud rate come from WeightComInfo, while data bits, stop bits, parity
            // and handshake are fixed at 8, 1, 0 and "None".
            if (SerialPort.Open(CurWeightBalance.WeightComInfo.PortName,CurWeightBalance.WeightComInfo.baundRate, 8, 1, 0, "None"))
            {
                // One 'P' byte is sent right after opening; TestConn sends the same byte as its
                // probe.
                SerialPort.Send(new byte[] { (byte)'P'});
                timer = new System.Timers.Timer();
                // WeightFrequency sets the System.Timers.Timer interval in milliseconds.
                timer.Interval = CurWeightBalance.WeightFrequency;
                timer.Elapsed += TimerQueryWeight;
                timer.Start();
                LogManager.WriteLog("打开LinLuoACS_15端口");
                return Tuple.Create(true, "");
            }
            // On failure Status becomes PortDisConnect and no timer is created.
            Status = WeightStatus.PortDisConnect;
            LogManager.WriteLog("打开LinLuoACS_15端口失败");

            return Tuple.Create(false, "打开LinLuoACS_15端口失败");
        }

        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {
        }

        private void ReceiveData(object arg1,object arg2) 
        {
            byte[] data = (byte[])arg2;
            // Bytes above 0x7F decode as '?' under ASCII, which makes the number checks below
            // fail.
            string dataString = System.Text.Encoding.ASCII.GetString(data);
            decimal rlt = 0.000m;
            // Each chunk starts as Unstable, so a "kgf" reading whose flag is neither "S" nor "U"
            // is reported Unstable.
            Status = WeightStatus.Unstable;

            // The reading is the 6 characters just before "kgf", and the stability flag sits 8
            // characters before it, for example "S" for Stable and "U" for Unstable. A chunk with
            // fewer than 8 characters before "kgf", or an unreadable value, is reported as disconnected.
            if (dataString.Contains("kgf"))
            {
                // For example, in "S  1.250kgf" the "kgf" starts at index 8, Substring(2, 6) is "
                // 1.250", which parses to 1.250, and the character at index 0 is "S", giving
                // Stable.
                int pos = dataString.IndexOf("kgf");
                if (pos >= 8 && decimal.TryParse(dataString.Substring(pos - 6, 6), out rlt))
                {
                    Weight = rlt;
                }
                else
                {
                    Status = WeightStatus.PortDisConnect;
                }
                
                // After a failed parse the switch runs on an empty string and matches nothing, so
                // PortDisConnect stays; this also keeps Substring away from a negative index.
                switch (Status == WeightStatus.PortDisConnect ? string.Empty : dataString.Substring(pos - 8, 1))
                {
                    case "S":
                        Status = WeightStatus.Stable;
                        break;
                    case "U":
                        Status = WeightStatus.Unstable;
                        break;
                }
            }
            else
            {
                Status = WeightStatus.PortDisConnect;
            }

            // A second format: a chunk of at least 8 characters that contains "=" and whose
            // characters 1 to 7 parse as a decimal sets Weight from them. For example, "=0001.25"
            // gives 1.25. This branch leaves Status alone, so a chunk without "kgf" is still
            // reported as PortDisConnect even though it carries a new Weight.
            if (dataString.Length >= 8 && (dataString.Contains("=") || dataString.Contains("=")) && decimal.TryParse(dataString.Substring(1, 7), out rlt))
            {
                if (dataString.Contains("="))
                {
                    rlt = decimal.Parse(dataString.Substring(1, 7));
                }
                else
                {
                    rlt = decimal.Parse(dataString.Substring(1, 7)) * -1;
                }
                Weight = rlt;
            }
            else if (!dataString.Contains("kgf"))
            {
                // A chunk with neither a readable "=" reading nor "kgf" is reported as
                // disconnected, and Weight keeps its previous value.
                Status = WeightStatus.PortDisConnect;
            }
            // Raised for every chunk, including those marked as disconnected.
            ReceiveDataAction?.Invoke(Status, Weight);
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
                        if (recBytes[0] == '\x02')
                        {
                            // A chunk counts only if its first byte is 0x02; a chunk that starts
                            // partway through a reading does not.
                            connSucc = true;
                        }
                    }
                };

                // Unlike StartEngine, all of the caller's port settings are used here.
                if (comInstance.Open(portName, baundrate, dataBits, stopBits, parity, handshake))
                {
                    // After the 'P' probe, the test waits 1 s for a chunk that starts with 0x02.
                    comInstance.Send(new byte[] { (byte)'P' });
                    System.Threading.Thread.Sleep(1000);
                    if (connSucc)
                    {
                        return Tuple.Create(true, "连接成功");
                    }
                    // Item1 is true only on success; the message describes the outcome.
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

        /// <summary>
        /// 测试连接完成后关闭计价秤
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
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
