/*
 * A view model shared by several settings pages. Each page first calls its own load method, such
 * as SetBoolValue, LoadProductShow, LoadCategory, QueryCashBoxConfig, SetCustomerShowInfo or
 * BindCardReader with InitCard, and then uses the save commands to write values back through the
 * services. The sale config lives both here and in GlobalObject.SaleConfig, and every reload or
 * save puts the same object in both places. Customer display and card reader choices are stored as
 * JSON under fixed keys through DictionaryService, and saving the display also reconfigures the
 * CustomerShowUtils singleton. A password change is checked locally and then sent hashed and
 * RSA-encrypted from a background task.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Prism.Commands;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Device.CustomerShow;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Model.CategoryModel;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Print;
using MiveDor.Cashier.Service.CardReader;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 设置页共用的视图模型：收银参数、练习模式、商品展示、前台分类、副屏、钱箱、客显、读卡器、修改密码
    /// </summary>
    public class SettingViewModel : MiveDorViewModelBase
    {
        /// <summary>
        /// Static because the static OpenCashBox method also logs through it.
        /// </summary>
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 客显设置的保存键
        /// </summary>
        private const string CustomerShowConfigKey = "customerShowSetting";

        /// <summary>
        /// 读卡器设置的保存键
        /// </summary>
        private const string CardReaderConfigKey = "CardReaderBrand";

        /// <summary>
        /// Only the login service comes in through the constructor; these four services are created
        /// with each view model instance.
        /// </summary>
        private readonly PosSettingService _posSettingService = new PosSettingService();
        private readonly ProductSettingService _productSettingService = new ProductSettingService();
        private readonly DictionaryService _dictionaryService = new DictionaryService();
        private readonly ViceScreenService _viceScreenService = new ViceScreenService();
        private readonly ILoginService _loginService;

        public SettingViewModel(ILoginService loginService)
        {
            _loginService = loginService;
            SaveSaleConfigCommand = new DelegateCommand(SaveSaleConfig);
            SaveProductShowCommand = new DelegateCommand(SaveProductShow);
            SaveCustomerShowCommand = new DelegateCommand(SaveCustomerShow);
            SaveCardReaderCommand = new DelegateCommand(SaveCardReader);
            TestCardReaderCommand = new DelegateCommand(TestCardReader);
            // The settings page passes false for isHome; OpenCashBox records that flag on
            // PrintManager before opening the drawer.
            OpenCashBoxCommand = new DelegateCommand(() => OpenCashBox(false));
            // NavManager is resolved from the container on each execution, not when the view model
            // is built.
            HardwareSettingCommand = new DelegateCommand(() => GlobalContainer.Resolve<NavManager>().RequestNavigate<HardwareSettingView>(NavRegion.MainViewRegion));
        }

        /// <summary>
        /// 打开硬件设置页（其余设置页由硬件设置页按 EnumSettingType 打开）
        /// </summary>
        public DelegateCommand HardwareSettingCommand { get; }

        #region 收银参数

        /// <summary>
        /// Starts as whatever object GlobalObject.SaleConfig held at construction; SetBoolValue
        /// later replaces it with a freshly read copy.
        /// </summary>
        private SaleConfig _saleConfig = GlobalObject.SaleConfig;

        /// <summary>
        /// 收银参数
        /// </summary>
        public SaleConfig SaleConfig
        {
            get { return _saleConfig; }
            set { SetProperty(ref _saleConfig, value); }
        }

        public DelegateCommand SaveSaleConfigCommand { get; }

        /// <summary>
        /// 重新读取收银参数
        /// </summary>
        public void SetBoolValue()
        {
            // LoadViceScreenSettingInfo and QueryCashBoxConfig call this first, so their bindings
            // see stored values rather than stale in-memory ones.
            SaleConfig = _posSettingService.GetSaleConfig();
            GlobalObject.SaleConfig = SaleConfig;
        }

        /// <summary>
        /// 开关练习模式
        /// </summary>
        public void SetPracticeMode(bool isPracticeModel)
        {
            // The flag is changed on the bound object in place, then saved and published, and only
            // after that is the order view model asked to reconfigure its pricer data.
            SaleConfig.IsPracticeModel = isPracticeModel;
            SaveSaleConfig();
            OrderViewModel.Instance.ConfigPricerData();
            _logger.Info($"练习模式：{isPracticeModel}");
        }

        private void SaveSaleConfig()
        {
            _posSettingService.SaveSaleConfig(SaleConfig);
            // Publishing the same instance that was saved keeps the global copy and this page's
            // binding in sync.
            GlobalObject.SaleConfig = SaleConfig;
        }

        #endregion

        #region 商品展示与前台分类

        private ProductShowInfo _productShowInfo;

        /// <summary>
        /// 商品展示设置
        /// </summary>
        public ProductShowInfo ProductShowInfo
        {
            get { return _productShowInfo; }
            set { SetProperty(ref _productShowInfo, value); }
        }

        public DelegateCommand SaveProductShowCommand { get; }

        /// <summary>
        /// 读取商品展示设置
        /// </summary>
        public void LoadProductShow()
        {
            // The loaded object is what SaveProductShow later writes back, so edits made through
            // the binding go straight into it.
            ProductShowInfo = _productSettingService.GetProductShowInfo();
        }

        private void SaveProductShow()
        {
            _productSettingService.SaveProductShowInfo(ProductShowInfo);
            // Two global holders receive the same instance, so both reflect the saved settings
            // without another read.
            Pos.Instance.Data.ProductShowInfo = ProductShowInfo;
            ShareData.ProductShowInfo = ProductShowInfo;
        }

        /// <summary>
        /// 把一级分类做成勾选框放进面板，勾选变化时保存前台展示的分类
        /// </summary>
        public void LoadCategory(Panel categoryPanel)
        {
            // Clearing first keeps repeated loads from stacking duplicate checkboxes.
            categoryPanel.Children.Clear();
            // An empty saved list is read as "nothing chosen yet", so every category starts
            // checked. For example, with no saved entries all boxes are ticked; with saved ids {3}
            // only category 3 is ticked.
            var shown = _productSettingService.GetCategoryShow();
            var categories = new ProductCategoryDtoService().GetSortedTopLevelCategories();
            var showingCategories = categories.Select(o => new ShowingCategory
            {
                Id = o.Id,
                PcName = o.PcName,
                IsShow = shown.Count == 0 || shown.Any(s => s.Id == o.Id)
            }).ToList();

            foreach (var category in showingCategories)
            {
                var checkBox = new CheckBox { Content = category.PcName, IsChecked = category.IsShow, Tag = category, Margin = new Thickness(0, 0, 20, 10) };
                // Each handler captures its own category and the shared list, so every click saves
                // the complete checked state of all categories, not just the one clicked.
                checkBox.Click += (s, e) =>
                {
                    // IsChecked is nullable, so only an explicit true counts as shown.
                    category.IsShow = checkBox.IsChecked == true;
                    _productSettingService.SaveCategoryShow(showingCategories);
                };
                categoryPanel.Children.Add(checkBox);
            }
        }

        #endregion

        #region 副屏

        private ObservableCollection<PosViceScreenAd> _viceScreenAds = new ObservableCollection<PosViceScreenAd>();

        /// <summary>
        /// 副屏广告
        /// </summary>
        public ObservableCollection<PosViceScreenAd> ViceScreenAds
        {
            get { return _viceScreenAds; }
            set { SetProperty(ref _viceScreenAds, value); }
        }

        /// <summary>
        /// 读取副屏设置：收银参数里的广告轮播开关与本地广告
        /// </summary>
        public void LoadViceScreenSettingInfo()
        {
            SetBoolValue();
            // A null result from the local service becomes an empty collection so the view always
            // binds to a list.
            ViceScreenAds = new ObservableCollection<PosViceScreenAd>(_viceScreenService.GetViceAdvertisingLocal() ?? new List<PosViceScreenAd>());
        }

        #endregion

        #region 钱箱

        /// <summary>
        /// 钱箱弹出方式
        /// </summary>
        public List<string> CashBoxModes { get; } = new List<string> { "点击支付方式弹出", "支付完成后弹出", "不弹出" };

        public DelegateCommand OpenCashBoxCommand { get; }

        /// <summary>
        /// 读取钱箱设置
        /// </summary>
        public void QueryCashBoxConfig()
        {
            SetBoolValue();
            // An empty mode falls back to the second entry, pay-on-completion. This default only
            // lives in memory until the sale config is saved.
            if (string.IsNullOrEmpty(SaleConfig.CashBoxSelected))
            {
                SaleConfig.CashBoxSelected = CashBoxModes[1];
            }
        }

        /// <summary>
        /// 通过小票打印机打开钱箱
        /// </summary>
        /// <param name="isHome">是否从收银首页打开</param>
        public static void OpenCashBox(bool isHome)
        {
            try
            {
                // The flag is set on the shared PrintManager before OpenCashBox runs and stays set
                // afterwards.
                PrintManager.Instance.IsHomeOpenCashBox = isHome;
                PrintManager.Instance.OpenCashBox();
            }
            catch (Exception ex)
            {
                // Failures are logged and shown as a warning toast and are not rethrown, so
                // callers of this method never see the exception.
                _logger.Error("打开钱箱失败", ex);
                Toast.Show(ex.Message, MessageBoxImage.Warning);
            }
        }

        #endregion

        #region 客显

        /// <summary>
        /// 可选串口
        /// </summary>
        public ObservableCollection<string> PortNames { get; } = new ObservableCollection<string>();

        /// <summary>
        /// 可选波特率
        /// </summary>
        public List<int> BaudRates { get; } = new List<int> { 2400, 4800, 9600, 19200, 38400, 57600, 115200 };

        private bool _customerShowEnabled;

        public bool CustomerShowEnabled
        {
            get { return _customerShowEnabled; }
            set { SetProperty(ref _customerShowEnabled, value); }
        }

        private string _customerShowPort;

        public string CustomerShowPort
        {
            get { return _customerShowPort; }
            set { SetProperty(ref _customerShowPort, value); }
        }

        private int _customerShowBaudRate = 2400;

        public int CustomerShowBaudRate
        {
            get { return _customerShowBaudRate; }
            set { SetProperty(ref _customerShowBaudRate, value); }
        }

        public DelegateCommand SaveCustomerShowCommand { get; }

        /// <summary>
        /// 读取客显设置与本机串口
        /// </summary>
        public void SetCustomerShowInfo()
        {
            // The port list is rebuilt from the machine's current serial ports on each load,
            // sorted by name.
            PortNames.Clear();
            foreach (var port in SerialPort.GetPortNames().OrderBy(o => o))
            {
                PortNames.Add(port);
            }

            // A missing config yields a default setting object: disabled, no port, baud rate 0.
            var setting = _dictionaryService.GetConfigModel<CustomerShowSetting>(CustomerShowConfigKey) ?? new CustomerShowSetting();
            CustomerShowEnabled = setting.IsEnabled;
            // A saved null port falls back to the first available port, or stays null if the
            // machine has none.
            CustomerShowPort = setting.PortName ?? PortNames.FirstOrDefault();
            // Only a positive saved rate is kept; for example, 0 becomes 2400 and 9600 stays 9600.
            CustomerShowBaudRate = setting.BaudRate > 0 ? setting.BaudRate : 2400;
        }

        private void SaveCustomerShow()
        {
            // The choice is persisted first, then the live CustomerShowUtils singleton is
            // reconfigured to match.
            _dictionaryService.SaveConfigJson(CustomerShowConfigKey, new CustomerShowSetting
            {
                IsEnabled = CustomerShowEnabled,
                PortName = CustomerShowPort,
                BaudRate = CustomerShowBaudRate
            });
            var customerShow = CustomerShowUtils.Instance;
            // Close runs before the new port and rate are assigned, so it acts on the connection
            // that used the old values.
            customerShow.Close();
            customerShow.IsEnabled = CustomerShowEnabled;
            customerShow.PortName = CustomerShowPort;
            customerShow.BaudRate = CustomerShowBaudRate;
            Toast.Show("客显设置已保存");
        }

        /// <summary>
        /// 把保存的客显设置交给客显
        /// </summary>
        public static void ApplySavedCustomerShow()
        {
            // Being static, this builds its own DictionaryService and reads the same key that
            // SaveCustomerShow writes.
            var setting = new DictionaryService().GetConfigModel<CustomerShowSetting>(CustomerShowConfigKey);
            if (setting == null)
            {
                // With nothing saved, the customer display keeps its current configuration.
                return;
            }

            var customerShow = CustomerShowUtils.Instance;
            customerShow.Close();
            customerShow.IsEnabled = setting.IsEnabled;
            customerShow.PortName = setting.PortName;
            // The same fallback as SetCustomerShowInfo, so a stored non-positive rate is applied
            // as 2400.
            customerShow.BaudRate = setting.BaudRate > 0 ? setting.BaudRate : 2400;
        }

        /// <summary>
        /// 客显设置
        /// </summary>
        private class CustomerShowSetting
        {
            public bool IsEnabled { get; set; }

            public string PortName { get; set; }

            public int BaudRate { get; set; }
        }

        #endregion

        #region 读卡器

        /// <summary>
        /// 可选读卡器
        /// </summary>
        public ObservableCollection<CardReadBrandEnum> CardReaders { get; } = new ObservableCollection<CardReadBrandEnum>();

        private CardReadBrandEnum _selectedCardReader;

        public CardReadBrandEnum SelectedCardReader
        {
            get { return _selectedCardReader; }
            set { SetProperty(ref _selectedCardReader, value); }
        }

        public DelegateCommand SaveCardReaderCommand { get; }

        public DelegateCommand TestCardReaderCommand { get; }

        /// <summary>
        /// 列出可选读卡器
        /// </summary>
        public void BindCardReader()
        {
            // Every enum value is listed, including None, which InitCard uses as its fallback.
            CardReaders.Clear();
            foreach (CardReadBrandEnum brand in Enum.GetValues(typeof(CardReadBrandEnum)))
            {
                CardReaders.Add(brand);
            }
        }

        /// <summary>
        /// 读取已保存的读卡器
        /// </summary>
        public void InitCard()
        {
            var setting = _dictionaryService.GetConfigModel<CardReadItemSetting>(CardReaderConfigKey);
            // A missing config, a null BrandName or a name that does not parse all select
            // CardReadBrandEnum.None.
            SelectedCardReader = Enum.TryParse(setting?.BrandName, out CardReadBrandEnum brand) ? brand : CardReadBrandEnum.None;
        }

        private void SaveCardReader()
        {
            // The brand is stored by enum name, which is the form InitCard parses back.
            _dictionaryService.SaveConfigJson(CardReaderConfigKey, new CardReadItemSetting { BrandName = SelectedCardReader.ToString() });
            Toast.Show("读卡器设置已保存");
        }

        private void TestCardReader()
        {
            var result = SmartCardManager.Instance.TestConnect(SelectedCardReader);
            // Item1 is the success flag; on failure Item2 carries the message shown in the warning
            // toast.
            Toast.Show(result.Item1 ? "读卡器连接成功" : result.Item2, result.Item1 ? MessageBoxImage.None : MessageBoxImage.Warning);
        }

        #endregion

        #region 修改密码

        /// <summary>
        /// 修改登录密码：原密码、新密码、确认密码
        /// </summary>
        public void SubmitNewPwd(Tuple<string, string, string> passwords)
        {
            // The tuple is read in the order old password, new password, repeat password.
            var oldPassword = passwords.Item1;
            var newPassword = passwords.Item2;
            var repeatPassword = passwords.Item3;
            // Only the old and new values are checked for blanks; a blank repeat still fails the
            // next check because it cannot equal a non-blank new password.
            if (string.IsNullOrWhiteSpace(oldPassword) || string.IsNullOrWhiteSpace(newPassword))
            {
                Toast.Show("请输入原密码和新密码");
                return;
            }

            if (newPassword != repeatPassword)
            {
                Toast.Show("两次输入的新密码不一致");
                return;
            }

            // The plain texts are compared before hashing, so identical input is rejected without
            // a server call.
            if (oldPassword == newPassword)
            {
                Toast.Show("新密码不能与原密码相同");
                return;
            }

            // The server call runs on a thread-pool thread, so this method returns before the
            // reply arrives.
            Task.Run(async () =>
            {
                // Each password is MD5-hashed, then RSA-encrypted with the public key held by
                // NewLoginViewModel, and Base64-encoded.
                var request = new LoginUpdatepwdRequest
                {
                    oldPassword = RsaUtil.EncryptBase64(Md5Util.Md5(oldPassword, false), NewLoginViewModel.RsaPublicKey),
                    newPassword = RsaUtil.EncryptBase64(Md5Util.Md5(newPassword, false), NewLoginViewModel.RsaPublicKey)
                };
                // The current login token is sent as the Authorization header.
                var headers = new Dictionary<string, string> { { "Authorization", Global.UserInfo.loginToken } };
                var result = await _loginService.LoginUpdatepwd(request, headers);
                // The toast is raised through the application dispatcher because this code runs
                // off the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Toast.Show(result.Success ? "密码修改成功" : result.ReturnMsg);
                });
            });
        }

        #endregion
    }
}
