/*
 * Drives a serial scale by polling it and parsing its ASCII replies. StartEngine opens SerialPort
 * with the configured port and baud, subscribes SerialPort_DingHao and starts a timer that sends a
 * query byte every WeightFrequency milliseconds. Each reply is decoded into Weight and Status and
 * pushed out through ReceiveDataAction. PeelSkin pauses that timer while it sends its frame, and
 * CloseEngine stops the timer before it unsubscribes and closes the port. TestConn works on its
 * own local port and never touches the engine's port.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 一体机ADSP561一体秤
    /// </summary>
    public class DingHao : BalanceBase
    {
        /// <summary>
        /// Returns false and sends nothing, so a caller cannot tell this apart from a failed zero.
        /// </summary>
        public override bool ClearZero()
        {
            //1.厂家回复
            //清零：不支持。去皮效果:如果去值小于3kg,电子称还是稳定,不会点亮（-PZERO T）。超过了电子称稳定范围则不会点亮！
            return false;
        }

        public override Tuple<bool, string> CloseEngine()
        {
            // Returns false when no scale configuration is loaded, and leaves any timer and port
            // as they are.
            if (CurWeightBalance == null)
            {
                return Tuple.Create(false, "未配置秤，不需关闭");
            }
            // The timer is stopped before the port is torn down, so no new poll is started against
            // a port that is being closed and set to null.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
            if (SerialPort != null)
            {
                // Unsubscribing means replies raised on this port object no longer reach
                // SerialPort_DingHao.
                SerialPort.ReceiveDataAction -= SerialPort_DingHao;
                SerialPort.Close();
                SerialPort = null;
            }

            return Tuple.Create(true, "成功关闭一体秤");
        }

        public override bool OpenCashBox()
        {
            return false;
        }

        public override bool PeelSkin()
        {
            // Polling is paused so the query byte does not interleave with the tare frame. The
            // finally block restarts it.
            if (timer != null)
            {
                timer.Stop();
            }
            // The result is set to true up front and nothing below changes it, so the method
            // returns true even when the port stayed closed or a send failed.
            _peelSkinResult = true;
            try
            {
                if (SerialPort != null)
                {
                    // A closed port is reopened with the configured name and baud, 8 data bits, 1
                    // stop bit, parity 0 and no handshake.
                    if (!SerialPort.IsOpen)
                    {
                        SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, 8, 1, 0, "None");

                    }
                    if (SerialPort.IsOpen)
                    {
                        // The same five-byte frame is sent up to three times, 100 ms apart. Each
                        // repeat happens only if the previous Send returned true.
                        if (SerialPort.Send(new byte[] { 35, 34, 75, 62, 9 }))
                        {
                            Thread.Sleep(100);
                            if (SerialPort.Send(new byte[] { 35, 34, 75, 62, 9 }))
                            {
                                Thread.Sleep(100);
                                SerialPort.Send(new byte[] { 35, 34, 75, 62, 9 });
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
                // Whatever happened above, a port found closed is reopened and polling resumes if
                // a timer exists, so a failed tare does not leave the scale unpolled.
                if (SerialPort != null)
                {
                    if (!SerialPort.IsOpen)
                    {
                        SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, 8, 1, 0, "None");
                    }
                }
                if (timer != null)
                {
                    timer.Start();
                }
            }
            return _peelSkinResult;
        }

        public override Tuple<bool, string> StartEngine()
        {
            // Each call creates a new port object. The handler is attached before Open, so replies
            // that arrive right after opening are routed to SerialPort_DingHao.
            SerialPort = new SerialPortExtension();
            SerialPort.ReceiveDataAction += SerialPort_DingHao;
            var flag = SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, 8, 1, 0, "None");
            if (flag)
            {
                // Polling starts only when Open succeeded. Timer.Interval is in milliseconds, and
                // Elapsed runs on thread-pool threads rather than the calling thread.
                timer = new System.Timers.Timer();
                timer.Interval = base.CurWeightBalance.WeightFrequency;
                timer.Elapsed += TimerQueryWeight;
                timer.Start();
                LogManager.WriteLog("打开顶尖PS1X端口");
            }
            else
            {
                // On failure no timer is created, and the other methods check timer for null
                // before they use it.
                Status = WeightStatus.Exception;
                LogManager.WriteLog("打开顶尖PS1X端口失败");
            }
            return Tuple.Create(flag, "");
        }

        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {
            // Every tick sends the single byte 'P' and then advances ps1xQueryTimes.
            SerialPort.Send(new byte[] { (byte)'P' });
            // When the count has reached ps1xMaxErrorTimes, Status becomes Exception and Weight
            // becomes 0, and the count restarts at 0 before the line below raises it to 1. With a
            // limit of 5, the sixth tick is the first to do this.
            if (ps1xQueryTimes >= ps1xMaxErrorTimes)
            {
                Status = WeightStatus.Exception; Weight = 0.000M;
                LogManager.WriteLog("耐克斯ADSP超过5次未获取到重量，上报异常");
                ps1xQueryTimes = 0;
            }
            ps1xQueryTimes++;
        }

        private void SerialPort_DingHao(object arg1, object arg2)
        {
            // Each received chunk is treated as one whole ASCII reply. Character 1 is the
            // stability flag and characters 2 to 7 are the reading.
            var data = (byte[])arg2;
            var content =Encoding.ASCII.GetString(data); //M 0.0000 kg

            decimal weightMul = 0.00M;
            Status = WeightStatus.Teminor;
            // A reply with neither '+' nor '-' is reported as Exception and keeps the previous
            // Weight.
            if (!content.Contains("+") && !content.Contains("-"))
            {
                Status = WeightStatus.Exception;
                ReceiveDataAction?.Invoke(Status, Weight);
                return;
            }
            // The sign comes from whether '+' appears anywhere in the reply. The six characters
            // are then scaled by 1000, so '0.1250' with '+' becomes Weight 125.
            if (content.Contains("+"))
            {
                weightMul = decimal.Parse(content.Substring(2, 6));//Z 0.0000 kg //M 0.0000 kg
            }
            else
            {
                weightMul = decimal.Parse(content.Substring(2, 6)) * -1;
            }
            weightMul = weightMul * 1000;
            Weight = weightMul;


            // Status is recomputed from the flag after the weight is stored, ignoring case: U
            // gives Teminor, S gives Ok, O gives Over, and anything else gives Exception.
            switch (content.Substring(1, 1).ToUpper())
            {
                case "U":  // 稳定标志，"S"–> 稳定， "U"–> 不稳定
                    Status = WeightStatus.Teminor;
                    break;
                case "S":
                    Status = WeightStatus.Ok;
                    break;
                case "O":
                    Status = WeightStatus.Over;
                    break;
                default:
                    Status = WeightStatus.Exception;
                    break;

            }

            // Listeners get every parsed reply, including unstable ones.
            if (ReceiveDataAction != null)
            {

                ReceiveDataAction(Status, Weight);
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
                // This local port shadows the SerialPort property, so the test never disturbs the
                // running engine's port. Its ClosePortAction is wired to CloseTestCOM.
                SerialPortExtension SerialPort = new SerialPortExtension();
                SerialPort.ClosePortAction = CloseTestCOM;

                Thread.Sleep(1000);
                bool result = false;
                string msg = "";
                // The handler only records whether non-empty data arrived. The captured result and
                // msg are read by the outer method after its wait.
                SerialPort.ReceiveDataAction += delegate (object o, object args)
                {
                    var data = (byte[])args;
                    var content = System.Text.Encoding.ASCII.GetString(data);


                    LogManager.WriteLog("测试接收到的操作指令返回数据:" + content);

                    //解析到数据，代表连接成功
                    if (content.Length > 0)
                    {
                        msg = "连接成功  " + content;
                        result = true;
                    }
                    else
                    {
                        msg = "连接成功,端口已回传数据,但输入无法解析  [ + " + content + " + ]";
                    }
                };
                bool falg = SerialPort.Open(portName, baundrate, 8, 1, 0, "None");  //打开扫描枪接口
                if (falg)
                {

                    // After opening, one byte is sent and the method blocks for 2 s while the
                    // handler may set result.
                    SerialPort.Send(new byte[] { 5 });  //触发电子秤接收数据
                    Thread.Sleep(2000);

                    // With no reply the message is still replaced, but result stays false, so the
                    // caller receives false.
                    if (!result)
                    {
                        msg = "连接成功";
                    }
                }
                else
                {
                    msg = "端口打开失败";
                }



                return Tuple.Create<bool, string>(result, msg);
            }
            catch (Exception e)
            {
                // Any exception during setup, open or send is logged and reported as false.
                LogManager.WriteLog(string.Format("端口打开异常：{0}", e));
                return Tuple.Create(false, "端口打开异常");
            }
        }
        private void CloseTestCOM(object arg1, object arg2)
        {
            try
            {
                // Waits 1 s, then closes the port passed as arg1 if it is still open, and raises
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
