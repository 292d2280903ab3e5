/*
 * Reads a scale through the native Pos_ad_dll_tuoliduo SDK on a timer. Each tick fills a 32-byte
 * buffer with read_standard_stdcall, and the return code picks overload, underload or error. Code
 * 240 is the path that carries a reading, with a status byte at index 0 and weight text from index
 * 1. Zero and tare stop the timer around their SDK call so no poll runs at the same time, and,
 * like OpenPort and the tick, treat 240 as success. Every tick ends by passing Status and Weight
 * to ReceiveDataAction.
 */
using ImportDLL = MiveDor.Cashier.DLL.ImportDLL;
using System;
using System.Text;
using WeightStatus = MiveDor.Cashier.Common.Global.WeightStatus;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 托利多 iSmart 秤或FreshWay秤
    /// </summary>
    public class TuoLiD_iS_fresh_plus : BalanceBase
    {
        private static readonly NLog.Logger s_logger = NLog.LogManager.GetCurrentClassLogger();

        public override bool ClearZero()
        {
            timer.Stop();
            //调用进SDK时，打开了第二个Send线程去返回SendData事件，所以会返回240（值为零），进而返回被称重异常。导致没清零成功
            //因此我们轮询屏蔽了取重。直到返回清零结果可以开启轮询。
            int clearRel = ImportDLL.Pos_ad_dll_tuoliduo.send_zero();
            s_logger.Info($"托利多iSmart或FreshWayPC秤置零结果<{clearRel}>");
            timer.Start();
            // The timer is restarted whatever the zero command returned.
            return clearRel == 240;
        }

        public override Tuple<bool, string> CloseEngine()
        {
            if (timer != null)
            {
                // The timer is stopped but kept; StartEngine builds a new one anyway.
                timer.Stop();
            }
            return Tuple.Create(true, "");
        }

        public override bool OpenCashBox()
        {
            return ImportDLL.Pos_ad_dll_tuoliduo.OpenCashDrawerEx() == 1;
        }

        public override bool PeelSkin()
        {
            timer.Stop();
            // Tare passes an empty buffer and uses only the return code.
            _peelSkinResult = ImportDLL.Pos_ad_dll_tuoliduo.clear_tare(new StringBuilder()) == 240;
            timer.Start();
            return _peelSkinResult;
        }

        public override Tuple<bool, string> StartEngine()
        {
            timer = new System.Timers.Timer();
            timer.Interval = CurWeightBalance.WeightFrequency;
            timer.Elapsed += TimerQueryWeight;
            timer.Start();
            return Tuple.Create(true, "启动托利多FreshWayPlusPC秤");
        }

        private void TimerQueryWeight(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                byte[] statusData = new byte[32];
                int rel = ImportDLL.Pos_ad_dll_tuoliduo.read_standard_stdcall(statusData);
                //根据返回数据nAPIRetList判断称重异常状态：0x00称重正常，0xFE欠载，0xF0读取数据超时，0xFD超载，0xF1无效数据
                //获取稳定状态：获取约束数据0x03   bit0~7 依次表示：
                //bit0=1稳定，bit0=0 动态；bit1=1零位，bit1=0非零位；bit2=1表示加载了皮重，bit2=0没有加载皮重；bit3～7保留
                if (s_logger.IsTraceEnabled)
                {
                    s_logger.Trace("托利多iSmart或FreshWayPlusPC秤" + rel + ":" + System.Text.Encoding.Default.GetString(statusData, 1, statusData.Length - 1).Substring(0, 7));
                }
                string statusInfo = "";
                switch (rel)
                {
                    case -2:
                        Status = WeightStatus.过载;
                        this.Weight = 0.000m;
                        statusInfo = "过载";
                        break;
                    case -1:
                        Status = WeightStatus.欠载;
                        this.Weight = 0.000m;
                        statusInfo = "欠载";
                        break;
                    case 240: //0xF0读取数据超时。因为读取了第二个字节，报的超时。（实际重量是第二个字节）
                        // Only bit0 decides the final status. The zero-position and tare branches
                        // below all set 发烧稳定, and the last check restores 连续不稳定 when bit0 is
                        // clear. For example, 0x06 gives the trace text "动态零位有皮重" and Status
                        // 连续不稳定, and 0x01 gives "稳定非零位无皮重" and 发烧稳定.
                        byte statusBit = statusData[0];
                        if ((statusBit & 0x01) == 1)
                        {
                            Status = WeightStatus.发烧稳定;
                            statusInfo += "稳定";
                        }
                        else
                        {
                            Status = WeightStatus.连续不稳定;
                            statusInfo += "动态";
                        }
                        if ((statusBit & 0x02) == 2)
                        {
                            Status = WeightStatus.发烧稳定;
                            statusInfo += "零位";
                        }
                        else
                        {
                            Status = WeightStatus.发烧稳定;
                            statusInfo += "非零位";
                        }
                        if ((statusBit & 0x04) == 4)
                        {
                            Status = WeightStatus.发烧稳定;
                            statusInfo += "有皮重";
                        }
                        else
                        {
                            Status = WeightStatus.发烧稳定;
                            statusInfo += "无皮重";
                        }
                        if ((statusBit & 0x01) == 0) Status = WeightStatus.连续不稳定;
                        // The weight is the first six characters decoded from byte 1 onward, so
                        // the text "01.250" at bytes 1–6 gives 1.250. It is neither rounded nor
                        // checked for sign.
                        this.Weight = Cashier.Infrastructure.Helper.StringUtils.GetDecimal(System.Text.Encoding.Default.GetString(statusData, 1, statusData.Length - 1).Substring(0, 6));
                        break;
                    case 0: //0x00称重正常
                    case 241: //0xF1无效数据
                    default:
                        Status = WeightStatus.称重异常;
                        this.Weight = 0.000m;
                        break;
                }
                if (s_logger.IsTraceEnabled && !string.IsNullOrEmpty(statusInfo))
                {
                    s_logger.Trace("托利多plus读取重量：" + statusInfo);
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Logging.LogManager.WriteError(ex, "取重异常");

                // On an exception the reading becomes 称重异常 with weight 0; the event below still
                // fires.
                Status = WeightStatus.称重异常;
                this.Weight = 0.000m;
            }
            ReceiveDataAction?.Invoke(Status, Weight);
        }

        public override bool OpenPort()
        {
            // read_baseinfo gets an empty buffer; only its return code is used.
            int rel = ImportDLL.Pos_ad_dll_tuoliduo.read_baseinfo(new StringBuilder());
            s_logger.Info($"托利多iSmart或FreshWayPC秤启动读取量程信息返回结果:{rel}");
            // Here 240 from read_baseinfo is taken as success and every other value as failure,
            // as the other SDK calls in this class are read.
            return rel == 240;
        }

        /// <summary>
        /// The port parameters are ignored; the check reads through the SDK directly. Codes -2, -1
        /// and 240, the three the polling tick treats as a scale response, all count as connected,
        /// and any other code fails.
        /// </summary>
        public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {
            //同文档，发0x03指令
            byte[] statusData = new byte[32];
            int rel = ImportDLL.Pos_ad_dll_tuoliduo.read_standard_stdcall(statusData);
            s_logger.Info($"托利多iSmart或FreshWayPC秤启动读取量程信息返回结果:{rel}");
            s_logger.Info("托利多iSmart或FreshWayPC秤启动读取量返回结果:" + Encoding.Default.GetString(statusData));
            string resultMsg = "";
            bool isSuccess = false;
            switch (rel)
            {
                case -2:
                case -1:
                case 240: //0xF0 读取数据超时。在初始化的时候，其实已经跑了第一个字节。读取重量的时候就为空了。所以会报超时
                    resultMsg = $"连接成功！重量{statusData}";
                    isSuccess = true;
                    break;
                case 0: //0x00称重正常
                case 241: //0xF1无效数据
                default:
                    resultMsg = "连接失败！";
                    isSuccess = false;
                    break;
            }
            // TestConnCloseSuccessAction is raised on every return; nothing is opened or closed
            // here.
            TestConnCloseSuccessAction?.Invoke();
            return Tuple.Create(isSuccess, resultMsg);
        }
    }
}
