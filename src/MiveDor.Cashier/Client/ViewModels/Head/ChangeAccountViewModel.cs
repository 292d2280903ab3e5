/*
 * Backs the account menu. The sync command closes the mask host and then starts DownData's
 * download. The exit command asks for confirmation and calls Pos.Instance.Exit only on an explicit
 * yes.
 */
using Prism.Commands;
using Prism.Ioc;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Client.ViewModels.Head
{
    /// <summary>
    /// 账号菜单：同步数据、退出登录
    /// </summary>
    public class ChangeAccountViewModel : MiveDorViewModelBase
    {
        private readonly IContainerProvider _containerProvider;
        private readonly NavManager _navManager;

        public ChangeAccountViewModel(IContainerProvider containerProvider, NavManager navManager)
        {
            _containerProvider = containerProvider;
            _navManager = navManager;
            AsyncDataCmd = new DelegateCommand(AsyncData);
            ExitCmd = new DelegateCommand(Exit);
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        public DelegateCommand AsyncDataCmd { get; }

        /// <summary>
        /// 退出登录
        /// </summary>
        public DelegateCommand ExitCmd { get; }

        private void AsyncData()
        {
            // The menu is closed before DownLoadData runs, so the mask host is not left open when
            // the download starts.
            _navManager.CloseMask(NavNames.MaskHost);
            _containerProvider.Resolve<Business.DownData.DownData>().DownLoadData();
        }

        private void Exit()
        {
            // != true treats both a cancel and a null result as "do not exit".
            if (XMessageBox.ShowMiveDorYesCancel("确定退出登录？", "操作提示") != true)
                return;

            Pos.Instance.Exit();
        }
    }
}
