/*
 * Backs the hardware settings page. It loads the sale configuration for NFC (N5/N6), the N7 device
 * binding and the school payment switch, writes user changes back through PosSettingService and
 * UserService, and opens sub-setting pages. Toggle setters call Save, which maps the view state
 * onto PayParameter, persists it and publishes PayTypeN7ReloadEvent and SaleConfigChangedEvent.
 * The isInit flag is raised for the whole of OnNavigatedTo, so loading stored values does not
 * save, open payment hardware or roll back toggles. Sub-pages open through MoreSetting, which
 * checks a per-view authority key, then SetParamKeys, which parses the view name into
 * EnumSettingType and navigates the matching regions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.Client.Business.Pay;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.NFC;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.AIRecognition;
using MiveDor.Cashier.Client.Views.Cashier;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.N7HD;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.UI.View.Extensions;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 硬件设置
    /// </summary>
    public class HardwareSettingViewModel:MiveDorViewModelBase,INavigationAware
    {
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly NavManager _navManager;
        private readonly IContainerProvider _containerProvider;
        private readonly IMiveDorPayService _miveDorPayService;
        private readonly IOperationCheck _operationCheck;
        /// <summary>
        /// Reads and writes the school payment switch and its serial port settings.
        /// </summary>
        private readonly UserService _userService = new UserService();
        /// <summary>
        /// Loads and saves the SaleConfig edited on this page.
        /// </summary>
        private readonly PosSettingService _posSettingService = new PosSettingService();
        private string _labelType = "";
        /// <summary>
        /// True only while OnNavigatedTo loads stored values. SchoolPaySwitch, UseN5N6, UseN7DH and
        /// Save check it to skip persisting and side effects during that load.
        /// </summary>
        private bool isInit;
        private readonly IDialogService _dialogService;
        public HardwareSettingViewModel(IContainerProvider containerProvider, IMiveDorPayService miveDorPayService,  IRegionManager regionManager, IEventAggregator eventAggregator, NavManager navManager, IDialogService dialogService,
            IOperationCheck operationCheck)
        {
            _containerProvider = containerProvider;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _navManager = navManager;
            _dialogService = dialogService;
            _operationCheck = operationCheck;
            _miveDorPayService = miveDorPayService;
            // Maps view names to the permission that MoreSetting asks AuthorityManager for. A name
            // not listed here opens with no permission check; SchoolPaySetView, for example, is
            // not listed.
            aythorityCollection = new List<Tuple<string, AuthorityKey>>()
            {
                Tuple.Create("PayTicketView", AuthorityKey.CheckoutReceipt),
                Tuple.Create("TicketTypeView", AuthorityKey.SmallTicketPrinting),
                Tuple.Create("LabelTemplateSetView", AuthorityKey.LabelTemplate),
                Tuple.Create("PrinterSetView", AuthorityKey.printerSetting),
                Tuple.Create("ViceScreenSetView", AuthorityKey.SecondaryScreenSettings),
                Tuple.Create("ClientShowSetView", AuthorityKey.CustomerDisplaySettings),
                Tuple.Create("CardReaderSettingView", AuthorityKey.set_card_reader),
                Tuple.Create("CashBoxView", AuthorityKey.set_cashbox)
            };
        
            // The N7 commands are created here when the object is built, while the other commands
            // are built the first time their properties are read.
            EditN7Command = new DelegateCommand(EditN7Method);
            DelectN7Command = new DelegateCommand(DelectN7Method);
        }

        /// <summary>
        /// 编辑N7
        /// </summary>
        private void EditN7Method()
        {
            // Opens the N7 binding dialog. OnCallback stores the chosen device only when the
            // dialog returns OK.
            _dialogService.ShowDialog("N7BindingView", null, OnCallback);
        }

        /// <summary>
        /// 解绑N7
        /// </summary>
        private void DelectN7Method()
        { 
            // Asks for confirmation, showing the current N7DHCode in the text.
            // ShowDialogTopmostMask returns a nullable result, and only an explicit true unbinds.
            var result = new OKCancelDialogResult()
            {
                CustomTitle = "解绑提示",
                CustomText = $"确认要解除'{N7DHCode}'与收银机的绑定关系吗?",
                ConfirmText = "确认",
                CancelText = "取消",
                CloseVisibility = System.Windows.Visibility.Visible,
                CustomIcon = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(
                    "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Pay/MiveDor/success.png"))
            }.ShowDialogTopmostMask();
            if (result == true)
            {
                // The code is cleared before Save runs, so Save writes an empty N7UserId and a
                // null N7DHCode, which removes the binding from the stored config.
                this.N7DHCode = null;
                this.Save();
            }
        }

        private void OnCallback(IDialogResult result)
        {
            // Cancel or close leaves the current binding untouched.
            if (result.Result != ButtonResult.OK)
            {
                return;
            }
            // The dialog passes the selected device under the "result" key. Its TerminalMac
            // becomes the displayed N7 code and its TerminalNo the N7 terminal id, and Save then
            // records the current user as the owner of the binding.
            ShowN7HDCombox returnValue = result.Parameters.GetValue<ShowN7HDCombox>("result");
            this.N7DHCode = returnValue.TerminalMac;
            this.PayParameter.N7TerminalId = returnValue.TerminalNo;
            //绑定成功保存数据库
            this.Save();
        }

        private DelegateCommand nFCDescCmd;
        public DelegateCommand NFCDescCmd => nFCDescCmd ?? (nFCDescCmd = new DelegateCommand(NFCDescCmdMethod));

        private DelegateCommand editN7Command;
        public DelegateCommand EditN7Command
        {
            get => editN7Command;
            set
            {
                if (Equals(editN7Command, value))
                {
                    return;
                }
                editN7Command = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand delectN7Command;
        public DelegateCommand DelectN7Command
        {
            get => delectN7Command;
            set
            {
                if (Equals(delectN7Command, value))
                {
                    return;
                }
                delectN7Command = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 更多设置命令
        /// </summary>
        public ICommand MoreSettingCommand => new DelegateCommand<string>(MoreSetting);
        
        /// <summary>
        /// 电子秤设置命令
        /// </summary>
        public DelegateCommand ElectronicScaleCommand => electronicScaleCommand ?? (electronicScaleCommand = new DelegateCommand(ElectronicScaleMethod));
        /// <summary>
        /// 电子秤设置命令
        /// </summary>
        private DelegateCommand electronicScaleCommand;

        /// <summary>
        /// 条码秤设置命令
        /// </summary>
        public DelegateCommand BarcodeScaleCommand => barcodeScaleCommand ?? (barcodeScaleCommand = new DelegateCommand(BarcodeScaleMethod));
        /// <summary>
        /// 条码秤设置命令
        /// </summary>
        private DelegateCommand barcodeScaleCommand;

        /// <summary>
        /// 小票打印设置
        /// </summary>
        private DelegateCommand<string> receiptPrintCommand;
        /// <summary>
        /// Goes straight to SetParamKeys, so the view name is not looked up in aythorityCollection.
        /// </summary>
        public DelegateCommand<string> ReceiptPrintCommand => receiptPrintCommand ?? (receiptPrintCommand = new DelegateCommand<string>(ReceiptPrintMethod));

        /// <summary>
        /// 价签打印设置
        /// </summary>
        private DelegateCommand priceTagPrintCommand;
        public DelegateCommand PriceTagPrintCommand => priceTagPrintCommand ?? (priceTagPrintCommand = new DelegateCommand(PriceTagPrintMethod));

        /// <summary>
        /// 标签打印设置
        /// </summary>
        private DelegateCommand labelPrintCommand;
        public DelegateCommand LabelPrintCommand => labelPrintCommand ?? (labelPrintCommand = new DelegateCommand(LabelPrintMethod));

        /// <summary>
        /// 预包装打印设置
        /// </summary>
        private DelegateCommand prePackagedPrintCommand;
        public DelegateCommand PrePackagedPrintCommand => prePackagedPrintCommand ?? (prePackagedPrintCommand = new DelegateCommand(PrePackagedPrintMethod));

        /// <summary>
        /// 副屏
        /// </summary>
        private DelegateCommand<string> secondaryScreenSettingCommand;
        public DelegateCommand<string> SecondaryScreenSettingCommand => secondaryScreenSettingCommand ?? (secondaryScreenSettingCommand = new DelegateCommand<string>(SecondaryScreenMethod));

        /// <summary>
        /// 客显
        /// </summary>
        private DelegateCommand<string> customerShowSettingCommand;
        public DelegateCommand<string> CustomerShowSettingCommand => customerShowSettingCommand ?? (customerShowSettingCommand = new DelegateCommand<string>(CustomerShowMethod));

        /// <summary>
        /// 钱箱
        /// </summary>
        private DelegateCommand<string> openCashBoxSettingCommand;
        public DelegateCommand<string> OpenCashBoxSettingCommand => openCashBoxSettingCommand ?? (openCashBoxSettingCommand = new DelegateCommand<string>(OpenCashBoxSettingMethod));

        /// <summary>
        /// 校园支付开关
        /// </summary>
        private bool _schoolPaySwitch;

        /// <summary>
        /// 串口信息
        /// </summary>
        private string _serialInfo;

        public bool SchoolPaySwitch
        {
            get => _schoolPaySwitch;
            set
            {
                // The equality check comes first, so a repeated value raises no change
                // notification and does not re-run the open or close steps below.
                if (_schoolPaySwitch == value) return;
                SetProperty(ref _schoolPaySwitch, value);
                // During OnNavigatedTo the stored value is only displayed. Persisting, and opening
                // or closing the payment manager, happen only for changes made after loading,
                // including changes made by the SchoolPayParaChangeEvent handler.
                if(isInit)
                { 
                    return;
                }
                // The new state is persisted before any device is touched, in both branches.
                _userService.SaveSchoolPayOpen(_schoolPaySwitch);
                if (_schoolPaySwitch)
                {
                    // Enabling first opens the school payment settings page. It then clears the
                    // cached terminal parameters, opens the payment manager and the school pay
                    // service, reloads payment methods and publishes GlobalObject.SaleConfig in
                    // SaleConfigChangedEvent.
                    MoreSetting("SchoolPaySetView");
                    ShareData.SchoolTerminalPara = null;
                    HaimaPayManger.Instance.Open();
                    _miveDorPayService.OpenSchoolPay();
                    Pos.Instance.LoadPaymentMethods();
                    _eventAggregator.GetEvent<SaleConfigChangedEvent>().Publish(GlobalObject.SaleConfig);
                }
                else
                {
                    // Disabling only closes the payment manager; payment methods are not reloaded
                    // here.
                    HaimaPayManger.Instance.Close();
                }
            }
        }

        /// <summary>
        /// 串口信息
        /// </summary>
        public string SerialInfo
        {
            get => _serialInfo;
            set
            {
                if (string.Equals(_serialInfo, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _serialInfo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否开启N5/N6
        /// </summary>
        private bool useN5N6;

        public bool UseN5N6
        {
            get => useN5N6;
            set
            {
                if (useN5N6 == value)
                {
                    return;
                }
                useN5N6 = value;
                OnPropertyChanged();
                // Turning N5/N6 on while offline, outside of loading, is first accepted and saved.
                // OfflineFuncCheck runs at once, and after 20 ms the UI thread sets the property
                // back to false, which re-enters this setter and saves again. Because the revert
                // is dispatched from a background task, it runs only after this setter has
                // returned.
                if(value && !GlobalData.Instance.IsOnline && !isInit)
                {
                    Task.Run(async () =>
                    {
                        await Task.Delay(20);
                        InvocationHelper.DispatchInUiThread(()=>
                        {
                            UseN5N6 = false;
                        });
                    });
                    _operationCheck.OfflineFuncCheck();
                }
                // Save runs for changes in either direction; during loading it returns at once.
                Save();
            }
        }


        /// <summary>
        /// 是否为消费类型
        /// </summary>
        private bool isConsumer;

        public bool IsConsumer
        {
            get => isConsumer;
            set
            {
                if (isConsumer == value)
                {
                    return;
                }
                isConsumer = value;
                OnPropertyChanged();
                // Save turns this flag into NFCType.Consumer or NFCType.Recharge.
                Save();
            }
        }

        /// <summary>
        /// N7门店编号
        /// </summary>
        private int n7StoreId;
        public int N7StoreId
        {
            get => n7StoreId;
            set
            {
                if (n7StoreId == value)
                {
                    return;
                }
                n7StoreId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否开启N7DH
        /// </summary>
        private bool useN7DH;

        public bool UseN7DH
        {
            get => useN7DH;
            set
            {
                if (useN7DH == value)
                {
                    return;
                }
                useN7DH = value;
                OnPropertyChanged();
                // Same offline rollback as UseN5N6: the value is set and saved, then reset to
                // false after 20 ms on the UI thread.
                if(value && !GlobalData.Instance.IsOnline && !isInit)
                {
                    Task.Run(async () =>
                    {
                        await Task.Delay(20);
                        InvocationHelper.DispatchInUiThread(()=>
                        {
                            UseN7DH = false;
                        });
                    });
                    _operationCheck.OfflineFuncCheck();
                }
                Save();
            }
        }

        private string n7DHCode;
        /// <summary>
        /// Unlike the toggles, changing the code does not save. Callers run Save themselves, as the
        /// unbind method and the binding callback do.
        /// </summary>
        public string N7DHCode
        {
            get => n7DHCode;
            set
            {
                if (string.Equals(n7DHCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                n7DHCode = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// 支付参数
        /// </summary>
        private SaleConfig payParameter;
        /// <summary>
        /// Holds the SaleConfig loaded in InitConfig. Save writes the view state into this same
        /// object before persisting it.
        /// </summary>
        public SaleConfig PayParameter
        {
            get => payParameter;
            set
            {
                if (Equals(payParameter, value))
                {
                    return;
                }
                payParameter = value;
                OnPropertyChanged();
            }
        }
        
        private List<Tuple<string,AuthorityKey>> aythorityCollection;
        private Dictionary<string, FrameworkElement> settingTypes;

        /// <summary>
        /// 小票打印设置事件
        /// </summary>
        /// <param name="strViewName"></param>
        public void ReceiptPrintMethod(string strViewName)
        {
            SetParamKeys(strViewName);
        }

        /// <summary>
        /// 价签打印设置事件
        /// </summary>
        public void PriceTagPrintMethod()
        {
            // The three label entry points share one dialog and differ only in label type and
            // title. Price tags, for example, use LabelType.Price with the title 价签.
            LabelPrintMethod(LabelType.Price, "价签");
        }

        /// <summary>
        /// 标签打印设置事件
        /// </summary>
        public void LabelPrintMethod()
        {
            LabelPrintMethod(LabelType.Label, "标签");
        }

        /// <summary>
        /// 预包装打印设置
        /// </summary>
        public void PrePackagedPrintMethod()
        {
            LabelPrintMethod(LabelType.PrePacka, "预包装");
        }

        /// <summary>
        /// 标签打印设置
        /// </summary>
        /// <param name="labelType"></param>
        /// <param name="labelTitle"></param>
        private void LabelPrintMethod(LabelType labelType, string labelTitle)
        {
            // A new view and a new LabelPrintViewModel are created on each call, and the view
            // model is handed this view's canvas.
            LabelPrinterSettingView labelSetting = new LabelPrinterSettingView();
            labelSetting.LabelTitle = labelTitle;
            labelSetting.DataContext = new LabelPrintViewModel(labelType, true, labelSetting.canvas, false, true);
            labelSetting.ShowDialogTopmostMask();
        }
        
        /// <summary>
        /// 副屏设置
        /// </summary>
        /// <param name="strViewName"></param>
        public void SecondaryScreenMethod(string strViewName)
        {
            // Secondary screen, customer display and cash box go through MoreSetting, so their
            // permission keys in aythorityCollection are checked.
            MoreSetting(strViewName);
        }
        /// <summary>
        /// 客显设置
        /// </summary>
        /// <param name="strViewName"></param>
        public void CustomerShowMethod(string strViewName)
        {
            MoreSetting(strViewName);
        }

        /// <summary>
        /// 钱箱设置
        /// </summary>
        /// <param name="strViewName"></param>
        public void OpenCashBoxSettingMethod(string strViewName)
        {
            MoreSetting(strViewName);
        }

        /// <summary>
        /// 更多设置
        /// </summary>
        /// <param name="viewName"></param>
        private void MoreSetting(string viewName)
        {
            _targetViewName = viewName;
            // FirstOrDefault on this list of tuples returns null for an unlisted name, and that
            // case opens the view directly. A listed name opens only from the callback given to
            // Authorize; "CashBoxView", for example, is gated by AuthorityKey.set_cashbox.
            var authorKey = aythorityCollection.FirstOrDefault(o => o.Item1 == viewName);
            if (authorKey == null)
            {
                AuthoritySettingResult(true, viewName);
                return;
            }
            AuthorityManager.Instance.Authorize(authorKey.Item2, () =>
            {
               AuthoritySettingResult(true, viewName);
            });
        }

        private void NFCDescCmdMethod()
        {
            var s = _containerProvider.Resolve<NFCDescView>().ShowDialogTopmostMask();
        }
        
        /// <summary>
        /// 权限认证完成后的逻辑继续执行
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="viewName"></param>
        private void AuthoritySettingResult(bool obj, string viewName)
        {
            // The flag is true on both paths from MoreSetting. A null or empty view name is
            // ignored here rather than passed to SetParamKeys, where it would fail to parse and
            // throw.
            if (obj)
            {
                if (!string.IsNullOrEmpty(viewName))
                {
                    SetParamKeys(viewName);
                }
            }
        }

        private string _targetViewName;

        /// <summary>
        /// 打开子窗口
        /// </summary>
        /// <param name="viewName"></param>
        public void SetParamKeys(string viewName)
        {
            // This Enum.TryParse overload is case-sensitive, so the view name must match an
            // EnumSettingType member exactly, and anything else throws a ServiceException that
            // names the code. A name that parses but has no case below does nothing.
            if (!Enum.TryParse(viewName, out EnumSettingType enumSettingType))
            {
                throw new Infrastructure.ExceptionHandling.ServiceException("参数错误，未知的功能代码：" + viewName);
            }
            var navigationParameters = new NavigationParameters();
            switch (enumSettingType)
            {
                
                // Most pages follow one pattern. SecondView goes into MainSecondRegion with the
                // page title in the "Title" parameter, then the page itself goes into
                // MainSecondWorkRegion. Printer, for example, gets the title 打印机设置 and
                // PrinterSetView.
                case EnumSettingType.Printer:
                  
                    navigationParameters.Add("Title", "打印机设置");
                    _navManager.RequestNavigate<SecondView>("MainSecondRegion", navigationParameters,false);
                    _navManager.RequestNavigate<PrinterSetView>("MainSecondWorkRegion",null, false);
                    break;
                case EnumSettingType.SecondaryScreen:
                   
                    navigationParameters.Add("Title", "副屏设置");
                    _navManager.RequestNavigate<SecondView>("MainSecondRegion", navigationParameters,false);
                    _navManager.RequestNavigate<ViceScreenSetView>("MainSecondWorkRegion",null, false);
                    break;
                case EnumSettingType.Clientshow:
                   
                    navigationParameters.Add("Title", "客显");
                    _navManager.RequestNavigate<SecondView>("MainSecondRegion", navigationParameters,false);
                    _navManager.RequestNavigate<ClientShowSetView>("MainSecondWorkRegion",null, false);
                    break;
                case EnumSettingType.CashRegister:
                   
                    navigationParameters.Add("Title", "钱箱");
                    _navManager.RequestNavigate<SecondView>("MainSecondRegion", navigationParameters,false);
                    _navManager.RequestNavigate<CashBoxView>("MainSecondWorkRegion",null, false);
                    break;
                case EnumSettingType.SchoolPay:
                    
                    navigationParameters.Add("Title", "串口");
                    _navManager.RequestNavigate<SecondView>("MainSecondRegion", navigationParameters,false);
                    _navManager.RequestNavigate<SchoolPaySetView>("MainSecondWorkRegion",null, false);
                    break;
                case EnumSettingType.PaymentParaView:

                    navigationParameters.Add("Title", "支付参数");
                    _navManager.RequestNavigate<SecondView>("MainSecondRegion", navigationParameters,false);
                    _navManager.RequestNavigate<PaymentParaView>("MainSecondWorkRegion",null, false);
                    break;
                case EnumSettingType.ProductSetView:

                    navigationParameters.Add("Title", "商品展示");
                    _navManager.RequestNavigate<SecondView>("MainSecondRegion", navigationParameters,false);
                    _navManager.RequestNavigate<ProductSetView>("MainSecondWorkRegion",null, false);
                    break;
                case EnumSettingType.FunctionKeyView:

                    navigationParameters.Add("Title", "快捷键设置");
                    _navManager.RequestNavigate<SecondView>("MainSecondRegion", navigationParameters,false);
                    _navManager.RequestNavigate<MiveDorSetHotKeyView>("MainSecondWorkRegion",null, false);
                    break;
                case EnumSettingType.CardReaderSettingView:

                    navigationParameters.Add("Title", "离线会员卡读卡器");
                    _navManager.RequestNavigate<SecondView>("MainSecondRegion", navigationParameters,false);
                    _navManager.RequestNavigate<CardReaderSettingView>("MainSecondWorkRegion",null, false);
                    break;
                case EnumSettingType.LabelTemplateSetView:

                    navigationParameters.Add("Title", "标签模板设置");
                    _navManager.RequestNavigate<SecondView>("MainSecondRegion", navigationParameters,false);
                    _navManager.RequestNavigate<LabelTemplateSetView>("MainSecondWorkRegion",null, false);
                    break;
                // These pages have their own title and close the overlay region themselves
                // (TicketTypeViewModel.ReturnCommand, ModifyPwdView's UnLoadSubContentEvent,
                // AiSettingViewModel.ReturnCommand).
                case EnumSettingType.TicketTypeView:
                    _navManager.RequestNavigate<TicketTypeView>("OverlayRegion",null, false);
                    break;
                case EnumSettingType.ModifyPwdView:
                    _navManager.RequestNavigate<ModifyPwdView>("OverlayRegion",null, false);
                    break;
                // Both enum names open the same AI settings page.
                case EnumSettingType.AISettingView:
                case EnumSettingType.AiSetting:
                    _navManager.RequestNavigate<AISettingsView>("OverlayRegion",null, false);
                    break;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance, so OnNavigatedTo reloads all values
            // and re-subscribes on each visit.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Removes the handler added on arrival. School payment changes made while the page is
            // away are picked up by the reload in OnNavigatedTo instead.
            _eventAggregator.GetEvent<SchoolPayParaChangeEvent>().Unsubscribe(InitSchoolPayData);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The flag brackets both loads. It must be set before the first property assignment
            // and cleared after the last, or loading would save the config, open payment hardware
            // or trigger the offline rollback.
            isInit = true;
            // Subscribing on every arrival is balanced by the unsubscribe in OnNavigatedFrom. The
            // handler later runs with isInit false, so a changed switch value is persisted and
            // acted on.
            _eventAggregator.GetEvent<SchoolPayParaChangeEvent>().Subscribe(InitSchoolPayData);
            InitSchoolPayData();
            InitConfig();
            isInit = false;
        }

        private void InitConfig()
        {
            // PayParameter is assigned first because the lines below, and Save, read it.
            PayParameter = _posSettingService.GetSaleConfig();
            UseN5N6 = PayParameter.IsNFC;
            IsConsumer = PayParameter.NFCType == NFCType.Consumer;
            UseN7DH = PayParameter.IsOpenN7DH;
            N7DHCode = PayParameter.N7DHCode;
            // An N7 binding belongs to the user who made it. If the stored owner differs from the
            // signed-in user, the code is hidden and the owner cleared in memory only, since Save
            // does nothing while loading.
            if(!Global.UserInfo.userId.Equals(PayParameter.N7UserId))
            {
                PayParameter.N7UserId = "";
                N7DHCode = null;
            }
        }

        private void Save()
        {
            // Skipped while loading, so assigning stored values neither writes them straight back
            // nor publishes events.
            if(isInit)
            {
                return;
            }
            PayParameter.IsNFC = UseN5N6;
            // If NFC is wanted but not yet open, Save tries to load the reader; when LoadNFC
            // returns false, IsNFC is stored as false.
            if(UseN5N6 && GlobalNfc.NfcStatus != NfcStatus.Opened)
            {
                if(!_containerProvider.Resolve<NFCHandle>().LoadNFC())
                {
                    PayParameter.IsNFC = false;
                }
            }
            if(IsConsumer)
            {
                PayParameter.NFCType = NFCType.Consumer;
            }
            else
            {
                PayParameter.NFCType = NFCType.Recharge;
            }
            // The binding owner follows the code: a non-null code records the current user, and a
            // null code clears the owner.
            PayParameter.IsOpenN7DH = useN7DH;
            if (N7DHCode != null)
            {
                PayParameter.N7UserId = Global.UserInfo.userId;
            }
            else
            {
                PayParameter.N7UserId = "";
            }
            PayParameter.N7DHCode = N7DHCode;
            // After persisting, PayTypeN7ReloadEvent and SaleConfigChangedEvent are published.
            // Listeners receive the AdaptClone result, not PayParameter itself.
            _posSettingService.SaveSaleConfig(PayParameter);
            _eventAggregator.GetEvent<PayTypeN7ReloadEvent>().Publish();
            _eventAggregator.GetEvent<SaleConfigChangedEvent>().Publish(PayParameter.AdaptClone<SaleConfig>());
        }

        private void InitSchoolPayData()
        {
            // Reads the stored switch. Outside of loading, this assignment runs the setter's side
            // effects when the value differs.
            SchoolPaySwitch = _userService.SchoolPayOpen();
            var schoolPara = _userService.SchoolPaySerial();
            if (schoolPara != null)
            {
                // SerialInfo is built in two steps: an RS232 port COM3 at 9600, for example, gives
                // "RS232，COM3，波特率9600". With no stored serial settings it is an empty string.
                if (schoolPara.PortType == PortType.Usb)
                {
                    SerialInfo = "USB，";
                }
                else
                {
                    SerialInfo = "RS232，";
                }
                SerialInfo += $"{schoolPara.PortName}，波特率{schoolPara.ComBaudRate}";
            }
            else
            {
                SerialInfo = "";
            }
        }

        public void ElectronicScaleMethod()
        {
            // Opening needs the ElectronicScale permission. The callback receives whether it was
            // granted and navigates only on true.
            AuthorityManager.Instance.GetAuthority(AuthorityKey.ElectronicScale, (hasPermission) =>
            {
                AuthorityElectronicScale(hasPermission);
            });
        }

        private void AuthorityElectronicScale(bool obj)
        {
            if (obj)
            {
                NavigationParameters navigationParameters = new NavigationParameters();
                navigationParameters.Add("Title", "电子秤设置");
                _navManager.RequestNavigate<SecondView>("MainSecondRegion", navigationParameters, false);
                _navManager.RequestNavigate<ElectronicBalanceView>("MainSecondWorkRegion", null, false);
            }
        }

        public void BarcodeScaleMethod()
        {
            // The barcode scale page is gated by the same ElectronicScale permission.
            AuthorityManager.Instance.GetAuthority(AuthorityKey.ElectronicScale, AuthorityBarcodeScale);
        }

        private void AuthorityBarcodeScale(bool obj)
        {
            if (obj)
            {
                NavigationParameters navigationParameters = new NavigationParameters();
                navigationParameters.Add("Title", "条码秤");
                // Unlike the other pages, the barcode scale opens in the MaskHost region in one
                // navigation, with its title passed as a parameter.
                _navManager.RequestNavigate<BarcodeScaleView>("MaskHost", navigationParameters, false);
            }
        }
    }
}
