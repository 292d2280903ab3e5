/*
 * Reads a scale through native Pos_ad_dll_zkyt functions rather than a managed serial port.
 * StartEngine opens the native port and starts a timer. Each tick calls GetAllValue, which returns
 * the native return code and reply text as 'code!text', and ACSS373ReceiveDataEvent turns that
 * into Status and Weight, using ParseACSS373Data for the status byte and reading, before notifying
 * ReceiveDataAction. ClearZero and PeelSkin pause the timer around their native calls and treat a
 * return of 240 as success. TestConn writes the port and baud into an XML file before it opens the
 * port, and in finally it closes the port and rewrites the file with fixed values.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.DLL;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Text;
using System;
using System.Linq;
using System.Text;
using System.Timers;
using MiveDor.Cashier.Infrastructure;
using System.Diagnostics;
using System.IO;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 中科英泰S系列稳定版
    /// </summary>
    public class ZKyt : BalanceBase
    {
        public override Tuple<bool, string> CloseEngine()
        {
            // The timer is stopped and dropped first, so no new tick starts a read while the
            // native port closes.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
          
            // The native close is called even when StartEngine never opened anything, and the
            // method reports true regardless.
            Pos_ad_dll_zkyt.CloseADCom_stdcall();
            LogManager.WriteLog("Close中科英泰S系列");

            return Tuple.Create(true, "Close中科英泰S系列");

        }

        public override Tuple<bool, string> StartEngine()
        {
            var result = "";
            var flag = true;

            // The native open takes the fixed arguments 6 and 9600, not CurWeightBalance's port
            // settings. This call sits outside the try, so an exception here propagates to the
            // caller.
            flag = Pos_ad_dll_zkyt.OpenADCom_stdcall(6, 9600);

            try
            {
                if (flag)//端口打开成功
                {
                    // Polling starts only when the native open succeeded, at WeightFrequency
                    // milliseconds per tick.
                    timer = new System.Timers.Timer();
                    timer.Interval = CurWeightBalance.WeightFrequency;
                    timer.Elapsed += TimerQueryWeight;
                    timer.Start();
                    result = "启动中科英泰S373端口";
                    LogManager.WriteLog(result);
                }
                else
                {
                    Status = WeightStatus.Exception;
                    result = "打开中科英泰S373端口失败";
                    LogManager.WriteLog(result);
                }
            }
            catch (Exception ex)
            {
                // An exception while setting up the timer is logged and turned into a false
                // result.
                LogManager.WriteLog(string.Format("StartEngine中科英泰电子秤：{0}", ex));
                flag = false;
            }

            return Tuple.Create(flag, result);
        }
        private void TimerQueryWeight(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on thread-pool threads even while a previous
            // handler is still running. This flag skips a tick that overlaps a slow native read.
            if (_isQuerying)
            {
                LogManager.WriteLog($"称重正在查询中，忽略本次查询");
                return;
            }
            _isQuerying = true;
            // The read is timed so that slow native calls leave a trace in the log.
            var sw = Stopwatch.StartNew();
            try
            {
                ACSS373ReceiveDataEvent(GetAllValue());
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, $"轮询获取allvalue异常");
            }
            finally
            {
                sw.Stop();
                if (sw.ElapsedMilliseconds > 300) //超过300ms就打印日志
                {
                    LogManager.WriteLog($"称重获取重量执行耗时<{sw.ElapsedMilliseconds}>");
                }
                // The flag is cleared in finally, so a read that threw does not block all later
                // ticks.
                _isQuerying = false;
            }
        }

        public override string GetAllValue()
        {
            // The native return code is prefixed to whatever the read left in BalanceBase.bs. A
            // code of 240 therefore yields '240!' followed by that text.
            BalanceBase.bs.Clear();
            int result = Pos_ad_dll_zkyt.read_standard_stdcall(BalanceBase.bs);
            BalanceBase.bs = BalanceBase.bs.Insert(0, result + "!");
            return BalanceBase.bs.ToString();
        }


        private void ACSS373ReceiveDataEvent(string param)
        {
            try
            {
                // An empty string returns from inside the try, so it leaves everything unchanged
                // and sends no notification.
                if (string.IsNullOrEmpty(param)) return;

                var paramArr = param.Split('!');

                if (paramArr.Length == 0) return;

                var first = paramArr[0];
                // Code 255 reports Exception with weight 0. Codes 240, -1 and -2 are parsed when
                // text follows the '!' and are reported as Exception otherwise. Any other code
                // keeps the previous Status and Weight but is still passed on below.
                switch (first)
                {
                    case "255":
                        Status = WeightStatus.Exception;
                        Weight = 0.000M;
                        break;
                    case "240":
                    case "-1":
                    case "-2":
                        if (paramArr.Length > 1)
                        {
                            ParseACSS373Data(first, paramArr[1]);
                        }
                        else
                        {
                            Status = WeightStatus.Exception;
                            Weight = 0.000M;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, $"中科英泰S373数据处理异常:weight={Weight}------paramArr={param}");
            }
            // This line is reached after the switch or after a caught exception, so listeners are
            // notified on every non-empty read.
            ReceiveDataAction?.Invoke(Status, Weight);
        }

        /// <summary>
        /// 【解析ACSS373数据】
        /// </summary>
        /// <param name="data"></param>
        private void ParseACSS373Data(string status, string data)
        {
            try
            {
                // A frame shorter than 15 characters, the length of a full frame, is treated as a
                // fault.
                if (data.Length < 15)
                {
                    Status = WeightStatus.Exception;
                    Weight = 0.000M;
                    return;
                }
                //FB 31 2e 32 32 30 30 4b 67 35 31 20 37 20 0D
                // SB 30 31 31 2E 30 30 30 4B 47 20 20 20 20 0D
                // SB 30 30 31 2E 33 32 35 4B 47 20 37 34 20 0D
                byte[] arr = CharsetUtil.GBK.GetBytes(data);

                // The first GBK byte is written as eight binary digits, most significant bit
                // first. Index 5 is the bit worth 4, index 6 the bit worth 2 and index 7 the bit
                // worth 1, so 0x25 gives '00100101' with 4 and 1 set and 2 clear.
                var statusArr = Convert.ToString(arr[0], 2).PadLeft(8, '0');
                //0：内码法、1：实码法、2：标码法、3：市斤制、4：公斤制、5：检验标准、6：计量稳定、7：计量准确
                var isWeight = statusArr.Substring(5, 1);//0:计量处于不稳定状态、1:计量已处于稳定状态
                var isNegativeWeight = statusArr.Substring(6, 1);//0：为正数、1:负数
                var isOverWeight = statusArr.Substring(7, 1);//0：计量稳定处于准确或检验状态、1:OVER

                // Characters 1 to 7 are read back as ASCII and converted by StringUtils.GetDecimal
                // into the value later stored as Weight.
                var weightValue = StringUtils.GetDecimal(Encoding.ASCII.GetString(arr.Skip(1).Take(7).ToArray()));
                switch (status)
                {
                    // For code 240 the checks run in order: a negative reading gives OverLoad,
                    // then the bit worth 2 gives Under, then the bit worth 1 gives Ok, and
                    // otherwise Teminor.
                    case "240":
                        if (weightValue< 0)
                        {
                            Status = WeightStatus.OverLoad;
                            break;
                        }
                        if (isNegativeWeight == "1")
                        {
                            Status = WeightStatus.Under;
                        }
                        else
                        if (isOverWeight == "1")
                        {
                            Status = WeightStatus.Ok;
                        }
                        else
                        {
                            Status = WeightStatus.Teminor;
                        }
                        break;
                    // Codes -1 and -2 set OverLoad and Over directly, without looking at the
                    // status byte.
                    case "-1"://over
                        Status = WeightStatus.OverLoad;
                        break;
                    case "-2":// under
                        Status = WeightStatus.Over;
                        break;
                    default:
                        break;
                }

                // Weight is stored for every code that gets this far, including a 240 reading that
                // set OverLoad.
                Weight = weightValue;
            }
            catch (Exception ex)
            {
                LogManager.WriteError(ex, "解析ACSS373数据异常");
                // A decoding failure keeps the previous Weight but marks Status as Exception.
                Status = WeightStatus.Exception;
            }
        }


        public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {
            var result = "";
            var flag = true;

            // The file goes under the application's dll folder. The template's placeholders are
            // {0} port, {1} baud, {2} and {3} the weight log path, and {4} and {5} the printer log
            // path.
            string xmlpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dll\\zkyt\\WintecScalePOS.xml");
            //重量日志与打印机日志
            string weightlog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Logs\zkyt\s373weightlog.log");
            string printlog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Logs\zkyt\s373printerlog.log");

            //配置文件
            string xmlfile = "<?xml version=\"1.0\" encoding=\"utf-8\"?><ScalePOS><!--ScalePOS Model:[S313]|[S343]|[S363] |[S373] |[S318] |[S210] |[S20][SelfPOS][HYD]-- ><Model>S373</Model><!--Scale Parameters--><Parameters><Scale><ScaleModel Format =\"[WintecScale]\">Reserved</ScaleModel><PortName Format=\"|[COM1 to COM8]\">{0}</PortName><BaudRate Format=\"[9600][19200][38400][115200]\">{1}</BaudRate><Parity Format=\"[None][Odd][Even][Mark][Space]\">None</Parity><DataBit Format=\"8\">8</DataBit><StopBit Format=\"1\">1</StopBit><FlowControl Format=\"[None][CTS/RTS][DTR/DSR]\">None</FlowControl><Autolog Format=\"[Enable][Disable]\">Disable</Autolog><logFileName Format=\"{2}\">{3}</logFileName></Scale><POSPrinter><PrinterModel Format=\"[ET80ZKD1][TLD34TO32]\">ET80ZKD1</PrinterModel><PortName Format=\"[USB]|[COM1 to COM8]\">USB</PortName><BaudRate Format=\"[9600][19200][38400][115200]\">38400</BaudRate><Parity Format=\"[None][Odd][Even][Mark][Space]\">None</Parity><DataBit Format=\"8\">8</DataBit><StopBit Format=\"1\">1</StopBit><FlowControl Format=\"[None][CTS/RTS][DTR/DSR]\">None</FlowControl><Auto0D0A Format=\"[Enable][Disable]\">Disable</Auto0D0A><AutoCut Format=\"[Enable][Disable]\">Enable</AutoCut><Autolog Format=\"[Enable][Disable]\">Disable</Autolog><logFileName Format=\"{4}\">{5}</logFileName><AutoCenter30 Format=\"[Enable][Disable]\">Disable</AutoCenter30><AutoCenter40 Format=\"[Enable][Disable]\">Disable</AutoCenter40><PaperWidth Format=\"[80mm][58mm]\">58mm</PaperWidth><BitmapDelay Format=\"[Integer]\">0</BitmapDelay><PrinterStatus Format=\"[Enable][Disable]\">Enable</PrinterStatus></POSPrinter></Parameters></ScalePOS>";
            try
            {
                //替换forent配置文件
                File.WriteAllText(xmlpath, string.Format(xmlfile, portName, baundrate, weightlog, weightlog, printlog, printlog));
                // The tested port and baud are written into the file before the native open, which
                // itself takes fixed arguments. dataBits, stopBits, parity and handshake play no
                // part.
                flag = Pos_ad_dll_zkyt.OpenADCom_stdcall(6, 9600);
                if (!flag)
                {
                    flag = false;
                    result = "连接失败";
                }
                else
                {
                    // A single read decides the result: codes 240, -2 and -1 count as connected,
                    // and anything else as failed.
                    var alluint = GetAllValue();
                    var modelArr = alluint.Split('!');
                    if (modelArr.Length == 0)
                    {
                        flag = false;
                        result = "连接失败";
                    }
                    var first = modelArr[0];
                    if (first == "240" || first == "-2" || first == "-1")
                    {
                        flag = true;
                        result = "连接成功";
                    }
                    else
                    {
                        flag = false;
                        result = "连接失败";
                    }
                }
            }
            catch (Exception ex)
            {
                flag = false;
                LogManager.WriteError(ex, "中科英泰S系列测试连接异常");
                result = "测试连接异常";
            }
            finally
            {
                // Whatever the outcome, the native port is closed, the file is rewritten with COM6
                // at 9600, and the close callback is raised.
                Pos_ad_dll_zkyt.CloseADCom_stdcall();
                File.WriteAllText(xmlpath, string.Format(xmlfile, "COM6", 9600, weightlog, weightlog, printlog, printlog));
                TestConnCloseSuccessAction?.Invoke();
            }


            return Tuple.Create(flag, result);
        }

        public override bool ClearZero()
        {
            // Polling is paused so the zero command does not interleave with a weight read. If
            // StartEngine did not succeed, timer is null and there is no polling to pause.
            timer?.Stop();
            var result = Pos_ad_dll_zkyt.send_zero_stdcall();
            LogManager.WriteLog($"中科英泰S373置零结果<{result}>");
            // Only a native return of 240 counts as success. The raw code is logged either way.
            _clearZeroResult = result == 240;
            timer?.Start();
            return _clearZeroResult;
        }

        public override bool PeelSkin()
        {
            // Polling is paused around the tare call as in ClearZero. A fresh StringBuilder is
            // passed, its contents are never read, and only a return of 240 counts as success.
            timer?.Stop();
            StringBuilder sb = new StringBuilder();
            _peelSkinResult = Pos_ad_dll_zkyt.send_tare_stdcall(sb) == 240;
            timer?.Start();
            return _peelSkinResult;
        }

        public override bool OpenCashBox()
        {
            // Returns true regardless of what the native drawer call does.
            Pos_ad_dll_zkyt.OpenCashDrawerEx_stdcall();
            return true;
        }
    }
}
