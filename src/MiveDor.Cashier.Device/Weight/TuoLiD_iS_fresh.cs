/*
 * Drives a PC scale through the Pos_ad_dll_tuoliduo functions, where the scale calls signal
 * success with return code 240. StartEngine confirms the scale through OpenPort and only then
 * starts a polling timer. On each tick GetAllValue prefixes the DLL reading with its return code
 * and a '!', and TimerQueryWeight splits the two apart again. Known codes with data go to
 * ParseFreshWayData, which sets Status and Weight from a status byte and a seven-character weight.
 * CloseEngine does nothing beyond reporting success.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.DLL.ImportDLL;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Text;
using System;
using System.Text;
using System.Timers;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 托利多iSmart或FreshWayPC秤
    /// </summary>
    public class TuoLiD_iS_fresh : BalanceBase
    {
        /// <summary>
        /// Number of consecutive empty polls tolerated before failure is reported; TimerQueryWeight
        /// checks ps1xQueryTimes against it.
        /// </summary>
        int maxErrorTimes = 3;

        public override bool ClearZero()
        {
            //托利多试过多次，暂停一下定时获取秤的命令避免干扰心跳才能返回这条命令
            timer?.Stop();
            int result = Pos_ad_dll_tuoliduo.send_zero();

            LogManager.WriteLog(string.Format("托利多iSmart或FreshWayPC秤置零结果<{0}>", result));

            timer?.Start();

            // 240 is the only return treated as success.
            return result == 240;
        }

        public override Tuple<bool, string> CloseEngine()
        {
            //PC秤不需要关闭
            return Tuple.Create(true, "");
        }

        public override bool OpenCashBox()
        {
            // The drawer call signals success with 1, unlike the scale calls, which use 240.
            return Pos_ad_dll_tuoliduo.OpenCashDrawerEx() == 1;
        }

        public override bool PeelSkin()
        {
            // The text that clear_tare writes is not read; only its return code counts.
            StringBuilder _pout = new StringBuilder();
            int result = Pos_ad_dll_tuoliduo.clear_tare(_pout);
            return result == 240;
        }

        public override Tuple<bool, string> StartEngine()
        {
            // OpenPort returns true when read_baseinfo returns 240, so the timer is
            // started only on that result.
            if (OpenPort())
            {
                //实例化,起时器
                timer = new System.Timers.Timer();

                //设置更新的频率
                timer.Interval = CurWeightBalance.WeightFrequency;
                //绑定事件
                timer.Elapsed += TimerQueryWeight;

                timer.Start();

                LogManager.WriteLog("启动托利多iSmart或FreshWayPC秤成功");
                return Tuple.Create(true, "启动托利多iSmart或FreshWayPC秤成功");
            }
            else
            {
                Status = WeightStatus.打开端口失败;
                LogManager.WriteLog("启动托利多iSmart或FreshWayPC秤失败");
                return Tuple.Create(false, "启动托利多iSmart或FreshWayPC秤失败");
            }
        }

        #region 私有方法


        /// <summary>
        /// Handles each tick. The first '!' field is the DLL return code. Codes -1, -2, 246 and 240
        /// with a data field go to ParseFreshWayData. The same codes without data, and code 255,
        /// set failure status and zero weight. Any other code leaves Status and Weight unchanged.
        /// An empty reading advances ps1xQueryTimes, and reaching maxErrorTimes reports failure and
        /// restarts the count.
        /// </summary>
        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {

            var value = GetAllValue();
            if (string.IsNullOrEmpty(value))
            {
                if (ps1xQueryTimes >= maxErrorTimes)
                {
                    Status = WeightStatus.打开端口失败;
                    Weight = new decimal(0, 0, 0, false,3);
                    LogManager.WriteLog(string.Format("托利多iSmart或FreshWayPC秤超过{0}次未获取到重量，上报异常", maxErrorTimes));
                    ps1xQueryTimes = 0;
                }
                else
                {
                    LogManager.WriteLog(string.Format("托利多iSmart或FreshWayPC秤状态异常,获取重量内容为空，累计次数<{0}>", ps1xQueryTimes + 1));
                }

                ps1xQueryTimes++;
            }
            else
            {
                ps1xQueryTimes = 0;

                try
                {
                    LogManager.WriteLog("托利多iSmart或FreshWayPC秤数据：" + value);

                    if (string.IsNullOrEmpty(value))
                    {
                        LogManager.WriteLog("托利多iSmart或FreshWayPC秤数据获取重量为空");
                        return;
                    }

                    // Only rets[0] and rets[1] are used, so if the DLL text itself contains a '!',
                    // anything after its first '!' is ignored.
                    var rets = value.Split('!');
                    if (rets.Length == 0)
                    {
                        LogManager.WriteLog("托利多iSmart或FreshWayPC秤获取重量非法:" + value);
                        return;
                    }

                    var retFlag = rets[0];
                    switch (retFlag)
                    {
                        case "-1":
                        case "-2":
                        case "246":
                        case "240":
                            //成功时需要判断数据是否合法,先加入非法时加入系统错误原因
                            if (rets.Length > 1)
                                ParseFreshWayData(retFlag, rets[1]);
                            else
                            {
                                Status = WeightStatus.打开端口失败;
                                Weight = new decimal(0, 0, 0, false,3);
                            }
                            break;
                        case "255":
                            Status = WeightStatus.打开端口失败;
                            Weight = new decimal(0, 0, 0, false, 3);
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteLog(string.Format("托利多iSmart或FreshWayPC秤数据处理异常:{0}", ex));
                }
            }

            // Reached on every path except the early returns inside the try above, which leave
            // without notifying listeners.
            ReceiveDataAction?.Invoke(Status, Weight);
        }

        /// <summary>
        /// Data shorter than 16 characters sets failure and zero weight. The first character is
        /// taken as its GBK byte and written as an 8-digit binary string, so positions 5, 6 and 7
        /// hold bits 2, 1 and 0; a byte of 0x33 gives "00110011", with overload flag 1 and stable
        /// flag 1. Characters 1 to 7 are the weight, and if they fail to convert, the weight stays
        /// zero while the status is still set.
        /// </summary>
        private void ParseFreshWayData(string status, string data)
        {
            try
            {
                if (data.Length < 16)
                {
                    Status = WeightStatus.打开端口失败;
                    Weight = new decimal(0, 0, 0, false,3);
                    return;
                }
                //稳定重量为7位，status状态为1位，整个长度为16
                string stateStr = Convert.ToString(CharsetUtil.GBK.GetBytes(data)[0], 2).PadLeft(8, '0');
                string forceOverload = stateStr.Substring(5, 1);
                string isOverload = stateStr.Substring(6, 1);
                string isStable = stateStr.Substring(7, 1);
                decimal weight = new decimal(0, 0, 0, false,2);
                try
                {
                    weight = StringUtils.GetDecimal(data.Substring(1, 7));
                }
                catch (Exception e)
                {
                    LogManager.WriteLog(string.Format("托利多iSmart/FreshWayPC秤取重异常：{0}", e));
                }

                // For 240 and 246 the checks run in order, so a negative weight takes priority
                // over the overload bit and overload takes priority over stability. Codes -1 and
                // -2 set a status without looking at the flags.
                switch (status)
                {
                    case "246":
                    case "240":
                        if (weight < 0)
                            Status = WeightStatus.负重;
                        else if (isOverload == "1")
                            Status = WeightStatus.理论稳定;
                        else if (isStable == "1")
                            Status = WeightStatus.称重成功;
                        else
                            Status = WeightStatus.等待稳定;
                        break;
                    case "-1":
                        Status = WeightStatus.负重;
                        break;
                    case "-2":
                        Status = WeightStatus.曾经有称重量未清空;
                        break;
                    default:
                        break;
                }

                // Weight is stored for every code, including codes that leave Status unchanged.
                Weight = weight;
            }
            catch (Exception e)
            {
                LogManager.WriteError(e, "解析托利多iSmart或FreshWayPC秤数据异常");
                Status = WeightStatus.打开端口失败;
            }
        }

        #endregion

        #region IWightEngine


        /// <summary>
        /// 启动读取端口
        /// </summary>
        /// <returns></returns>
        public override bool OpenPort()
        {
            // The base-info text is discarded; only the return code decides success.
            int result = Pos_ad_dll_tuoliduo.read_baseinfo(new StringBuilder());
            LogManager.WriteLog(string.Format("托利多iSmart或FreshWayPC秤启动读取量程信息返回结果:{0}", result));
            // 240 counts as a successful open here, as other calls treat it
            // as success.
            return result == 240;
        }

        public override string GetAllValue()
        {
            bs.Clear();
            int result = Pos_ad_dll_tuoliduo.read_standard_stdcall(bs);

            // The return code is placed in front of the DLL text with '!' so callers receive both
            // in one string; for example, code 240 becomes "240!" followed by the reading.
            bs = bs.Insert(0, result.ToString() + "!");

            return bs.ToString();
        }

        public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {
            try
            {
                if (!OpenPort())
                    return Tuple.Create<bool, string>(false, "端口打开失败");

                // Codes -1, -2 and 240 count as connected here; 246, which the polling path also
                // accepts, does not.
                string[] states = GetAllValue().Split('!');
                if (states.Length == 0)
                    return Tuple.Create<bool, string>(false, "连接失败");

                string status = states[0];
                if (status == "-1"
                    || status == "-2"
                    || status == "240")
                    return Tuple.Create<bool, string>(true, "连接成功");

                return Tuple.Create<bool, string>(false, "连接失败");
            }
            catch (Exception err)
            {
                LogManager.WriteLog(string.Format("秤测试连接异常:{0}", err));
                return Tuple.Create<bool, string>(false, "连接异常");
            }
            finally
            {
                // Runs after every outcome, exceptions included.
                TestConnCloseSuccessAction?.Invoke();
            }
        }

        #endregion

    }
}
