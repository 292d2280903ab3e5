/*
 * Drives a scale through native functions in DLL.ImportDLL instead of the base class Transport.
 * Opening and closing only write log lines; zero and tare call native commands and log whether
 * they returned the success code. GetWeight reads a raw buffer from the driver and parses it,
 * taking the status from a flag bit in the buffer or from the driver's return code.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using System;
using System.Text;

namespace MiveDor.Cashier.Device.Weight.Scale.PricingScales
{
    /// <summary>
    /// 托利多Fresh Start (IXD3.1)
    /// </summary>
    public class TuoLiDFreshStarScale : TransportPricingScale
    {
        /// <summary>
        /// 数据项长度
        /// </summary>
        private static  int ItemLength = 16;
        private static bool GetWeightBefore=false;

        /// <summary>
        /// 函数返回成功
        /// </summary>
        private static readonly byte Successed = 0XF0;

        /// <summary>
        /// 置零命令
        /// </summary>

        public override void SetZero()
        {
            // Success means the native result equals 0xF0; the outcome is only logged, not
            // returned to the caller.
            var ret= DLL.ImportDLL.Pos_ad_dll_tuoliduo_FreshStar.send_zero_stdcall();
            bool re= ret == Successed ? true : false;
            RecordLog($"置零结果<{re}>");

        }

        public override void Tare()
        {
       
            // The native call gets a fresh 10-byte buffer whose contents are not read back.
            var ret = DLL.ImportDLL.Pos_ad_dll_tuoliduo_FreshStar.clear_tare_stdcall(new byte[10]);
            bool re = ret == Successed ? true : false;
            RecordLog($"去皮结果<{re}>");
            
        }

        /// <summary>
        /// 打开透传串口
        /// </summary>
        /// <param name="portParam"></param>
        /// <returns></returns>
        protected override bool OpenCustom(Transport.Model.PortParam portParam)
        {
            // No port or handle is opened here; the method logs and returns true.
            RecordLog("启动状态");
            return true;
        }
    
     
        /// <summary>
        /// A closed scale returns Error without touching the driver; otherwise the driver is read
        /// through ResolveWeightData, which ignores its argument, hence the null.
        /// </summary>
        public override WeightData GetWeight()
        {
            if (!IsOpen)
            {
                RecordLog("端口未打开，返回空重量");
                return WeightData.Error;
            }
            if (GetWeightBefore)
            {
                if (!Open())
                {
                    RecordLog("获取重量前 获取设备传感器信息失败");
                    return WeightData.Error;
                }
                GetWeightBefore = true;
            }

            return ResolveWeightData(null);
        }

        public override WeightData ResolveWeightData(byte[] weightDataBytes)
        {
            try
            {
                // Item1 is the native return code and Item2 the 32-byte buffer the driver filled.
                var ret = GetAllValue();
                if (ret.Item2.IsNullOrEmpty())
                {
                    GetWeightBefore = false;
                    RecordLog($"未读取任何重量数据");
                    return WeightData.Error;
                }
                var dataArray= ret.Item2;
                var value =ret.Item1;
                return ParseFreshWayData(dataArray, value);
           }
            catch(Exception ex)
            {
                // Any exception from the native call or from parsing is logged by message and
                // becomes Error.
                RecordLog($"解析重量异常{ex.Message}");
                return WeightData.Error;
            }
        }
        public WeightData ParseFreshWayData(byte[] dataArray, int ret)
        {
            // Fewer than 16 bytes give Error; the 32-byte buffer from GetAllValue passes this
            // check.
            if (dataArray.Length < ItemLength)
                return WeightData.Error;
            // Bit 0 of the first byte chooses between the Stable branch and the return-code branch
            // below.
            byte MotionFlag = (byte)(dataArray[0] & 0X01);
            bool isMotion = (MotionFlag == 0X01);
            WeightStatus status;
            decimal weight = 0.00M;
            // Bytes 1 to 7 are decoded with Encoding.Default as the weight text, then rounded by
            // NumberUtil.RoundFixed to 3 places.
            weight = StringUtils.GetDecimal(Encoding.Default.GetString(dataArray, 1, 7));
            weight = NumberUtil.RoundFixed(weight, 3);
            if (isMotion)
                status = WeightStatus.Stable;
            else
            {
                // With bit 0 clear, the return code picks the status: -1 Overload, -2 Underload,
                // any other value Normal.
                if (ret == -1)
                    status = WeightStatus.Overload;
                else if (ret == -2)
                    status = WeightStatus.Underload;
                else
                    status = WeightStatus.Normal;
            }
            return new WeightData { Status = status, Weight = weight };
        }

        protected override void CloseCustom()
        {
            RecordLog("关闭重量读取");
        }

        public bool Open()
        {
            return true;
        }
    public Tuple<int,byte[]> GetAllValue()
        {
            // The buffer is twice ItemLength, 32 bytes, and is filled by the native read.
            byte[] dataArray = new byte[ItemLength * 2];
            var ret = DLL.ImportDLL.Pos_ad_dll_tuoliduo_FreshStar.read_standard_stdcall(dataArray);
            return new Tuple<int, byte[]>(ret,dataArray);
        }

        public void RecordLog(string msg)
        {
            LogManager.WriteLog ("托利多秤FreshStart"+msg);
        }
    }
}
