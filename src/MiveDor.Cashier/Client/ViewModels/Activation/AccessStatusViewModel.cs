/*
 * Backs a mask dialog that shows a merchant's network-access status. On navigation it reads the
 * "jsondata" parameter, deserializes it into MerchantAccessResultData and fills the title, message
 * and button text, plus a QR code image for status 3. Confirm queries the login service only while
 * that image is shown, stores the returned access URL, login info and status, and refreshes the
 * top bar through Show. Cancel, and Confirm when the query succeeds or is skipped, close the
 * "MaskHost" mask.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Infrastructure.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Model.Login;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.UI.View.Extensions;
using Newtonsoft.Json;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.Client.ViewModels.NavigationBar;
using System.Windows;
using System.Windows.Media.Imaging;

namespace MiveDor.Cashier.Client.ViewModels.Activation
{
    public class AccessStatusViewModel:INavigationAware, INotifyPropertyChanged
    {
        private readonly NavManager _navManager;
        private readonly ILoginService _loginService;

     
        public AccessStatusViewModel(NavManager navManager,ILoginService loginService)
        {
            _navManager = navManager;
            _loginService = loginService;
            CancelCommand = new DelegateCommand(CancelMethod);
            ConfirmCommand = new DelegateCommand(ConfirmMethod);
        }

        public event PropertyChangedEventHandler PropertyChanged;

     
        public MerchantAccessResultData AccessResult { get; set; } = new MerchantAccessResultData();
        public string TopTitleText { get; set; }
        public string MainTitleText { get; set; }
        public BitmapImage AccessUrl { get; set; }
        public string BtnText { get; set; }
        public string ImageIcon { get; set; }
        /// <summary>
        /// Set only by OnNavigatedTo; besides showing the QR image, it decides whether
        /// ConfirmMethod queries the service or just closes the mask.
        /// </summary>
        public bool IsShowImg { get; set; }


        public DelegateCommand CancelCommand{ get; set; }
        public DelegateCommand ConfirmCommand { get; set; }



        public void CancelMethod()
        {
            _navManager.CloseMask("MaskHost");
        }


        /// <summary>
        /// Declared async void so it can serve directly as the DelegateCommand action; the query
        /// result is awaited before any shared state changes.
        /// </summary>
        public async void ConfirmMethod()
        {
            if(IsShowImg)
            {
                var result = await _loginService.MerchantAccessQuery(null);
                // On a failed or empty query the mask stays open so the merchant can retry;
                // result.ReturnMsg is passed as null when result itself is null.
                if (result == null||!result.Success||string.IsNullOrEmpty(result.data))
                {
                    Toast.Show(result?.ReturnMsg);
                    return;
                }
                // The response carries its payload as a JSON string in data, which is parsed here
                // into ReturnData before its fields are read.
                result.ReturnData=result.data.ToObject<MerchantAccessResultData>();
                ShareData.AccessQrCode = result.ReturnData.accessUrl;
                AccessHelper.UpdateLogionInfo(result.ReturnData);
                Show(result.ReturnData.accessStatus);
            }
            // Reached when no image is shown, and after a successful query; the failure branch
            // above returns before this.
            _navManager.CloseMask("MaskHost");
        }

        /// <summary>
        /// Maps status codes to AccessStatus: 1 to AccessComplete, 2 to AccessAudit, 3 to AccessNo.
        /// Any other code only shows a toast and leaves ShareData.AccessStatus unchanged.
        /// </summary>
        private void Show(int accessStatus)
        {
            switch (accessStatus)
            {
                // Cases 1 and 2 close the mask here and ConfirmMethod closes it again after Show
                // returns; case 3 relies on that later close.
                case 1:
                    ShareData.AccessStatus = AccessStatus.AccessComplete;
                    GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
                    GlobalContainer.Resolve<MainTopBarViewModel>().ActivationStatusChange();
                    break;
                case 2:
                    ShareData.AccessStatus = AccessStatus.AccessAudit;
                    GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
                    GlobalContainer.Resolve<MainTopBarViewModel>().ActivationStatusChange();
                    WindowExtension.ShowDialogTopmostMask(new OKCancelDialogResult { CustomTitle = "资料提交成功", CustomText = "审核结果将以短信形式通知您。请注意查收", ConfirmText = "我知道了", ShowIcon = Visibility.Visible ,CustomIcon=new BitmapImage(new Uri("pack://application:,,,/MiveDor.Cashier.UI;component/Images/Pay/MiveDor/success.png"))});
                    break;
                case 3:
                    ShareData.AccessStatus = AccessStatus.AccessNo;
                    GlobalContainer.Resolve<MainTopBarViewModel>().ActivationStatusChange();
                    Toast.Show("扫码重新提交入网资料");
                    break;
                default:
                    Toast.Show("您未完成入网，请继续提交资料");
                    break;
            }
        }

        /// <summary>
        /// The status here comes from the navigation parameter, not from a service call. A JSON
        /// "null" gives a null AccessResult, and the early return keeps the texts from any earlier
        /// navigation.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var data = navigationContext.Parameters.GetValue<string>("jsondata");
            AccessResult = JsonConvert.DeserializeObject<MerchantAccessResultData>(data);
            if (AccessResult == null) return;
            // Reset before the switch so only status 3 enables the confirm query; statuses 2 and
            // others leave the image hidden.
            IsShowImg = false;
            switch (AccessResult.accessStatus)
            {
                case 2:
                    TopTitleText = "自主入网资料审核中";
                    MainTitleText = "系统会在1-3 个工作日内完成处理，审核结果将以短信形式通知您注意查收";
                    BtnText = "关闭";
                    break;
                case 3:
                    TopTitleText = "自主入网资料审核失败";
                    MainTitleText = AccessResult?.handleReason;
                    // The QR image is built from accessUrl only in this case; status 2 leaves
                    // AccessUrl as it was.
                    AccessUrl = QrCoderHelper.GenerateQRCode(AccessResult.accessUrl);
                    BtnText = "我已提交";
                    IsShowImg = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view, so
        /// OnNavigatedTo refills the same properties each time.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
