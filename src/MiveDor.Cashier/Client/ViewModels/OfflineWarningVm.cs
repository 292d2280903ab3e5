/*
 * Holds the text of the maximum offline time for the offline timer window. The text is built once
 * from configuration, and a change notice is raised only when the text really changes.
 */
using System;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.UI;


namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 离线时间计时窗口视图
    /// </summary>
    public class OfflineWarningVm : MiveDorViewModelBase
    {
        public OfflineWarningVm()
        {
            // Reads ApplicationConfig.MaxOfflineSeconds once, here, so a later change to that
            // setting does not reach an instance that already exists.
            OfflineLimitTip = DateTimeUtil.ToHourIntegralHumanReadable(ApplicationConfig.MaxOfflineSeconds);
        }

        private string _offlineLimitTip;

        /// <summary>
        /// 最大时间天数文本
        /// </summary>
        public string OfflineLimitTip
        {
            get => _offlineLimitTip;
            set
            {
                if (string.Equals(_offlineLimitTip, value, StringComparison.Ordinal)) return;
                _offlineLimitTip = value;
                OnPropertyChanged();
            }
        }
    }
}
