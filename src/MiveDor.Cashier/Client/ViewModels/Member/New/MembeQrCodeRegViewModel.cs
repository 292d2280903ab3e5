/*
 * Shows the self-registration QR code. On each navigation, the QrCodeAddress parameter, which
 * RegMemberViewModel.ScanRegisteMember supplies, is rendered by QrCoderHelper into a BitmapImage
 * bound through QRCodeImage.
 */
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Service.Interface;
using Prism.Commands;
using Prism.Regions;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MiveDor.Cashier.Interfaces;

namespace MiveDor.Cashier.Client.ViewModels.Member.New
{
    public class MembeQrCodeRegViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly IMemberService _memberService;

        public MembeQrCodeRegViewModel(IMemberService memberService)
        {
            _memberService = memberService;
        }

        private BitmapImage
            _qrCodeImage;

        public BitmapImage QRCodeImage
        {
            get { return _qrCodeImage; }
            set
            {
                if (Equals(_qrCodeImage, value))
                {
                    return;
                }

                SetProperty(ref _qrCodeImage, value);
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The address is read by indexer on every visit, so each navigation redraws the code
            // from the value passed in that time.
            string qrCodeAddress = navigationContext.Parameters["QrCodeAddress"].ToString();
            QRCodeImage = QrCoderHelper.GenerateQRCode(qrCodeAddress);
        }
    }
}
