/*
 * Reads a scale through the native yhETSA_dll calls. StartEngine initialises the SDK on the
 * configured port and starts a timer. Each tick reads one packed 32-bit value through ReadData:
 * the low 24 bits give the weight and the top 8 bits the flags, which ConvertToWeightStatus maps
 * to a WeightStatus. Both are then stored and passed to ReceiveDataAction. Zero and tare count any
 * non-negative SDK return as success, and TestConn starts the engine, reads once, and stops the
 * timer and exits the SDK again if it had opened.
 */
using MiveDor.Cashier.Common;
using ImportDLL = MiveDor.Cashier.DLL.ImportDLL;
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Timers;
using WeightStatus = MiveDor.Cashier.Common.Global.WeightStatus;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 易衡一元智能秤
    /// </summary>
    public class YhETSA : BalanceBase
    {
        /// <summary>
        /// 超载 or 未归零
        /// </summary>
        public const ushort OV_OR_NO_ZERO = 1;
        /// <summary>
        /// 处于稳定状态
        /// </summary>
        public const ushort IS_STABLE = 2;
        /// <summary>
        /// 处于低位（即毛重小于皮重）
        /// </summary>
        public const ushort IS_LOWER_WEI = 4;
        /// <summary>
        /// 处于零位
        /// </summary>
        public const ushort IS_ZERO = 8;
        /// <summary>
        /// 处于皮重状态
        /// </summary>
        public const ushort IS_TARE_MODE = 16;
        /// <summary>
        /// 处于负重状态（即操作员或小孩站秤时）
        /// </summary>
        public const ushort IS_NEGATIVE = 32;

        /// <summary>
        /// Set while TestConn runs, so a second test call returns at once instead of initialising
        /// the SDK again.
        /// </summary>
        private bool _isExecuting = false;

        public override bool ClearZero()
        {
            _clearZeroResult = ImportDLL.yhETSA_dll.etsa_zero() >= 0;
            return _clearZeroResult;
        }

        public override Tuple<bool, string> CloseEngine()
        {
            try
            {
                timer?.Stop();
                ImportDLL.yhETSA_dll.etsa_exit();
                S_Logger.Info($"已停止读取秤数据");

                return Tuple.Create(true, "");
            }
            catch (Exception ex)
            {
                LogManager.WriteLog($"关闭易衡一体秤异常：{ex}");

                return Tuple.Create(false, "");
            }
        }

        public override bool OpenCashBox()
        {
            // No drawer call is made; false is always returned.
            _openCashBoxResult = false;

            return _openCashBoxResult;
        }

        public override bool PeelSkin()
        {
            _peelSkinResult = ImportDLL.yhETSA_dll.etsa_tare() >= 0;
            return _peelSkinResult;
        }

        public override Tuple<bool, string> StartEngine()
        {
            try
            {
                // Any non-negative return from etsa_init_normal counts as started; on failure no
                // timer is started.
                bool result = ImportDLL.yhETSA_dll.etsa_init_normal(CurWeightBalance.WeightComInfo.PortName) >= 0;

                S_Logger.Info($"启动易衡一体秤{result},portName={CurWeightBalance.WeightComInfo.PortName}，启动结果：{result}");

                if (result)
                {
                    // The timer and its handler are created only once, so repeated starts,
                    // including those from TestConn, attach no extra handlers. The interval is
                    // refreshed on every start.
                    if (timer == null)
                    {
                        timer = new System.Timers.Timer();
                        timer.Elapsed += TimerQueryWeight;
                    }
                    timer.Interval = CurWeightBalance.WeightFrequency;
                    timer.Start();
                }

                return Tuple.Create(result, "");
            }
            catch (Exception ex)
            {
                LogManager.WriteLog($"启动易衡一体秤异常：{ex}");

                return Tuple.Create(false, "");
            }
        }

        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {
            try
            {
                ReadData(out var weight, out var weightStatus);

                Weight = weight;
                Status = weightStatus;

                ReceiveDataAction?.Invoke(weightStatus, weight);

            }
            catch (Exception ex)
            {
                // If reading fails, the exception is logged, Status and Weight keep their previous
                // values and no event is raised.
                S_Logger.Error(ex, $"易衡读取重量异常");
            }
        }

        private void ReadData(out decimal weight, out WeightStatus weightStatus)
        {
            uint weightResult = ImportDLL.yhETSA_dll.etsa_get_flag_and_weight();

            // Example: 0x020004E2 gives weight 0x4E2 = 1250 / 1000 = 1.250 and flags 0x02, which
            // ConvertToWeightStatus maps to 发烧稳定.
            weight = (weightResult & 0x0ffffff) / 1000m;
            uint flags = weightResult >> 24;
            weightStatus = ConvertToWeightStatus(flags);
            if (S_Logger.IsTraceEnabled)
            {
                S_Logger.Trace($"秤收到数据：weightStatus={weightStatus}， weight={weight}");
            }
        }

        /// <summary>
        /// 将易衡的稳定状态转换为系统内部的状态
        /// </summary>
        /// <param name="flags"></param>
        /// <returns></returns>
        public WeightStatus ConvertToWeightStatus(uint flags)
        {
            // Checks run in order: flag 1 wins over every other bit, and otherwise the stable bit
            // alone picks 发烧稳定 or 连续不稳定. For example, 0x21 gives 空秤 and 0x12 gives 发烧稳定.
            if ((flags & OV_OR_NO_ZERO) > 0)
            {
                return WeightStatus.空秤;
            }
            else if ((flags & IS_STABLE) > 0)
            {
                return WeightStatus.发烧稳定;
            }
            else if ((flags & IS_STABLE) == 0)
            {
                return WeightStatus.连续不稳定;
            }
            else if ((flags & IS_TARE_MODE) > 0)
            {
                return WeightStatus.去皮;
            }
            else if ((flags & IS_NEGATIVE) > 0)
            {
                return WeightStatus.负重;
            }
            else
            {
                return WeightStatus.称重异常;
            }
        }

        /// <summary>
        /// The port parameters are ignored; StartEngine uses the configured port name.
        /// </summary>
        public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {
            if (_isExecuting)
            {
                return Tuple.Create(false, $"正在测试中，请稍候");
            }
            _isExecuting = true;

            bool isOpened = false;
            string returnMsg = "连接失败";
            try
            {
                bool isSuccess = false;

                // StartEngine also starts the polling timer, which the finally block stops again.
                isOpened = StartEngine().Item1;
                if (isOpened)
                {
                    //启动时，wieght为0，会导致timer里面定时取到之前的0，会连接失败，所以预留时间给定时器里面的重量刷新为0
                    System.Threading.Thread.Sleep(100);
                    //同文档
                    ReadData(out decimal weight, out _);
                    // Only a weight above zero counts as success, so a test with an empty platform
                    // reports 未能读到重量 even when the SDK started.
                    if (weight > Decimal.Zero)
                    {
                        isSuccess = true;
                        returnMsg = $"连接成功。读取到重量{weight}KG";
                    }
                    else
                    {
                        returnMsg = "未能读到重量";
                    }
                }

                return Tuple.Create(isSuccess, returnMsg);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog($"测试连接异常：{ex}");
                return Tuple.Create(false, "连接失败:" + ex.Message);
            }
            finally
            {
                //关闭，否则测试完，不能继续正常使用
                try
                {
                    if (isOpened)
                    {
                        timer?.Stop();
                        ImportDLL.yhETSA_dll.etsa_exit();
                    }
                }
                catch
                {

                }

                // The busy flag is cleared and TestConnCloseSuccessAction is raised on every path,
                // including failures.
                _isExecuting = false;
                TestConnCloseSuccessAction?.Invoke();
            }
        }
    }
}
