/*
 * Implements PricingScale on top of the ZQEB.ZQEBSdk native functions. Connect and disconnect go
 * through the base class's OpenSafe and CloseSafe, weight reads go through GetWeightInternal, and
 * zero and tare run only while the port is open. SDK return codes pass through CheckSdkResult,
 * which logs any code other than 1 with a message chosen by the code; those codes are logged, not
 * thrown.
 */
using System;
using NLog;
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Device.Weight
{
	public class YaoHuaPricingScale: PricingScale
	{
		private static readonly Logger s_logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Only 1 is success; -1, -2 and -3 get specific log messages, and any other value is
		/// logged as a general error.
		/// </summary>
		private const int CodeOk = 1;
		private const int CodePortError = -1;
		private const int CodeReadDataError = -2;
		private const int CodeDataWrong = -3;
		private const uint StableBit = 0x08;//状态数据字节第4位：0x8为稳定标记位，0为不稳定标记位



		/// <summary>
		/// 打开端口
		/// 并重写操作保证线程安全
		/// </summary>
		/// <returns></returns>
		protected override bool OpenCustom(PortParam portParam)
		{
			return OpenSafe(() =>
			                 	{
			                 		// The port parameters are logged as JSON first; the SDK
			                 		// receives only the port name and baud rate, and the open
			                 		// succeeds only when it returns 1.
			                 		s_logger.Info("打开端口参数：" + JsonConvert.SerializeObject(portParam));
			                 		var result = ZQEB.ZQEBSdk.EB_Connect(portParam.PortName, portParam.ComBaudRate);
			                 		CheckSdkResult(result,"EB_Connect");
			                 		return result == CodeOk;
			                 	});
		}

		/// <summary>
		/// 关闭端口
		/// 并重写操作保证线程安全
		/// </summary>
		protected override void CloseCustom()
		{
			// CloseSafe runs the disconnect only while IsOpen is still true; the base Close clears
			// the flag after this returns.
			CloseSafe(() => InvokeSdk(() => ZQEB.ZQEBSdk.EB_Disconnect(),"EB_Disconnect"));
		}

		protected override WeightData GetWeightInternal()
		{
			byte[] bcurweight = new byte[16];
			// The second argument is null; the return code also serves as the status value tested
			// against StableBit below.
			int nResult = ZQEB.ZQEBSdk.EB_GetWeight2(bcurweight, null);
			if (s_logger.IsTraceEnabled)
			{
				s_logger.Trace(string.Format("调用接口EB_GetWeight2返回：{0}", nResult));
			}

			var data = new WeightData();
			
			// All 16 bytes are decoded, including any trailing zero bytes, before the text is
			// checked.
			string weightStr = System.Text.Encoding.UTF8.GetString(bcurweight);
			if (s_logger.IsTraceEnabled)
			{
				s_logger.Trace("读取到重量字符串：[" + weightStr + "]");
			}

			//返回的重量字符串可能带kg单位，需去掉
			if(weightStr.IsNullOrEmpty())
			{
				data.Weight = 0.0M;
				data.Status = WeightStatus.Error;
			}
			else
			{
				// Lower-casing first lets both "kg" and "KG" be removed, e.g. " 1.250KG" becomes
				// "1.250"; 0.0M is passed to ToDecimal as its default.
				decimal weightValue = weightStr.Trim().ToLower().Replace("kg", "").ToDecimal(0.0M);
				// Example: nResult 9 has bit 0x08 set and gives Stable, 1 gives Dynamic, and -2
				// gives Error.
				data.Weight = weightValue;
				// A negative return code is an Error; otherwise with 0x08 set the reading is Stable, else Dynamic.
				data.Status = nResult < 0 ? WeightStatus.Error : ((nResult & StableBit) == StableBit ? WeightStatus.Stable : WeightStatus.Dynamic);
			}

			return data;
		}

		/// <summary>
		/// 秤体清零（公斤数清0，保留皮重）
		/// 并重写操作保证线程安全
		/// </summary>
		public override void SetZero()
		{
			// Skipped without an error when the port is closed; the SDK result is only logged.
			OperateOnOpen(() =>
			              	{
								var result = InvokeSdk(() => ZQEB.ZQEBSdk.EB_SetZero(),"EB_SetZero");
			              	}
			              );
		}

		/// <summary>
		/// 秤体去皮(去皮重)
		/// 并重写操作保证线程安全
		/// </summary>
		/// <returns></returns>
		public override void Tare()
		{
			OperateOnOpen(() =>
			              	{
								var result = InvokeSdk(() => ZQEB.ZQEBSdk.EB_SetNetWeight(),"EB_SetNetWeight");
			              	}
				);
		}

		//调用sdk接口的统一方法
		private int InvokeSdk(Func<int> func,string apiName)
		{
			// Runs the call, logs its code at debug level, passes it to CheckSdkResult for failure
			// logging and returns the raw code.
			var result = func.Invoke();
			if(s_logger.IsDebugEnabled)
			{
				s_logger.Debug(string.Format("调用接口{0}返回：{1}",apiName,result));
			}
			CheckSdkResult(result, apiName);
			return result;
		}

		//检查sdk的返回结果，如果出错则记录
		private void CheckSdkResult(int sdkResult, string apiName)
		{
			if (IsError(sdkResult))
			{
				switch (sdkResult)
				{
					case CodePortError:
						s_logger.Error(string.Format("调用{0}接口发生了端口错误({1})", apiName, sdkResult));
						break;
					case CodeReadDataError:
						s_logger.Error(string.Format("调用{0}接口端口数据读取发生错误({1})", apiName, sdkResult));
						break;
					case CodeDataWrong:
						s_logger.Error(string.Format("调用{0}接口读取到了错误的数据({1})", apiName, sdkResult));
						break;
					default:
						s_logger.Error(string.Format("调用{0}接口发生错误({1})", apiName, sdkResult));
						break;
				}
			}
		}

		//sdk操作是否出错
		private static bool IsError(int sdkResult)
		{
			// Only exactly 1 counts as success; 0 and any positive code other than 1 are errors
			// too.
			return sdkResult != CodeOk;
		}

		//sdk操作是否成功
		private static bool IsOK(int sdkResult)
		{
			return !IsError(sdkResult);
		}
	}
}
