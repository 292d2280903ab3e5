/*
 * Backs the page for adding a barcode scale by hand. The model may arrive preset through
 * navigation, and the user enters a name, IP address and port. Save checks that a model and IP are
 * present and inserts a pos_electronic_balance row under the current tenant and store. It then
 * tests a connection to the new scale through BarcodeScaleManager and records online or offline
 * status, together with the address, through BarcodeScaleService. SaveCommand moves to the scale
 * list only after Save returns, and OnNavigatedTo clears the inputs because Prism reuses this
 * instance.
 */
using System.Collections.Generic;
using Prism.Commands;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums.Peripherals;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Service.Peripheral.BarcodeScales;
using ZalroNia.BarcodeScale.Utils;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 手动新增条码秤页的视图模型：填写型号、名称、IP地址和端口，保存为门店的条码秤并记下它的连接状态
    /// </summary>
    public class AddBarCodeScaleManualViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly BarcodeScaleService _barcodeScaleService = new BarcodeScaleService();
        private readonly NavManager _navManager;

        public AddBarCodeScaleManualViewModel(NavManager navManager)
        {
            _navManager = navManager;
            // Navigation to BarcodeScaleView follows Save inside the same delegate, so it only
            // happens once Save has returned. BarcodeScaleViewModel.OnNavigatedTo then reloads the
            // list, which now includes the new scale.
            SaveCommand = new DelegateCommand(() =>
            {
                Save();
                _navManager.RequestNavigate<BarcodeScaleView>(NavNames.MaskHost, null, false);
            });
            BackCommand = new DelegateCommand(() => _navManager.NavigateGoBack(NavNames.MaskHost));
        }

        /// <summary>
        /// 条码秤厂家型号
        /// </summary>
        public List<KeyValueItem> Models => AddBarCodeScaleViewModel.ScaleModels;

        private KeyValueItem _selectedModel;

        public KeyValueItem SelectedModel
        {
            get { return _selectedModel; }
            set { SetProperty(ref _selectedModel, value); }
        }

        private string _balanceName;

        /// <summary>
        /// 条码秤名称
        /// </summary>
        public string BalanceName
        {
            get { return _balanceName; }
            set { SetProperty(ref _balanceName, value); }
        }

        private string _ip;

        public string Ip
        {
            get { return _ip; }
            set { SetProperty(ref _ip, value); }
        }

        private string _port;

        public string Port
        {
            get { return _port; }
            set { SetProperty(ref _port, value); }
        }

        public DelegateCommand SaveCommand { get; }

        public DelegateCommand BackCommand { get; }

        /// <summary>
        /// 保存条码秤：没有型号或IP地址时不保存。保存后测试一次连接，记下连接状态
        /// </summary>
        public void Save()
        {
            Assert.NotNull(SelectedModel, "请选择条码秤型号");
            Assert.True(!string.IsNullOrWhiteSpace(Ip), "请输入条码秤IP地址");

            // The item key is the enum value written as a string, so ToInt turns it back into the
            // enum. For a key "3", model is (BarCodeScaleModel)3 and balanceBrandId is stored as
            // 3.
            var model = (BarCodeScaleModel)SelectedModel.Key.ToInt();
            var scale = new pos_electronic_balance
            {
                balanceId = IdWorker.Instance.nextId(),
                balanceName = BalanceName,
                balanceBrandId = (int)model,
                balanceBrandName = SelectedModel.Value,
                port = Port.ToLong(),
                tenantId = ShareData.TenantId,
                storeId = ShareData.StoreId.ToString()
            };
            // The row is inserted before the connection test, so a scale that cannot be reached is
            // still saved; it is just marked offline. The IP is not a column of this row and only
            // travels in the address below.
            new EntityBaseDAL<pos_electronic_balance>().Insert(scale);

            // Ip is known to be non-blank here, so Trim is called directly. Port is
            // null-conditional because nothing above requires it.
            var address = new BalanceAddress { balanceId = scale.balanceId, ip = Ip.Trim(), port = Port?.Trim() };
            // Only Success of the test result is used. The driver item is built from the saved id
            // and name plus the trimmed address.
            var connected = BarcodeScaleManager.Instance.TestConnect(new BarcodeScaleItem
            {
                Id = scale.balanceId.ToString(),
                Name = scale.balanceName,
                ScaleModel = model,
                IpAddress = address.ip,
                Port = address.port
            }).Success;
            // The status enum is stored as its integer, and the address list is saved alongside
            // it.
            _barcodeScaleService.UpdateConnectStatus(scale.balanceId,
                (int)(connected ? BarcodeScaleStatus.在线 : BarcodeScaleStatus.离线), new List<BalanceAddress> { address });
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A model chosen on the model page comes with the navigation; a manual add starts with none.
            SelectedModel = navigationContext.Parameters.GetValue<KeyValueItem>("ScaleModel");
            BalanceName = null;
            Ip = null;
            Port = null;
        }

        /// <summary>
        /// Returning true makes Prism reuse one instance for every visit, which is why
        /// OnNavigatedTo resets all input fields.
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
