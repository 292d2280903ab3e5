/*
 * Polls a scale through the native Pos_ad_dll_Lf calls on a timer and turns each text reading into
 * a Status and Weight pair. StartEngine starts a timer at the configured WeightFrequency. Each
 * tick reads through GetAllValue, sorts the text into empty, underload, overload, a parsed reading
 * of 16 or more characters, or too short, and then hands Status and Weight to ReceiveDataAction.
 * Repeated empty or short readings are counted in the shared ps1xQueryTimes and end in 称重异常. Zero,
 * tare and cash drawer call the native functions directly and succeed only when they return 1.
 */
using MiveDor.Cashier.DLL;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Timers;
using WeightStatus = MiveDor.Cashier.Common.Global.WeightStatus;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 龙飞C2 C3 C6
    /// </summary>
    public class LongFeiC : BalanceBase
    {
        /// <summary>
        /// 查询重量最大累计错误次数，超过此次数未取到重量上报异常
        /// </summary>
        readonly int lfMaxErrorTimes = 3;
        public override bool ClearZero()
        {
            return Pos_ad_dll_Lf.send_zero() == 1;
        }

        /// <summary>
        /// Only the polling timer is stopped; no native call is made to release the scale.
        /// </summary>
        public override Tuple<bool, string> CloseEngine()
        {
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
            return Tuple.Create(true, "");
        }

        public override bool OpenCashBox()
        {
            return Pos_ad_dll_Lf.OpenCashDrawerEx() == 1;
        }

        public override bool PeelSkin()
        {
            bs.Clear();
            return Pos_ad_dll_Lf.clear_tare(bs) == 1;
        }

        /// <summary>
        /// Each call builds a new timer and stores it in the field, so CloseEngine stops only the
        /// latest one. Success is reported without touching the scale; read failures appear later
        /// in the ticks.
        /// </summary>
        public override Tuple<bool, string> StartEngine()
        {
            timer = new System.Timers.Timer();
            timer.Interval = CurWeightBalance.WeightFrequency;
            timer.Elapsed += TimerQueryWeight;
            timer.Start();
            var result = true;
            var resultMsg = $"打开龙飞C2、龙飞C3、龙飞C6端口";
            LogManager.WriteLog(resultMsg);
            return Tuple.Create(result, resultMsg);
        }

        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {
            // Empty and short readings share one counter. Starting from 0, failures one to three
            // only log counts 1 to 3. The fourth sees 3 ≥ 3, reports 称重异常 with weight 0, resets to
            // 0 and then increments to 1, so later reports come on every third consecutive
            // failure. Below the threshold, Status and Weight keep their last values and are still
            // forwarded.
            var result = GetAllValue();
            if (String.IsNullOrEmpty(result))
            {
                if (ps1xQueryTimes >= lfMaxErrorTimes)  //超过3次未取到重量，上报称重异常
                {
                    Status = WeightStatus.称重异常;
                    Weight = 0.000m;
                    LogManager.WriteLog($"龙飞秤超过3次未获取到重量，上报异常");
                    ps1xQueryTimes = 0;
                }
                else
                {
                    LogManager.WriteLog($"龙飞秤状态异常,获取重量内容为空，累计次数<{ps1xQueryTimes + 1}>");
                }
                ps1xQueryTimes++;

            }
            else if (result.Contains("┗━┛"))
            {
                // Underload, overload and a parsed reading all reset the failure count.
                ps1xQueryTimes = 0;

                Status = WeightStatus.欠载;
                Weight = 0.000m;
            }
            else if (result.Contains("┏━┓"))
            {
                ps1xQueryTimes = 0;
                Status = WeightStatus.过载;
                Weight = 0.000m;
            }
            else if (result.Length >= 16)
            {
                ps1xQueryTimes = 0;
                // The first character selects the status, and the weight is the text from index 1
                // up to the first 'P'. For example, a reading beginning "30.250P" gives highState
                // 3 and the weight text Substring(1, 5) = "0.250", so the result is 空秤 with Weight
                // 0.250.
                var highState = StringUtils.GetInt(result.Substring(0, 1)); //1为平均重量,此时低字节0x12为标志位
                var weight = CommonMethods.ToRound(StringUtils.GetDecimal(result.Substring(1, result.IndexOf('P') - 1)), 3);
                Weight = weight;
                switch (highState)
                {
                    case 0:
                        Status = WeightStatus.连续不稳定;
                        break;
                    case 1:
                        Status = WeightStatus.发烧稳定;
                        break;
                    case 2:
                        Status = WeightStatus.空秤;
                        break;
                    case 3:
                        Status = WeightStatus.空秤;
                        break;
                    case 4:
                        Status = WeightStatus.连续不稳定;
                        break;
                    case 5:
                        Status = WeightStatus.发烧稳定;
                        break;
                    case 6:
                        Status = WeightStatus.空秤;
                        break;
                    case 7:
                        Status = WeightStatus.空秤;
                        break;
                    // A first character outside 0–7 leaves Status as it was on the previous tick,
                    // while Weight is still updated.
                    default:
                        break;
                }
                // A negative weight overrides whatever the status switch chose.
                if (weight < Decimal.Zero)
                {
                    Status = WeightStatus.欠载;
                }
            }
            else
            {
                if (ps1xQueryTimes >= lfMaxErrorTimes)  //超过3次未取到重量，上报称重异常
                {
                    Status = WeightStatus.称重异常;
                    Weight = 0.000m;
                    LogManager.WriteLog($"龙飞秤超过3次未获取到重量，上报异常");
                    ps1xQueryTimes = 0;
                }
                else
                {
                    LogManager.WriteLog($"龙飞秤状态异常,获取重量长度小于16，累计次数<{ps1xQueryTimes + 1}>");
                }
                ps1xQueryTimes++;
            }
            ReceiveDataAction?.Invoke(Status, Weight);
        }

        /// <summary>
        /// The port parameters are not used; the check reads through the same native call as
        /// polling. A reading without 'P' makes Substring throw, which lands in the catch and is
        /// reported as a failure.
        /// </summary>
        public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {
            var resultMsg = "";
            bool isOpen = true;
            try
            {
                var result = GetAllValue();
                if (!String.IsNullOrEmpty(result) && result.Length >= 16)
                {
                    var weight = CommonMethods.ToRound(StringUtils.GetDecimal(result.Substring(1, result.IndexOf('P') - 1)), 3);
                    isOpen = true;
                    resultMsg = $"连接成功,重量为：{weight}";
                }
                else
                {
                    isOpen = false;
                    resultMsg = $"连接失败";
                }
            }
            catch (Exception ex)
            {
                isOpen = false;
                resultMsg = $"秤测试连接异常:{ex}";
                LogManager.WriteLog(resultMsg);
            }

            return Tuple.Create(isOpen, resultMsg);
        }

        public override string GetAllValue()
        {
            bs.Clear();

            // The return value of the read call is only logged; callers judge the reading solely
            // by the returned text.
            int zx = Pos_ad_dll_Lf.read_standard_stdcall(bs);
            LogManager.WriteLog($"龙飞读取结果<{zx}>重量<{bs}>");
            return bs.ToString();
        }
    }
}
