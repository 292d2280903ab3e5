/*
 * Wraps one HaimaPay device on a serial port for card and scan payments. Open first closes any
 * current session and checks through UserService whether this pay mode is enabled. It then opens
 * the port with the saved index and port settings and, on success, requests terminal parameters in
 * the background. Device data comes back through HandlerHaimaPayData, which forwards payment
 * results to OnPayResult and stores terminal parameters in ShareData.SchoolTerminalPara. Pay and
 * CancelPay reach the device only while _isOpen is true, and Close saves the device's index for
 * the next Open.
 */
using System;
using System.IO.Ports;
using System.Threading.Tasks;
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Device;
using MiveDor.Cashier.Device.ThridPay;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;

namespace MiveDor.Cashier.Client.Business.Pay
{
    public class HaimaPayManger
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private static readonly HaimaPayManger _instance = new HaimaPayManger();
        private readonly UserService _userService = new UserService();
        private HaimaPay _haimaPay;
        private bool _isOpen;
        /// <summary>
        /// Receives only 刷卡 and 扫码 results; while it is null those results are dropped.
        /// </summary>
        private Action<HaimaPayResult> _onPayResult;

        public Action<HaimaPayResult> OnPayResult
        {
            get { return _onPayResult; }
            set { _onPayResult = value; }
        }

        /// <summary>
        ///     获取唯一实例
        /// </summary>
        public static HaimaPayManger Instance => _instance;

        private void HandlerHaimaPayData(HaimaPayResult option)
        {
            // Null results from the device are ignored.
            if (option == null)
            {
                return;
            }
            switch (option.BusinessType)
            {
                case EnumHmBusinessType.刷卡 or EnumHmBusinessType.扫码:
                    _onPayResult?.Invoke(option);
                    break;
                // Terminal info is stored only when present, so a 获取终端参数 reply with null
                // TerminalInfo keeps the earlier value. Other business types fall through with no
                // effect.
                case EnumHmBusinessType.获取终端参数 when option.TerminalInfo != null:
                    ShareData.SchoolTerminalPara = option.TerminalInfo;
                    break;
            }
        }

        public bool Open()
        {
            // Resets any earlier session first: _isOpen becomes false and the index is saved even
            // if Open then returns false.
            Close();

            if (!_userService.SchoolPayOpen())
            {
                return false;
            }

            // The HaimaPay object is created once and reused across Close/Open cycles.
            if (_haimaPay == null)
            {
                _haimaPay = new HaimaPay();
            }

            _haimaPay.DataCallBack = HandlerHaimaPayData;
            // Restores the index saved by the last Close.
            _haimaPay.Index = _userService.SchoolPayIndex();

            var serialParam = _userService.SchoolPaySerial();
            // With no saved serial settings the port is not opened, and Open returns false because
            // _isOpen is still false.
            if (serialParam != null)
            {
                // Only the baud rate and port name come from settings; 8 data bits, one stop bit
                // and a 20 ms read interval are fixed.
                _isOpen = _haimaPay.Open(new PortParam()
                {
                    ComBaudRate = serialParam.ComBaudRate,
                    PortType = PortType.ComPort8,
                    PortName = serialParam.PortName,
                    ComDataBits = 8,
                    ComStopBits = StopBits.One,
                    ReadIntervalMillisecond = 20
                });

                if (!_isOpen)
                {
                    _logger.Error($"【嗨码】串口参数:{serialParam.ComBaudRate} ，端口:{serialParam.PortName}");
                }

                if (_isOpen)
                {
                    // Runs without being awaited, so Open returns at once. It sends up to three
                    // terminal-parameter requests 3 seconds apart and stops as soon as
                    // ShareData.SchoolTerminalPara is set. Example: a reply to the first request
                    // is seen on the second pass, about 3 s after Open. If a value is already
                    // stored, no request is sent.
                    Task.Run(() =>
                    {
                        for (var i = 0; i < 3; i++)
                        {
                            if (ShareData.SchoolTerminalPara != null)
                            {
                                return;
                            }

                            _haimaPay?.GetTerminalPara();
                            Task.Delay(3 * 1000).Wait();
                        }
                    });
                }
            }

            return _isOpen;
        }

        public void Close()
        {
            if (_haimaPay == null)
            {
                return;
            }

            _isOpen = false;
            _userService.SaveSchoolPayIndex(_haimaPay.Index);
            // The callback is detached before the device is closed, so later device data no longer
            // reaches HandlerHaimaPayData.
            _haimaPay.DataCallBack = null;
            _haimaPay.Close();
        }

        public (bool, ushort) Pay(int money, string traceNo, string traceTime, string goodsInfo)
        {
            // Returns (false, 0) without touching the device when there is no open session.
            if (_haimaPay == null || !_isOpen)
            {
                _logger.Info($"【嗨码】嗨码支付方式状态:{_isOpen}，嗨码支付对象:{_haimaPay?.ToJson()}");
                return (false, 0);
            }

            // A null or empty goodsInfo uses the plain Pay call; otherwise PayHasGoods also sends
            // the goods text.
            if (string.IsNullOrEmpty(goodsInfo))
            {
                return _haimaPay.Pay(money, traceNo, traceTime);
            }
            else
            {
                return _haimaPay.PayHasGoods(money, traceNo, traceTime, goodsInfo);
            }
        }

        public bool CancelPay(ushort index)
        {
            if (_haimaPay == null || !_isOpen)
            {
                _logger.Info($"【嗨码】嗨码支付方式状态:{_isOpen}，嗨码支付对象:{_haimaPay?.ToJson()}");
                return false;
            }

            return _haimaPay.CancelPay(index);
        }

        public void Test()
        {
            // Opens the device with a fixed index and fixed port settings instead of the saved
            // ones, then requests terminal parameters. It leaves _isOpen unchanged, so Pay and
            // CancelPay still follow the state set by Open.
            _haimaPay.Index = 3;
            _haimaPay.Open(new PortParam()
            {
                ComBaudRate = 9600,
                PortType = PortType.ComPort8,
                PortName = "COM3",
                ComDataBits = 8,
                ComStopBits = StopBits.One
            });
            _haimaPay.GetTerminalPara();
        }
    }
}
