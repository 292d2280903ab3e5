/*
 * Manages one overlay device. Start reads the stored config, or the default when none is stored,
 * and builds and opens a device for the configured brand only when it is enabled. Stop closes the
 * device and drops it. The display methods send text through the current device and return
 * silently when there is none or it is closed, so callers need not check state first.
 */
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Device.OSD;
using MiveDor.Cashier.Device.OSD.Model;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Service.Sys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MiveDor.Cashier.Service.Peripheral.OSD
{
    /// <summary>
    /// 叠加器（OSD）设备管理器：按配置连接叠加器，把收银过程中的文字、分栏内容送到叠加器显示。
    /// 未开启或未连接时，显示请求被忽略。
    /// </summary>
    public class OsdDeviceManager : IServiceManager
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 叠加器配置在本地配置表中的键
        /// </summary>
        public const string ConfigKey = "OsdConfig";

        private readonly DictionaryService _dictionaryService = new DictionaryService();
        /// <summary>
        /// Set only by Start when enabled and cleared by Stop; the display methods treat null as
        /// not connected.
        /// </summary>
        private IOsdDevice _device;

        public ServiceStatus Status { get; private set; } = ServiceStatus.Stopped;

        /// <summary>
        /// 当前叠加器配置
        /// </summary>
        public OsdConfig Config { get; private set; }

        public void Start(Action onStarted)
        {
            Status = ServiceStatus.Starting;
            try
            {
                Config = _dictionaryService.GetConfigModel<OsdConfig>(ConfigKey) ?? OsdConfig.Default;
                if (Config.IsEnabled)
                {
                    _device = OsdDeviceFactory.CreateOsdDevice(Config.Brand);
                    _device.Config = Config;
                    _device.Start(null);
                    // A MaxLines of zero or less leaves the device's own line count unchanged.
                    if (Config.MaxLines > 0)
                    {
                        _device.SetLines(Config.MaxLines);
                    }
                }
                else
                {
                    _logger.Info("叠加器未开启");
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "启动叠加器出错");
            }
            // Status reaches Started even after an exception, so a failed device leaves the
            // manager started but with display calls doing nothing.
            Status = ServiceStatus.Started;
            onStarted?.Invoke();
        }

        public void Stop(Action onStopped)
        {
            Status = ServiceStatus.Stopping;
            try
            {
                if (_device != null && _device.IsOpen)
                {
                    _device.Stop(null);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "关闭叠加器出错");
            }
            // Cleared even if closing threw, so later display calls return early.
            _device = null;
            Status = ServiceStatus.Stopped;
            onStopped?.Invoke();
        }

        public void Restart(Action onRestarted)
        {
            // onRestarted is passed only to Start, so it fires once, after the new start.
            Stop(null);
            Start(onRestarted);
        }

        /// <summary>
        /// 显示一行文字（超出一行宽度时由设备自动折行）
        /// </summary>
        public void ShowText(string text)
        {
            // Copied to a local so the open check and the send use the same instance even if Stop
            // clears the field in the meantime.
            var device = _device;
            if (device == null || !device.IsOpen || string.IsNullOrEmpty(text))
            {
                return;
            }

            try
            {
                device.ShowText(new AppendTextParam
                {
                    Ip = Config.Ip,
                    Port = Config.Port,
                    Text = text,
                    X = Config.StartX,
                    Y = Config.StartY
                });
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "叠加器显示内容出错");
            }
        }

        /// <summary>
        /// 按各栏的宽度百分比与对齐方式排成一行显示
        /// </summary>
        public void ShowMultiColumns(List<ColumnTemplate> columns)
        {
            var device = _device;
            if (device == null || !device.IsOpen || columns == null || !columns.Any())
            {
                return;
            }

            var line = new StringBuilder();
            foreach (var column in columns)
            {
                // Integer arithmetic rounds down: with 32 bytes per line and a 25 percent column,
                // the width is 32*25/100 = 8.
                var width = device.MaxLineBytes * column.Percent / 100;
                line.Append(FitToWidth(column.Content ?? "", width, column.AlignStyle));
            }
            ShowText(line.ToString());
        }

        /// <summary>
        /// 把内容截断或补空格到指定显示宽度（中文字符按两个宽度计）
        /// </summary>
        private static string FitToWidth(string content, int width, AlignStyle alignStyle)
        {
            var result = new StringBuilder();
            var used = 0;
            foreach (var ch in content)
            {
                // Any char above 0x7F counts as two wide, not only Chinese ones.
                var charWidth = ch > 0x7F ? 2 : 1;
                if (used + charWidth > width)
                {
                    // Stops at the first char that would overflow. With width 5, "ab中文" keeps
                    // "ab中" (4 wide) and gets one space of padding.
                    break;
                }
                result.Append(ch);
                used += charWidth;
            }

            var padding = new string(' ', width - used);
            // Only Right pads on the left; every other AlignStyle value left-aligns.
            return alignStyle == AlignStyle.Right ? padding + result : result + padding;
        }
    }
}
