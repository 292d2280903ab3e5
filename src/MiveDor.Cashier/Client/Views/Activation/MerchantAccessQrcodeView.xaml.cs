/*
 * Shows the merchant onboarding QR code in a Prism-navigated dialog and lets the user re-query the
 * onboarding status. On navigation it draws the code from ShareData.AccessQrCode and adjusts the
 * prompt for rejected or incomplete states. The refresh button calls MerchantAccessQuery, stores
 * the new URL and login info, and then Show maps the returned status to ShareData.AccessStatus and
 * either closes the MaskHost mask or updates the text. Shared state lives in the static ShareData
 * and in the NavManager and MainTopBarViewModel resolved from GlobalContainer, not in the injected
 * fields.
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
using System.Windows;
using System.Windows.Controls;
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
    /// MerchantAccessQrcodeView.xaml 的交互逻辑
    /// </summary>
    public partial class MerchantAccessQrcodeView : UserControl, INavigationAware
    {
        private readonly ILoginService _loginService;
        private readonly NavManager _navManager;

        public MerchantAccessQrcodeView(ILoginService loginService, NavManager navManager)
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
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing only removes the MaskHost mask; ShareData is left as the last query set it.
            GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
        }
        /// <summary>
        /// 稍后提交
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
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
                // which ToObject turns into the typed result below.
                SaasProductResponseBase<MerchantAccessResultData> result = await _loginService.MerchantAccessQuery(null);
                // A null response, a false Success or empty data all count as failure; when the
                // response itself is null the toast receives a null message.
                if (result == null || !result.Success || string.IsNullOrEmpty(result.data))
                {
                    // 失败
                    Toast.Show(result?.ReturnMsg, MessageBoxImage.None);
                    return;
                }
                //成功
                result.ReturnData = result.data.ToObject<MerchantAccessResultData>();
                // The QR URL and login info are stored before Show runs, so a later OnNavigatedTo
                // draws the newest code.
                ShareData.AccessQrCode = result.ReturnData.accessUrl;
                AccessHelper.UpdateLogionInfo(result.ReturnData);
                this.Show(result.ReturnData.accessStatus);
            });
        }
        //1 激活成功 2审核中 3：驳回 0入网特性（已录入数据）或未录入资料（未完成入网）
        private void Show(int accessStatus)
        {
            // Example: status 2 sets WaiteCheck, closes the mask, refreshes the top bar and then
            // opens the success dialog; 0 or any unlisted value falls to default and leaves the
            // dialog open with a toast.
            switch (accessStatus)
            {
                case 1:
                    ShareData.AccessStatus = AccessStatus.Success;
                    GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
                    GlobalContainer.Resolve<MainTopBarViewModel>().ActivationStatusChange();
                    break;
                case 2:
                    ShareData.AccessStatus = AccessStatus.WaiteCheck;
                    GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
                    GlobalContainer.Resolve<MainTopBarViewModel>().ActivationStatusChange();
                    WindowExtension.ShowDialogTopmostMask(new OKCancelDialogResult()
                    {
                        CustomTitle = "资料提交成功",
                        CustomText = "审核结果将以短信形式通知您。请注意查收",
                        ConfirmText = "我知道了",
                        ShowIcon = Visibility.Visible,
                        CustomIcon = new BitmapImage(new Uri("pack://application:,,,/MiveDor.Cashier.UI;component/Images/Pay/MiveDor/success.png"))
                    });
                    break;
                case 3:
                    ShareData.AccessStatus = AccessStatus.Reject;
                    //刷新激活状态
                    GlobalContainer.Resolve<MainTopBarViewModel>().ActivationStatusChange();
                    // On rejection the mask stays open, showing the notice border and the resubmit
                    // text.
                    bdNotic.Visibility = Visibility.Visible;
                    this.txt.Text = "扫码重新提交入网资料";
                    break;
                default:
                    ShareData.AccessStatus = AccessStatus.Error;
                    this.txt.Text = "提交资料，完成入网激活";
                    Toast.Show("您未完成入网，请继续提交资料", MessageBoxImage.None);
                    break;
            }
        }

        /// <summary>
        /// 是否可以重用当前界面
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true reuses this instance, so OnNavigatedTo runs again on each visit.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The image is only regenerated when a URL is stored; otherwise the previous source
            // stays.
            if (!string.IsNullOrEmpty(ShareData.AccessQrCode))
            {
                //生成入网二维码
                image.Source = QrCoderHelper.GenerateQRCode(ShareData.AccessQrCode);
            }
            // Only Reject and Error change the UI here; other states leave the text as it already
            // is.
            if (ShareData.AccessStatus == AccessStatus.Reject)
            {
                bdNotic.Visibility = Visibility.Visible;
                this.txt.Text = "扫码重新提交入网资料";
            }
            else if (ShareData.AccessStatus == AccessStatus.Error)
            {
                this.txt.Text = "提交资料，完成入网激活";
            }
        }
    }
}
