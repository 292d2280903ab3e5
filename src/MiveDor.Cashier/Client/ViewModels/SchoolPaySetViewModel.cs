/*
 * Edits the campus card reader's connection settings and applies them immediately. The constructor
 * lists this machine's serial ports sorted by name and loads the saved setting, falling back to
 * the first port and 9600 baud. Saving writes the setting, clears cached terminal parameters,
 * reopens the reader and publishes SchoolPayParaChangeEvent, whether or not the reader opened.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using Prism.Commands;
using Prism.Events;
using MiveDor.Cashier.Client.Business.Pay;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.Context;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 校园通设置：校园卡读卡器的连接方式（USB或RS232）、串口和波特率，保存后重新打开读卡器
    /// </summary>
    public class SchoolPaySetViewModel : MiveDorViewModelBase
    {
        private readonly UserService _userService = new UserService();
        private readonly IEventAggregator _eventAggregator;

        public SchoolPaySetViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            SaveCommand = new DelegateCommand(Save);
            BaudRates = InitBaunds();
            foreach (var port in SerialPort.GetPortNames().OrderBy(o => o))
            {
                PortNames.Add(port);
            }

            var serial = _userService.SchoolPaySerial();
            // With no saved setting, IsUsb is false, so RS232 is the default.
            IsUsb = serial?.PortType == PortType.Usb;
            PortName = serial?.PortName ?? PortNames.FirstOrDefault();
            // A saved baud rate of zero or less is treated as unset: a saved 0 shows 9600, while a
            // saved 115200 is kept.
            BaudRate = serial != null && serial.ComBaudRate > 0 ? serial.ComBaudRate : 9600;
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public DelegateCommand SaveCommand { get; }

        /// <summary>
        /// 可选串口
        /// </summary>
        public ObservableCollection<string> PortNames { get; } = new ObservableCollection<string>();

        /// <summary>
        /// 可选波特率
        /// </summary>
        public List<int> BaudRates { get; }

        private bool _isUsb;

        /// <summary>
        /// 读卡器以USB连接（否则为RS232）
        /// </summary>
        public bool IsUsb
        {
            get { return _isUsb; }
            set { SetProperty(ref _isUsb, value); }
        }

        private string _portName;

        public string PortName
        {
            get { return _portName; }
            set { SetProperty(ref _portName, value); }
        }

        private int _baudRate;

        public int BaudRate
        {
            get { return _baudRate; }
            set { SetProperty(ref _baudRate, value); }
        }

        private void Save()
        {
            // A port name is required even when USB is chosen; with no serial ports on the machine
            // and none saved, PortName is null and saving is refused.
            if (string.IsNullOrEmpty(PortName))
            {
                Toast.Show("请选择串口");
                return;
            }

            // The setting is saved either way; the message only reports whether the reader opened.
            Toast.Show(SaveSerial() ? "校园通读卡器已连接" : "校园通设置已保存");
        }

        /// <summary>
        /// 保存串口设置，清掉已读的终端参数后重新打开读卡器，硬件设置页随之显示新的串口
        /// </summary>
        /// <returns>读卡器是否已打开</returns>
        public bool SaveSerial()
        {
            _userService.SaveSchoolPaySerial(new PortParam
            {
                PortType = IsUsb ? PortType.Usb : PortType.SerialPort,
                PortName = PortName,
                ComBaudRate = BaudRate
            });
            ShareData.SchoolTerminalPara = null;
            var opened = HaimaPayManger.Instance.Open();
            // Published after Open, so listeners see the new setting even when the reader failed
            // to open.
            _eventAggregator.GetEvent<SchoolPayParaChangeEvent>().Publish();
            return opened;
        }
    }
}
