/*
 * Drives a pricing scale through native functions in ImportDLL instead of SerialPort. StartEngine
 * only starts a timer; each tick reads one sample into a 32-byte buffer, maps the return code and
 * status byte to Status and Weight, and raises ReceiveDataAction. Zero and tare stop that timer
 * around their native call, so no new polling read starts while the command runs. OpenPort and
 * TestConn query the native library directly and do not use the configured port settings.
 */
using System;
using System.Text;
using System.Timers;
using MiveDor.Cashier.Common.Global;
using ImportDLL = MiveDor.Cashier.DLL.ImportDLL;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Logging;
using Timer = System.Timers.Timer;

namespace MiveDor.Cashier.Device.Weight
{
	public class TuoLiD_ACS_SY : BalanceBase
	{
		//NLog
		private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

		//接口返回码
		private const int ResOk = 240;
		/// <summary>
		/// Overload and underload codes; TestConn counts both, along with ResOk, as a live
		/// connection, and any other code is an error.
		/// </summary>
		private const int ResTooWeight = -2;
		private const int ResLessConfig = -1;

		//状态字节标记位
		private const byte StableFlag = 0x01;
		/// <summary>
		/// Bits of the status byte in buffer[0]; e.g. 0x05 means stable, not at zero, with tare.
		/// </summary>
		private const byte ZeroFlag = 0x02;
		private const byte NetFlag = 0x04;

		/// <summary>
		/// 置零
		/// </summary>
		/// <returns>是否成功</returns>
		public override bool ClearZero()
		{
			// Requires the timer that StartEngine creates. Polling stops during the native zero
			// call and restarts afterwards whatever the result; success means the call returned
			// ResOk.
			timer.Stop();
			var res = ImportDLL.Pos_ad_dll_tuoliduo.send_zero();
			LogManager.WriteLog(String.Format("托利多(ACS-SY(VIVA))计价秤置零结果<{0}>", res));

			timer.Start();
			return res == ResOk;
		}


		/// <summary>
		///  关闭秤体
		/// </summary>
		/// <returns></returns>
		public override Tuple<bool, string> CloseEngine()
		{
			// The timer is stopped but kept; true is returned whether or not a timer existed.
			if (timer != null)
			{
				timer.Stop();
			}
			return Tuple.Create(true, "");
		}


		/// <summary>
		/// 打开钱箱
		/// </summary>
		/// <returns></returns>
		public override bool OpenCashBox()
		{
			// This native call reports success with 1, not with ResOk as the reads do.
			return ImportDLL.Pos_ad_dll_tuoliduo.OpenCashDrawerEx() == 1;
		}

		/// <summary>
		/// 去皮
		/// </summary>
		/// <returns>去皮是否成功</returns>
		public override bool PeelSkin()
		{
			timer.Stop();
			// Uses the same stop-and-restart pattern as ClearZero; the outcome is also kept in
			// _peelSkinResult.
			int res = ImportDLL.Pos_ad_dll_tuoliduo.clear_tare(new StringBuilder());
			_peelSkinResult = res == ResOk ? true : false;

		    timer.Start();
		    return _peelSkinResult;
		}

		/// <summary>
		/// 启动秤体
		/// </summary>
		/// <returns></returns>
		public override Tuple<bool, string> StartEngine()
		{
			// Builds a new timer with the WeightFrequency interval and starts it without opening
			// or probing the device, so it reports success as soon as the timer is running.
			timer = new Timer();
			timer.Interval = CurWeightBalance.WeightFrequency;

			timer.Elapsed += TimerQueryWeight;
			timer.Start();
			return Tuple.Create(true, "托利多(ACS-SY(VIVA))计价秤");
		}

