/*
 * Defines the common shape of a weighing device driver: the current weight, tare and status, a
 * serial port wrapper, the device configuration and callback delegates that drivers raise when
 * readings change. Concrete drivers implement the start, stop, zero, tare and cash-drawer
 * commands, while the port helpers here open SerialPort with the settings held in
 * CurWeightBalance. CreateBalance builds a driver from a type name by reflection. CurWeightBalance
 * must be set before StartEngine, because drivers read WeightFrequency from it. The timer and
 * _isQuerying fields are shared with drivers that poll on a schedule.
 */
using System;
using System.IO;
using System.Text;
using NLog;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Peripheral.Scale;
using Timer = System.Timers.Timer;

namespace MiveDor.Cashier.Device.Weight
{
    public abstract class BalanceBase
    {
        //NLog
        protected static readonly Logger S_Logger = LogManager.GetCurrentClassLogger();

        public static StringBuilder bs = new StringBuilder(32);

        public int ps1xQueryTimes = 0;
        public int ps1xMaxErrorTimes = 5;


        /// <summary>
        /// Drivers raise this after a connection test finishes; they check for null before calling
        /// it, so it may be left unassigned.
        /// </summary>
        public Action TestConnCloseSuccessAction;
        /// <summary>
        /// 重量状态更新事件
        /// </summary>
        public Action<object, object> ReceiveDataAction;
        /// <summary>
        /// 去皮/总量更新
        /// </summary>
        public Action<object, object, object> ReceiveDataAction_Tare;


        /// <summary>
        /// 清零操作的结果
        /// </summary>
        public bool _clearZeroResult = false;
        /// <summary>
        /// Public mutable result flags; a driver may store the outcome of its last command here, as
        /// one driver's tare command does with _peelSkinResult.
        /// </summary>
        public bool _peelSkinResult = false;
        public bool _openCashBoxResult = false;

        /// <summary>
        /// 同步读取重量的时间控制器
        /// </summary>
        public Timer timer;


        /// <summary>
        /// 是否正在取秤
        /// </summary>
        public bool _isQuerying = false;


        /// <summary>
        /// 前台回调接口
        /// </summary>
        public Action<Tuple<WeightStatus, decimal>> GetDataAction;



        #region 属性
        /// <summary>
        /// Last weight reported by the driver; drivers overwrite it on each reading, and some reset
        /// it to 0 on an error reading.
        /// </summary>
        private decimal weight = 0.00m;
        public decimal Weight
        {
            get { return weight; }
            set { weight = value; }
        }
        /// <summary>
        /// Tare as last reported by the device; only drivers that decode tare from their data
        /// frames write it.
        /// </summary>
        private decimal tweight = 0.00m;
        public decimal TWeight
        {
            get { return tweight; }
            set { tweight = value; }
        }

        /// <summary>
        /// Current reading state; drivers set it from each frame or return code and pass it out
        /// together with Weight through the callbacks.
        /// </summary>
        public WeightStatus Status { get; set; }

        /// <summary>
        /// Used by OpenPort, Send and ClosePort; ClosePort sets it to null, so it must be assigned
        /// again before OpenPort or Send is used.
        /// </summary>
        public SerialPortExtension SerialPort { get; set; }

        public WeightBalance CurWeightBalance { get; set; }

        #endregion



        /// <summary>
        /// Starts reading from the device; the pair is the success flag and a message for display.
        /// </summary>
        public abstract Tuple<bool, string> StartEngine();

        public abstract Tuple<bool, string> CloseEngine();

        #region 与硬件直接交互

        /// <summary>
        /// 清零
        /// </summary>
        /// <returns></returns>
        public abstract bool ClearZero();

        /// <summary>
        /// 去皮
        /// </summary>
        /// <returns></returns>
        public abstract bool PeelSkin();

        /// <summary>
        /// 打开钱箱
        /// </summary>
        /// <returns></returns>
        public abstract bool OpenCashBox();



        #endregion 


        #region 秤体基础方法，底层基于SerialPort已经封装好了。

        /// <summary>
        /// 关闭秤体
        /// </summary>
        /// <returns></returns>
        public virtual void ClosePort()
        {
            // Requires SerialPort to be set; after closing, the reference is dropped and the
            // calling thread blocks 200 ms before returning.
            SerialPort.Close();
            SerialPort = null;
            System.Threading.Thread.Sleep(200);
        }

        /// <summary>
        /// 打开秤体
        /// </summary>
        /// <returns></returns>
        public virtual bool OpenPort()
        {
            // Opens with the port name, baud rate, data bits, stop bits and parity from
            // CurWeightBalance.WeightComInfo and the handshake from CurWeightBalance itself, so
            // both SerialPort and CurWeightBalance must be non-null.
            return SerialPort.Open(CurWeightBalance.WeightComInfo.PortName, CurWeightBalance.WeightComInfo.baundRate, CurWeightBalance.WeightComInfo.dataBits
                                                     , CurWeightBalance.WeightComInfo.stopBits, CurWeightBalance.WeightComInfo.parity, CurWeightBalance.Handshake);
        }

        /// <summary>
        /// 直接往硬件发送字节
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public virtual bool Send(byte[] bytes)
        {
             return SerialPort.Send(bytes);
        }

        /// <summary>
        /// 测试端口连接是否正常
        /// </summary>
        /// <param name="portName">端口名称</param>
        /// <returns>Item1：状态；Item2：消息</returns>
        public virtual Tuple<bool, string> TestConn(string portName, int baundrate = 9600, int dataBits = 8, int stopBits = 1, int parity = 0, string handshake = "None")
        {

            // The default test reports success with an empty message without touching any port;
            // drivers that can probe the device override it.
            return Tuple.Create(true, "");

        }
        #endregion

        #region 构建


        /// <summary>
        /// 创建计价设备
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public static BalanceBase CreateBalance(string name)
        {

            // Resolves the driver by its simple class name inside this namespace, e.g.
            // "QiHuaScale" becomes "MiveDor.Cashier.Device.Weight.QiHuaScale". Type.GetType
            // without an assembly name searches only the calling assembly and the core library, so
            // the driver must live in this assembly, have a public parameterless constructor and
            // derive from BalanceBase, or the cast fails.
            var type = Type.GetType(@"MiveDor.Cashier.Device.Weight" + "." + name);
            ValidationUtil.RequireNotNull(type, "暂不支持此设备:" + name);
            return (BalanceBase)Activator.CreateInstance(type);
        }
        #endregion

        /// <summary>
        /// 返回当前值的json格式（用于查询函数）
        /// </summary>
        /// <returns></returns>
        public virtual string GetAllValue()
        {
            // Returns an empty string unless a driver overrides it to report its values.
            return "";

        }

    }
}
