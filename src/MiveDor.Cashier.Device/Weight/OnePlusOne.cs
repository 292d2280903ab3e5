/*
 * Drives an all-in-one scale through the OPO_ calls of ScalesSDK, and a cash drawer through
 * OnoPlusOnePrintDll. StartEngine opens the configured port and, only if that succeeds, starts a
 * timer that fires every WeightFrequency milliseconds. On each tick TimerQueryWeight reads through
 * GetAllValue, parses the reading in YijiayiReceiveDataEvent into Status and Weight, and reports
 * both through ReceiveDataAction. CloseEngine stops and drops that timer before closing the port.
 * Zeroing and tare are single SDK calls, and both treat any nonzero return as success.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.DLL.ImportDLL;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Timers;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 壹佳一一体秤
    /// </summary>
    public class OnePlusOne : BalanceBase
    {
        /// <summary>
        /// Number of consecutive empty polls tolerated before failure is reported; TimerQueryWeight
        /// compares ps1xQueryTimes against it.
        /// </summary>
        int maxErrorTimes = 3;

        public override bool ClearZero()
        {
            return ScalesSDK.OPO_Zero() != 0;
        }

        public override Tuple<bool, string> CloseEngine()
        {
            try
            {
                if (timer != null)
                {
                    timer.Stop();
                    timer = null;
                }

                ScalesSDK.OPO_Close();

                return Tuple.Create<bool, string>(true, "");
            }
            catch (Exception ex)
            {
                return Tuple.Create<bool, string>(false, ex.Message);
            }
        }

        public override bool OpenCashBox()
        {
            return OnoPlusOnePrintDll.opoPosPrinterOpenCashDrawer() != 0;
        }

        public override bool PeelSkin()
        {
            return ScalesSDK.OPO_Tare() != 0;
        }

        public override Tuple<bool, string> StartEngine()
        {
            try
            {
                // The SDK takes the port as one "port:baud" string, so COM3 at 9600 becomes
                // "COM3:9600"; any nonzero return counts as opened.
                bool st = ScalesSDK.OPO_Open(string.Format("{0}:{1}", CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate)) != 0;

                if (st)
                {
                    timer = new System.Timers.Timer();
                    timer.Interval = CurWeightBalance.WeightFrequency;
                    timer.Elapsed += new ElapsedEventHandler(TimerQueryWeight);
                    timer.Start();
                }

                return Tuple.Create<bool, string>(st, "");
            }
            catch (Exception ex)
            {
                return Tuple.Create<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Runs on each timer tick. Counting from 0 after a good reading, empty polls log counts 1,
        /// 2 and 3. The fourth consecutive empty poll sets failure status and zero weight and
        /// resets the count, and the following increment leaves it at 1, so later failures are
        /// reported on every third empty poll. A non-empty reading resets the count and is parsed.
        /// ReceiveDataAction is raised on every tick and repeats the last Status and Weight when
        /// nothing new was parsed.
        /// </summary>
        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {
            string value = GetAllValue();

            if (string.IsNullOrEmpty(value))
            {
                if (ps1xQueryTimes >= maxErrorTimes)
                {
                    Status = WeightStatus.打开端口失败;
                    // Zero with scale 3, so listeners see 0.000.
                    Weight = new decimal(0, 0, 0, false,3);
                    LogManager.WriteLog(string.Format("壹佳一秤超过{0}次未获取到重量，上报异常", maxErrorTimes));
                    ps1xQueryTimes = 0;
                }
                else
                {
                    LogManager.WriteLog(string.Format("壹佳一秤状态异常,获取重量内容为空，累计次数<{0}>", ps1xQueryTimes + 1));
                }

                ps1xQueryTimes++;
            }
            else
            {
                ps1xQueryTimes = 0;
                YijiayiReceiveDataEvent(value);
            }

            ReceiveDataAction?.Invoke(Status, Weight);
        }

        /// <summary>
        /// Expects exactly seven comma-separated fields, and only the second (the status code) and
        /// the fifth (the weight, read with StringUtils.GetDecimal) are used. A wrong field count
        /// or an exception is only logged, and Status and Weight keep their previous values.
        /// </summary>
        private void YijiayiReceiveDataEvent(string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    LogManager.WriteLog("壹佳一获取重量为空");
                    return;
                }

                var rets = value.Split(',');
                if (rets.Length != 7)
                {
                    LogManager.WriteLog("壹佳一获取重量非法:" + value);
                    return;
                }

                var typeFlag = rets[0];
                var status = rets[1];
                var statusChar = rets[2];
                var unitChar = rets[3];
                var num = StringUtils.GetDecimal(rets[4]);
                var noAuthenth = rets[5];
                var secondCut = rets[6];

                switch (status)
                {
                    case "F"://负重      
                        if (num > 0)
                            Status = WeightStatus.曾经有称重量未清空;
                        else
                            Status = WeightStatus.负重;
                        break;
                    case "U":   //不稳定
                        Status = WeightStatus.等待稳定;
                        break;
                    case "S"://稳定, 预防称重数据为零不上报服务器
                        if (num != 0.0M)
                            Status = WeightStatus.称重成功;
                        else
                            Status = WeightStatus.理论稳定;
                        break;
                    default://其他状态码
                        Status = WeightStatus.打开端口失败;
                        break;
                }
                // Weight is stored for every status code, so an unrecognised code still updates
                // the weight alongside the failure status.
                this.Weight = num;
            }
            catch (Exception ee)
            {
                LogManager.WriteLog(string.Format("壹佳一数据处理异常{0}", ee));
            }

        }

        /// <summary>
        /// Clearing first keeps the previous poll's text out of this result.
        /// </summary>
        public override string GetAllValue()
        {
            bs.Clear();
            ScalesSDK.OPO_GetResult(bs);
            return bs.ToString();
        }

        public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {
            try
            {
                // Unlike StartEngine, only a return of exactly 1 counts as opened here. The raw
                // reading is returned as the message, and the port is closed again before
                // returning.
                if (ScalesSDK.OPO_Open(string.Format("{0}:{1}", portName, baundrate)) != 1)
                    return Tuple.Create<bool, string>(false, "端口打开失败");

                ScalesSDK.OPO_GetResult(bs);
                string result = bs.ToString();

                ScalesSDK.OPO_Close();
                return Tuple.Create<bool, string>(true, result);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(string.Format("测试连接壹佳一一体秤异常：{0}", ex));
                return Tuple.Create<bool, string>(false, "端口打开失败");
            }
            finally
            {
                // Runs after success, failure and exceptions alike.
                TestConnCloseSuccessAction?.Invoke();
            }
        }
    }
}
