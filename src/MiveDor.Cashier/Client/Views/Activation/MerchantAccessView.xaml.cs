/*
 * Shows the merchant onboarding QR code with a refresh action. When navigated to while the status
 * awaits review, it reopens the submission-success dialog. The refresh button queries the status
 * through ILoginService and stores the returned QR URL and login info. Show then turns the status
 * code into ShareData.AccessStatus, a top-bar refresh and a dialog, a toast or closing of the
 * MaskHost mask. Unlike MerchantAccessQrcodeView, rejection and incomplete states only show a
 * toast and do not change the view's text.
 */
using Prism.Regions;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.UI.View.Extensions;
using MiveDor.Cashier.Infrastructure.Model.Login;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.NavigationBar;
using MiveDor.Cashier.Infrastructure.Invocation;

namespace MiveDor.Cashier.Client.Views.Activation
{
    /// <summary>
    /// MerchantAccessView.xaml 的交互逻辑
    /// </summary>
    public partial class MerchantAccessView : UserControl, INavigationAware
    {
        private readonly ILoginService _loginService;
        private readonly NavManager _navManager;
        public MerchantAccessView(ILoginService loginService, NavManager navManager)
        {
            InitializeComponent();
            _loginService = loginService;
            _navManager = navManager;
            // The control is its own DataContext, so XAML bindings resolve against this view's
            // members.
            this.DataContext = this;
        }

        /// <summary>
        /// 空白处禁用穿透
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the click handled stops it from bubbling further up the element tree.
            e.Handled = true;
        }
        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // 刷新激活状态
            // 调用激活接口
            InvocationHelper.DispatchInUiThread(async () =>
            {
                // The query is sent with a null argument; the payload arrives as a string in data,
                // which ToObject parses below.
                SaasProductResponseBase<MerchantAccessResultData> result = await _loginService.MerchantAccessQuery(null);
                // A null response, a false Success or empty data all count as failure; with a null
                // response the toast gets a null message.
                if (result == null||!result.Success || string.IsNullOrEmpty(result.data))
                {
                    // 失败
                    Toast.Show(result?.ReturnMsg, MessageBoxImage.None);
                    return;
                }
                //成功
                result.ReturnData = result.data.ToObject<MerchantAccessResultData>();
                // The URL and login info are stored before Show, so the next OnNavigatedTo draws
                // the newest code.
                ShareData.AccessQrCode = result.ReturnData.accessUrl;
                AccessHelper.UpdateLogionInfo(result.ReturnData);
                this.Show(result.ReturnData.accessStatus);
            });
        }
        //1 激活成功 2审核中 3：驳回 0入网特性（已录入数据）或未录入资料（未完成入网）
        private void Show(int accessStatus)
        {
            // Example: status 1 sets Success, closes the mask and refreshes the top bar; 0 or any
            // unlisted value sets Error and only shows a toast, leaving the mask open.
            switch (accessStatus)
            {
                case 1:
                    ShareData.AccessStatus = AccessStatus.Success;
                    GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
                    GlobalContainer.Resolve<MainTopBarViewModel>().ActivationStatusChange();
                    break;
                case 2:
                    ShareData.AccessStatus = AccessStatus.WaiteCheck;
                    //刷新激活状态
                    GlobalContainer.Resolve<MainTopBarViewModel>().ActivationStatusChange();
                    // Here the success dialog is opened before the mask is closed, which is the
                    // reverse of the order in MerchantAccessQrcodeView.
                    WindowExtension.ShowDialogTopmostMask(new OKCancelDialogResult()
                    {
                        CustomTitle = "资料提交成功",
                        CustomText = "审核结果将以短信形式通知您。请注意查收",
                        ConfirmText = "我知道了",
                        ShowIcon = Visibility.Visible,
                        CustomIcon = new BitmapImage(new Uri("pack://application:,,,/MiveDor.Cashier.UI;component/Images/Pay/MiveDor/success.png"))
                    });
                    GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
                    break;
                case 3:
                    ShareData.AccessStatus = AccessStatus.Reject;
                    //刷新激活状态
                    GlobalContainer.Resolve<MainTopBarViewModel>().ActivationStatusChange();
                    // A rejection keeps the mask open and only shows a toast.
                    Toast.Show("您提交的入网资料已驳回", MessageBoxImage.None);
                    break;
                default:
                    ShareData.AccessStatus = AccessStatus.Error;
                    // The incomplete state also keeps the mask open.
                    Toast.Show("您未完成入网，请扫码查看审核状态", MessageBoxImage.None);
                    break;
            }
        }

        /// <summary>
        /// 稍后提交
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing only removes the MaskHost mask; ShareData is left unchanged.
            GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
        }

        /// <summary>
        /// 是否可以重用当前界面
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true reuses this instance, so OnNavigatedTo and preTickCount carry over
            // between visits.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Tick count of the last OnNavigatedTo, used to ignore repeat navigations within 500 ms;
        /// it starts at 0.
        /// </summary>
        private int preTickCount = 0;
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (!string.IsNullOrEmpty(ShareData.AccessQrCode))
            {
                //生成入网二维码
                image.Source = QrCoderHelper.GenerateQRCode(ShareData.AccessQrCode);
            }
            // Example: navigations at ticks 10,000 and 10,300 differ by 300, so the second visit
            // does not reopen the dialog; a visit 600 ms later while still WaiteCheck does.
            if (Environment.TickCount - preTickCount > 500 && ShareData.AccessStatus == AccessStatus.WaiteCheck)
            {
                // Show(2) runs after a 100 ms delay on the UI thread at Render priority, not
                // inside the navigation callback; it closes the mask and opens the dialog.
                Task.Run(async () =>
                {
                    await Task.Delay(100);
                    await this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                    {
                        this.Show(2);
                    }));
                });
            }
            // Updated on every navigation, even when the dialog was skipped, so each visit
            // restarts the 500 ms window.
            preTickCount = Environment.TickCount;
        }
    }
}