		//定时取秤重
		private void TimerQueryWeight(object sender, ElapsedEventArgs e)
		{
			try
			{
				// Receives the status byte followed by the weight text.
				byte[] buffer = new Byte[32];

				int result = ImportDLL.Pos_ad_dll_tuoliduo.read_standard_stdcall(buffer);
				String statusStr = "";
				// Overload and underload set the weight to 0, so listeners do not get an old
				// reading together with those statuses.
				if (result == ResTooWeight)//过载
				{
					Status = WeightStatus.Overload;
					Weight = 0.000M;
					statusStr = "过载";
				}
				else if (result == ResLessConfig
					)//欠
				{
					Status =WeightStatus.Lack;
					Weight = 0.000M;
					statusStr = "欠载";
				}
				else if (result == ResOk)
				{
					// The status byte is read only on ResOk; e.g. 0x02 has the stable bit clear,
					// so Status is Dynamic, with text for zero and no tare.
					byte status = buffer[0];
					if ((status & StableFlag) == StableFlag)
					{
						Status =  WeightStatus.Stable;
						statusStr += "稳定";
					}
					else
					{
						Status =  WeightStatus.Dynamic;
						statusStr += "动态";
					}

					// The zero and tare branches only add to the status text; Status keeps the
					// value set from the stability flag.
					if ((status & ZeroFlag) == ZeroFlag)//零位
					{
						statusStr += "零位";
					}
					else
					{
						statusStr += "非零位";
					}

					if ((status & NetFlag) == NetFlag)
					{
						statusStr += "有皮重";
					}
					else
					{
						statusStr += "无皮重";
					}
					// The weight is the first 7 characters of the text after the status byte,
					// decoded with the system default code page and converted by GetDecimal.
					Weight = Encoding.Default.GetString(buffer, 1, buffer.Length - 1).Substring(0, 7).GetDecimal();
				}
				else
				{
					// Any other code gives Error with weight 0 and leaves statusStr empty, so no
					// debug line is written.
					Status =  WeightStatus.Error;
					Weight = 0.000M;
				}

				if (!string.IsNullOrEmpty(statusStr))
				{
				    // The template placeholder receives the status text, not the weight.
				    _logger.Debug("托利多(ACS-SY(VIVA))计价秤读到重量：{weight}", statusStr);
				}
			}
			catch (Exception ex)
			{
				// Exceptions from the native read or the conversion set Error and weight 0, and
				// the callback below still fires.
				LogManager.WriteError(ex,"取重异常");
				Status =  WeightStatus.Error;
				Weight = 0.000M;
			}
			// Raised on every tick with the final Status and Weight, error ticks included.
			if (ReceiveDataAction != null)
			{
				ReceiveDataAction(Status, Weight);
			}
		}

		/// <summary>
		/// 打开端口
		/// </summary>
		/// <returns></returns>
		public override bool OpenPort()
		{
			// Reads the base information into a new empty StringBuilder; no port name or settings
			// are passed.
			var result = ImportDLL.Pos_ad_dll_tuoliduo.read_baseinfo(new StringBuilder());
			LogManager.WriteLog(String.Format("托利多(ACS-SY(VIVA))计价秤秤启动读取量程信息返回结果:{0}", result));
			// This returns true only when the read gives ResOk.
			return result == ResOk;
		}

		/// <summary>
		/// Ignores every port argument and takes one native reading; overload, underload and OK all
		/// count as connected. The message shows the buffer text after the status byte with nulls
		/// and spaces trimmed, and TestConnCloseSuccessAction fires on both outcomes.
		/// </summary>
		public override Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
		{
			byte[] buffer = new Byte[32];
			int result = ImportDLL.Pos_ad_dll_tuoliduo.read_standard_stdcall(buffer);
			LogManager.WriteLog(String.Format("托利多(ACS-SY(VIVA))计价秤秤启动读取量程信息返回结果:{0}", result));

			LogManager.WriteLog("托利多(ACS-SY(VIVA))计价秤秤启动读取量返回结果:"+Encoding.Default.GetString(buffer));
			var msg = "";
			bool isSucess = false;
			if (result == ResTooWeight || result == ResLessConfig || result == ResOk)
			{
			    msg = String.Format("连接成功！重量{0}", Encoding.Default.GetString(buffer, 1, buffer.Length - 1).Trim('\0', ' '));
				isSucess = true;
			}
			else
			{
				msg = "连接失败！";
				isSucess = false;
			}

			if (TestConnCloseSuccessAction != null)
			{
				TestConnCloseSuccessAction();
			}

			return Tuple.Create(isSucess, msg);
		}
	}
}
