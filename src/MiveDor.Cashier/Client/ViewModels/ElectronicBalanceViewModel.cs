/*
 * Manages the pricing scale settings screen. The selectable models are every concrete PricingScale
 * subclass with a parameterless constructor in that class's assembly, and the local serial ports
 * are listed alongside them. The chosen model, port and baud rate are saved as JSON under one
 * config key. Both SaveScaleSetting and, after login, ApplySavedScale first detach the scale from
 * the payment view model and close the scale already open. Each then opens the selected model
 * through OpenScale and hands it to the payment view model. The open scale is held in a static
 * field, so both paths replace the same single device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Weight;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 电子计价秤设置：选择秤型号、串口和波特率，保存后打开秤并交给收银页读取重量
    /// </summary>
    public class ElectronicBalanceViewModel : MiveDorViewModelBase
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 计价秤设置的保存键
        /// </summary>
        private const string ScaleConfigKey = "pricingScaleSetting";

        private readonly DictionaryService _dictionaryService = new DictionaryService();
        private readonly PayMentViewModel _payMentViewModel;
        /// <summary>
        /// 已打开的计价秤（登录后按保存的设置打开，或在设置页保存时打开）
        /// </summary>
        private static PricingScale _openedScale;

        public ElectronicBalanceViewModel(PayMentViewModel payMentViewModel)
        {
            _payMentViewModel = payMentViewModel;
            // The type name serves both as the displayed choice and as the saved value. The
            // parameterless-constructor filter matters because OpenScale creates the scale with
            // Activator.CreateInstance.
            ScaleTypes = typeof(PricingScale).Assembly.GetTypes()
                .Where(o => typeof(PricingScale).IsAssignableFrom(o) && !o.IsAbstract && o.GetConstructor(Type.EmptyTypes) != null)
                .Select(o => o.Name)
                .OrderBy(o => o)
                .ToList();
        }

        /// <summary>
        /// 可选的秤型号
        /// </summary>
        public List<string> ScaleTypes { get; }

        /// <summary>
        /// 可选串口
        /// </summary>
        public ObservableCollection<string> PortNames { get; } = new ObservableCollection<string>();

        /// <summary>
        /// 可选波特率
        /// </summary>
        public List<int> BaudRates { get; } = new List<int> { 2400, 4800, 9600, 19200, 38400, 115200 };

        private bool _isEnabled;

        /// <summary>
        /// 是否使用计价秤
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        private string _selectedScaleType;

        public string SelectedScaleType
        {
            get { return _selectedScaleType; }
            set { SetProperty(ref _selectedScaleType, value); }
        }

        private string _portName;

        public string PortName
        {
            get { return _portName; }
            set { SetProperty(ref _portName, value); }
        }

        /// <summary>
        /// 9600 is also the fallback InitData uses when a saved baud rate is 0 or negative.
        /// </summary>
        private int _baudRate = 9600;

        public int BaudRate
        {
            get { return _baudRate; }
            set { SetProperty(ref _baudRate, value); }
        }

        /// <summary>
        /// 读取本机串口和已保存的设置
        /// </summary>
        public override void InitData()
        {
            PortNames.Clear();
            // The ports are sorted as strings, so COM10 comes before COM2.
            foreach (var port in SerialPort.GetPortNames().OrderBy(o => o))
            {
                PortNames.Add(port);
            }

            // With nothing saved, the screen shows the scale disabled, the first model, the first
            // port and 9600. If ScaleTypes or PortNames is empty, the matching choice is null.
            var setting = _dictionaryService.GetConfigModel<ScaleSetting>(ScaleConfigKey) ?? new ScaleSetting();
            IsEnabled = setting.IsEnabled;
            SelectedScaleType = setting.ScaleType ?? ScaleTypes.FirstOrDefault();
            PortName = setting.PortName ?? PortNames.FirstOrDefault();
            BaudRate = setting.BaudRate > 0 ? setting.BaudRate : 9600;
        }

        /// <summary>
        /// 保存设置；启用时打开秤，收银页开始读取重量
        /// </summary>
        public void SaveScaleSetting()
        {
            // The settings are saved before any connection attempt, so the chosen values are kept
            // even when opening the port fails below.
            _dictionaryService.SaveConfigJson(ScaleConfigKey, new ScaleSetting
            {
                IsEnabled = IsEnabled,
                ScaleType = SelectedScaleType,
                PortName = PortName,
                BaudRate = BaudRate
            });

            // The payment view model is detached and the old scale closed and cleared before any
            // early return. As a result, no closed device stays attached on any of the paths that
            // follow.
            _payMentViewModel.SetPricingScale(null);
            _openedScale?.Close();
            _openedScale = null;
            if (!IsEnabled)
            {
                Toast.Show("计价秤设置已保存");
                return;
            }

            // The lookup is by simple type name over the whole assembly and takes the first match.
            var scaleType = typeof(PricingScale).Assembly.GetTypes().FirstOrDefault(o => o.Name == SelectedScaleType);
            if (scaleType == null || string.IsNullOrEmpty(PortName))
            {
                Toast.Show("请选择秤型号和串口");
                return;
            }

            var scale = OpenScale(scaleType, PortName, BaudRate);
            if (scale == null)
            {
                Toast.Show("计价秤连接失败，请检查串口设置");
                return;
            }

            _openedScale = scale;
            _payMentViewModel.SetPricingScale(scale);
            Toast.Show("计价秤已连接");
        }

        /// <summary>
        /// 登录后打开保存的计价秤（与保存设置时一样），收银页开始读取重量
        /// </summary>
        public static void ApplySavedScale()
        {
            // With no saved setting, the method returns without touching the current scale.
            // Otherwise the current scale is always closed, even when the saved setting is
            // disabled.
            var setting = new DictionaryService().GetConfigModel<ScaleSetting>(ScaleConfigKey);
            if (setting == null)
            {
                return;
            }

            // PayMentViewModel may be null here. In that case a scale that opens is still kept in
            // _openedScale but is not attached to any payment view model.
            var payMentViewModel = Pos.Instance.PayMentViewModel;
            payMentViewModel?.SetPricingScale(null);
            _openedScale?.Close();
            _openedScale = null;
            var scaleType = typeof(PricingScale).Assembly.GetTypes().FirstOrDefault(o => o.Name == setting.ScaleType);
            if (!setting.IsEnabled || scaleType == null || string.IsNullOrEmpty(setting.PortName))
            {
                return;
            }

            _openedScale = OpenScale(scaleType, setting.PortName, setting.BaudRate);
            if (_openedScale != null)
            {
                payMentViewModel?.SetPricingScale(_openedScale);
            }
        }

        /// <summary>
        /// 创建该型号的秤并打开串口，打开失败时返回null
        /// </summary>
        private static PricingScale OpenScale(Type scaleType, string portName, int baudRate)
        {
            // scaleType must derive from PricingScale and have a parameterless constructor, or
            // this cast or the creation fails.
            var scale = (PricingScale)Activator.CreateInstance(scaleType);
            // The serial framing is fixed at 8 data bits, no parity and one stop bit. Only the
            // port and baud rate come from the settings.
            if (!scale.Open(new PortParam { PortType = PortType.SerialPort, PortName = portName, ComBaudRate = baudRate, ComParity = Parity.None, ComDataBits = 8, ComStopBits = StopBits.One }))
            {
                _logger.Warn($"计价秤打开失败：{scaleType.Name}，{portName}，{baudRate}");
                // Callers treat null as "no scale", so a failed open leaves _openedScale null.
                return null;
            }

            return scale;
        }

        /// <summary>
        /// 计价秤设置
        /// </summary>
        private class ScaleSetting
        {
            public bool IsEnabled { get; set; }

            public string ScaleType { get; set; }

            public string PortName { get; set; }

            public int BaudRate { get; set; }
        }
    }
}
