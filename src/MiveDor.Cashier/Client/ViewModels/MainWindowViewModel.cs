/*
 * Supplies the values shown in the main window title bar. Store name and POS number come from the
 * login result and the cashier name from the global user; each is read on demand and falls back to
 * an empty string. These values are refreshed only when RefreshLoginInfo raises their change
 * notifications. The clock is kept current by a one-second DispatcherTimer started in the
 * constructor.
 */
using System;
using System.Windows.Threading;
using Prism.Commands;
using MiveDor.Cashier.Common.Global;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 主窗体标题栏：门店、收银员、收银机号和当前时间
    /// </summary>
    public class MainWindowViewModel : MiveDorViewModelBase
    {
        private readonly DispatcherTimer _timer;

        public MainWindowViewModel()
        {
            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            // No stored value changes here. Raising the notification makes bindings re-read
            // NowText, which formats DateTime.Now on each read.
            _timer.Tick += (s, e) => RaisePropertyChanged(nameof(NowText));
            _timer.Start();
        }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string StoreName => Pos.Instance.LoginResultInfo?.storeName ?? "";

        /// <summary>
        /// 收银员
        /// </summary>
        public string UserName => Global.UserInfo?.accountName ?? "";

        /// <summary>
        /// 收银机号
        /// </summary>
        public string PosNo => Pos.Instance.LoginResultInfo?.posNo ?? "";

        /// <summary>
        /// 当前时间
        /// </summary>
        public string NowText => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        private bool _onlyShowPayContainer;

        /// <summary>
        /// 只显示支付区域（购买会员等独立收款时）
        /// </summary>
        public bool OnlyShowPayContainer
        {
            get { return _onlyShowPayContainer; }
            set { SetProperty(ref _onlyShowPayContainer, value); }
        }

        private DelegateCommand _subTitleBarCloseCommand;

        /// <summary>
        /// 子页面标题栏的关闭命令，由打开子页面的一方设置
        /// </summary>
        public DelegateCommand SubTitleBarCloseCommand
        {
            get { return _subTitleBarCloseCommand; }
            set { SetProperty(ref _subTitleBarCloseCommand, value); }
        }

        /// <summary>
        /// 登录或切换门店后刷新标题信息
        /// </summary>
        public void RefreshLoginInfo()
        {
            // Needed because these properties are computed from shared login state and raise no
            // notifications on their own.
            RaisePropertyChanged(nameof(StoreName));
            RaisePropertyChanged(nameof(UserName));
            RaisePropertyChanged(nameof(PosNo));
        }
    }
}
