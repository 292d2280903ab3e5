/*
 * Runs the WPF screen where cashier shortcut keys are viewed, edited and saved. On navigation it
 * reads two on/off flags from config and loads the key rows from the database, seeding them from a
 * built-in default table when none remain. It then splits the rows into a cash-counter list
 * (business type 1) and a business-function list (type 2). The view feeds back its two ListBoxes,
 * focus changes and edits through commands. Focus is tracked as one flat index running across both
 * lists. Saving writes each edited row back by id, stores the flags, publishes
 * ShowCommUseHotKeyEvent and closes the MainSecondRegion page.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Device;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.IO;
using MiveDor.Cashier.Infrastructure.IO.KeyboardInputting;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.UI;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.Manage.Processing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class MiveDorSetHotKeyViewModel : MiveDorViewModelBase, INavigationAware
    {
        #region Field
        /// <summary>
        /// Static, so every instance of this view model shares one data-access object for the
        /// hot-key table.
        /// </summary>
        private static MiveDor.Cashier.Data.DAL.EntityBaseDAL<MiveDor.Cashier.Model.DbEntity.pos_hotkey_new> _hotKey = new MiveDor.Cashier.Data.DAL.EntityBaseDAL<MiveDor.Cashier.Model.DbEntity.pos_hotkey_new>();
        /// <summary>
        /// 获取焦点的快捷输入框
        /// </summary>
        int curentFocusTextBoxIndex
        {
            get { return _curentFocusTextBoxIndex; }
            set
            {
                if (_curentFocusTextBoxIndex == value)
                {
                    return;
                }
                _curentFocusTextBoxIndex = value;
                this.OnPropertyChanged(() => this.curentFocusTextBoxIndex);
                RaisePropertyChanged(() => curentFocusTextBoxIndex);
                RaisePropertyChanged(() => IsEnableShortcutKeys);
            }
        }
        private int _curentFocusTextBoxIndex;
        readonly string textboxName = "hotKeyTextBox";
        /// <summary>
        /// Public and static, so the rows last loaded here are shared process-wide. SaveHotKey
        /// matches edited items back to these rows by id, so it relies on LoadHotkey having filled
        /// the list first.
        /// </summary>
        public static List<pos_hotkey_new> pos_Hotkeys = new List<pos_hotkey_new>();
        /// <summary>
        /// Default table used only when the stored table is empty or becomes empty after filtering.
        /// The first CombinationHotKeyModel argument is the business type: 1 puts the entry in the
        /// cash-counter list and 2 in the business-function list. Key.None with ModifierKeys.None
        /// seeds an entry with no key assigned.
        /// </summary>
        private static readonly Dictionary<MivedorHotKeyType, CombinationHotKeyModel> _hotKeyIniDataDic =
            new Dictionary<MivedorHotKeyType, CombinationHotKeyModel>()
            {
                /* 调用账目管理  */
                {MivedorHotKeyType.AccountManager, new CombinationHotKeyModel(1,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.SignOutAccount, new CombinationHotKeyModel(1,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.RestCash, new CombinationHotKeyModel(1,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.SettleAccount, new CombinationHotKeyModel(1,Key.Delete,ModifierKeys.None)},
                {MivedorHotKeyType.InOutAccount, new CombinationHotKeyModel(1,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.ChangePriceWhole, new CombinationHotKeyModel(1,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.ChangePriceIndividual, new CombinationHotKeyModel(1,Key.U,ModifierKeys.Alt)},
                {MivedorHotKeyType.ProductOfflineSearch, new CombinationHotKeyModel(1,Key.I,ModifierKeys.Alt)},
                {MivedorHotKeyType.ProductManageOfflineSearch, new CombinationHotKeyModel(1,Key.P,ModifierKeys.Alt)},
                {MivedorHotKeyType.AccountSearch, new CombinationHotKeyModel(1,Key.Y,ModifierKeys.Alt)},
                {MivedorHotKeyType.Refund, new CombinationHotKeyModel(1,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.TobaccoRefund, new CombinationHotKeyModel(1,Key.F12,ModifierKeys.None)},

                {MivedorHotKeyType.OpenDrawer, new CombinationHotKeyModel(1,Key.F1,ModifierKeys.None)},
                {MivedorHotKeyType.Relogin, new CombinationHotKeyModel(1,Key.F2,ModifierKeys.None)},
                {MivedorHotKeyType.RestIDcard, new CombinationHotKeyModel(1,Key.F3,ModifierKeys.None)},
                {MivedorHotKeyType.RestMagneticCard, new CombinationHotKeyModel(1,Key.F4,ModifierKeys.None)},
                {MivedorHotKeyType.RestWelfareCard, new CombinationHotKeyModel(1,Key.F5,ModifierKeys.None)},
                {MivedorHotKeyType.PullGoods, new CombinationHotKeyModel(1,Key.F11,ModifierKeys.None)},
                {MivedorHotKeyType.Add, new CombinationHotKeyModel(1,Key.A,ModifierKeys.Alt)},
                {MivedorHotKeyType.Sale, new CombinationHotKeyModel(1,Key.H,ModifierKeys.Alt)},
                {MivedorHotKeyType.Member, new CombinationHotKeyModel(1,Key.F,ModifierKeys.Alt)},
                {MivedorHotKeyType.Pay, new CombinationHotKeyModel(1,Key.G,ModifierKeys.Alt)},
                {MivedorHotKeyType.Retail,new CombinationHotKeyModel(1,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.Deposit,new CombinationHotKeyModel(1,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.DepositTake,new CombinationHotKeyModel(1,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.FlipPageRight,new CombinationHotKeyModel(1,Key.Right,ModifierKeys.None)},
                {MivedorHotKeyType.FlipPageLeft,new CombinationHotKeyModel(1,Key.Left,ModifierKeys.None)},

                /* 业务功能	 */
                {MivedorHotKeyType.OpenNextcashbill, new CombinationHotKeyModel(2,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.PullOutOpenCashier, new CombinationHotKeyModel(2,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.IndividualProcessing, new CombinationHotKeyModel(2,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.TemporaryMemoryStorage, new CombinationHotKeyModel(2,Key.None,ModifierKeys.None)},
                {MivedorHotKeyType.PendingCashier, new CombinationHotKeyModel(2,Key.None,ModifierKeys.None)},


                {MivedorHotKeyType.CommUseProduct, new CombinationHotKeyModel(2,Key.F10,ModifierKeys.None)},
                {MivedorHotKeyType.LeftPaneSales, new CombinationHotKeyModel(2,Key.F6,ModifierKeys.None)},
                {MivedorHotKeyType.CashReceipts, new CombinationHotKeyModel(2,Key.F7,ModifierKeys.None)},
                {MivedorHotKeyType.MemberIdentification, new CombinationHotKeyModel(2,Key.F8,ModifierKeys.None)},
                {MivedorHotKeyType.SettleAccountsMenu, new CombinationHotKeyModel(2,Key.F9,ModifierKeys.None)},
            };
        /// <summary>
        /// 固定的热键
        /// </summary>
        private readonly Dictionary<int, int> _solidKeyDic = new Dictionary<int, int>()
        {
            {Key.Space.GetHashCode(),1},
            {Key.Delete.GetHashCode(),1},
            {Key.Left.GetHashCode(),1},
            {Key.Right.GetHashCode(),1}
        };
        /// <summary>
        /// 特殊处理的热键  在展示的时候展示指定的符号
        /// </summary>
        private readonly Dictionary<Key, string> _escapeKeyDic = new Dictionary<Key, string>()
        {
            {Key.Left,"←"},
            {Key.Right,"→"},
        };
        /// <summary>
        /// Wraps LoadHotkey's work in its ExecuteActionAsync call.
        /// </summary>
        readonly LoadingShowExecutor _loadingShowExecutor = new LoadingShowExecutor();
        /// <summary>
        /// Reads and writes the IsEnableShortcutKeys and IsEnableOperatorTip config entries.
        /// </summary>
        private readonly DictionaryService _dictionaryService = new DictionaryService();
        #endregion

        #region Property

        /// <summary> 收银台快捷键设置collection </summary>
        public ObservableCollection<StatusKeyValueModel> frontOfficeCashierHotKeyColl
        {
            get
            {
                return this._frontOfficeCashierHotKeyColl;
            }
            set
            {
                if (Equals(this._frontOfficeCashierHotKeyColl, value))
                {
                    return;
                }
                // A new collection replaces the old one as a whole, and LoadHotkey always assigns
                // a fresh instance. So the Equals check only skips a set when the exact same
                // instance is assigned again.
                this._frontOfficeCashierHotKeyColl = value;
                this.OnPropertyChanged(() => this.frontOfficeCashierHotKeyColl);
                RaisePropertyChanged(() => frontOfficeCashierHotKeyColl);
                RaisePropertyChanged(() => IsEnableShortcutKeys);
                RaisePropertyChanged(() => curentFocusTextBoxIndex);
            }
        }

        private ObservableCollection<StatusKeyValueModel> _frontOfficeCashierHotKeyColl;

        /// <summary> 业务功能收银台快捷键设置collection </summary>
        public ObservableCollection<StatusKeyValueModel> businessFunctionHotKeyColl
        {
            get
            {
                return this._businessFunctionHotKeyColl;
            }
            set
            {
                if (Equals(this._businessFunctionHotKeyColl, value))
                {
                    return;
                }
                this._businessFunctionHotKeyColl = value;
                this.OnPropertyChanged(() => this.businessFunctionHotKeyColl);
                RaisePropertyChanged(() => businessFunctionHotKeyColl);
                RaisePropertyChanged(() => IsEnableShortcutKeys);
                RaisePropertyChanged(() => curentFocusTextBoxIndex);

            }
        }

        private ObservableCollection<StatusKeyValueModel> _businessFunctionHotKeyColl;

        /// <summary>
        /// Supplied by LoadCashAllTextBoxCommand from the view. SetUIFocus and NextSelectedCommand
        /// do nothing until both this list and bussListBox are set.
        /// </summary>
        public ListBox cashListBox
        {
            get { return cashListBox1; }
            set
            {
                if (object.Equals(this.cashListBox1, value))
                {
                    return;
                }
                this.cashListBox1 = value;
                this.OnPropertyChanged(() => this.cashListBox);
                RaisePropertyChanged(() => cashListBox);
                RaisePropertyChanged(() => IsEnableShortcutKeys);
                RaisePropertyChanged(() => curentFocusTextBoxIndex);
            }
        }
        private ListBox cashListBox1;

        public ListBox bussListBox
        {
            get { return bussListBox1; }
            set
            {
                if (object.Equals(this.bussListBox1, value))
                {
                    return;
                }
                this.bussListBox1 = value;
                this.OnPropertyChanged(() => this.bussListBox);
                RaisePropertyChanged(() => bussListBox);
                RaisePropertyChanged(() => IsEnableShortcutKeys);
                RaisePropertyChanged(() => curentFocusTextBoxIndex);
            }
        }
        private ListBox bussListBox1;

        /// <summary>
        /// Master switch for the shortcut screen. RestoreSystemDefault refuses to run while it is
        /// false, and SaveHotKey stores it under the IsEnableShortcutKeys config key.
        /// </summary>
        public bool IsEnableShortcutKeys
        {
            get
            {
                return this._isEnableShortcutKeys;
            }
            set
            {
                if (this._isEnableShortcutKeys == value)
                {
                    return;
                }
                // Turning shortcuts on also forces the confirmation tips on and tries to focus the
                // first box. Turning them off turns the tips off too. SetUIFocus returns at once
                // if the ListBoxes are not loaded yet, so the focus attempt is harmless before the
                // view exists.
                if (value)
                {
                    this.IsEnableTip = true;
                    SetUIFocus(0);
                }
                else
                {
                    this.IsEnableTip = value;
                }
                this.SetProperty(ref this._isEnableShortcutKeys, value, "IsEnableShortcutKeys");
                OnPropertyChanged(() => IsEnableShortcutKeys);
                RaisePropertyChanged(() => IsEnableShortcutKeys);
                RaisePropertyChanged(() => curentFocusTextBoxIndex);
            }
        }

        private bool _isEnableShortcutKeys;

        /// <summary>
        /// When true, ReturnCommand, SaveHotKey and RestoreSystemDefault ask for Yes/Cancel
        /// confirmation first. Saving copies this value to GlobalObject.IsShowShortcutKey and to
        /// the user's settings.
        /// </summary>
        public bool IsEnableTip
        {
            get
            {
                return this._isEnableTip;
            }
            set
            {
                if (this._isEnableTip == value)
                {
                    return;
                }
                this.SetProperty(ref this._isEnableTip, value, "IsEnableTip");
                OnPropertyChanged(() => IsEnableTip);
                RaisePropertyChanged(() => IsEnableTip);
                RaisePropertyChanged(() => IsEnableShortcutKeys);
                RaisePropertyChanged(() => curentFocusTextBoxIndex);

            }
        }

        private bool _isEnableTip;

        public DelegateCommand ReturnCommand
        {
            get
            {
                // Each read of the property builds a new command instance.
                return new DelegateCommand(() =>
                {
                    // Without tips enabled, the page closes without asking. With tips enabled,
                    // anything other than an explicit Yes (including a closed dialog) keeps the
                    // page open.
                    if (IsEnableTip)
                    {
                        if (XMessageBox.ShowMiveDorYesCancel("确定退出？", "操作提示", "确定", "取消") != true)
                        {
                            return;
                        }
                    }

                    // Leaving the screen, like a successful save, clears MainSecondRegion (the
                    // SecondView page this screen is shown in).
                    GlobalContainer.Resolve<IRegionManager>().Regions["MainSecondRegion"].RemoveAll();
                });
            }
        }

        public DelegateCommand<object> CheckHotKeyIsExistCommand
        {
            get
            {
                // Runs the duplicate check on the StatusKeyValueModel passed from the view.
                return this._checkHotKeyIsExistCommand ?? new DelegateCommand<object>(CheckHotKeyIsExist);
            }
        }
        private DelegateCommand<object> _checkHotKeyIsExistCommand;

        public DelegateCommand SaveHotKeyCommand
        {
            get
            {
                return this._saveHotKeyCommand ?? new DelegateCommand(SaveHotKey);
            }
        }

        private DelegateCommand _saveHotKeyCommand;

        /// <summary>
        /// 获取文本控件焦点
        /// </summary>
        public DelegateCommand<MiveDorHotKeyTextBox> GetFocusCommand
        {
            get
            {
                // Converts the focused box's SignID into a flat index by its position in
                // pos_Hotkeys. This only matches SetUIFocus's numbering when pos_Hotkeys lists the
                // cash-counter rows before the business rows, in display order. An id that is not
                // found leaves the index unchanged.
                return this._getFocusCommand ?? new DelegateCommand<MiveDorHotKeyTextBox>((t) =>
                    {
                        if (t != null)
                        {
                            int index = pos_Hotkeys.FindIndex(o => o.id == t.SignID);
                            if (index >= 0)
                            {
                                curentFocusTextBoxIndex = index;
                            }
                        }
                    });
            }
        }

        private DelegateCommand<MiveDorHotKeyTextBox> _getFocusCommand;

        /// <summary>
        /// 获取下一个选项得到焦点
        /// </summary>
        public DelegateCommand<string> NextSelectedCommand
        {
            get
            {
                // The string parameter picks the direction: a value that ToBoolean reads as true
                // moves forward, anything else moves back. Both directions wrap around across the
                // two lists.
                return this._nextSelectedCommand ?? new DelegateCommand<string>((s) =>
                 {
                     if (cashListBox == null || bussListBox == null)
                         return;

                     // Last valid flat index. With 27 cash and 10 business items it is 36. Moving
                     // forward from 36 wraps to 0, and moving back from 0 wraps to 36.
                     int tmp = cashListBox.Items.Count + bussListBox.Items.Count - 1;
                     if (s.ToBoolean())
                     {
                         curentFocusTextBoxIndex = curentFocusTextBoxIndex + 1;
                         if (curentFocusTextBoxIndex > tmp)
                         {
                             curentFocusTextBoxIndex = 0;
                         }
                     }
                     else
                     {
                         curentFocusTextBoxIndex = curentFocusTextBoxIndex - 1;
                         if (curentFocusTextBoxIndex < 0)
                         {
                             curentFocusTextBoxIndex = tmp;
                         }
                     }
                     // The setter above has already raised change notifications. This call moves
                     // real keyboard focus to the matching TextBox.
                     SetUIFocus(curentFocusTextBoxIndex);
                 });
            }
        }

        private DelegateCommand<string> _nextSelectedCommand;

        public DelegateCommand<ListBox> LoadCashAllTextBoxCommand
        {
            get
            {
                return this._loadCashAllTextBoxCommand ?? new DelegateCommand<ListBox>((o) =>
                        {
                            if (o == null)
                            {
                                return;
                            }
                            // Only the ListBox reference is stored. Focus is applied once the
                            // business list arrives, because SetUIFocus needs both lists.
                            cashListBox = o;
                        });
            }
        }

        private DelegateCommand<ListBox> _loadCashAllTextBoxCommand;

        public DelegateCommand<ListBox> LoadBussAllTextBoxCommand
        {
            get
            {
                return this._loadBussAllTextBoxCommand ?? new DelegateCommand<ListBox>((o) =>
                        {
                            if (o == null)
                            {
                                return;
                            }
                            // Both lists are present from here on, so the focus remembered in
                            // curentFocusTextBoxIndex can be applied now.
                            bussListBox = o;
                            SetUIFocus(curentFocusTextBoxIndex);
                        });
            }
        }

        private DelegateCommand<ListBox> _loadBussAllTextBoxCommand;

        public DelegateCommand IniHotKeyCommand
        {
            get
            {
                // The command used by the view for restoring default keys.
                return this._iniHotKeyCommand ?? new DelegateCommand(RestoreSystemDefault);
            }
        }

        private DelegateCommand _iniHotKeyCommand;

        public DelegateCommand LoadedCmd
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Resets the flat focus index to the first cash-counter box when the view
                    // loads. It does not move focus itself.
                    curentFocusTextBoxIndex = 0;
                });
            }
        }

        #endregion

        readonly DispatcherService _dispatcherService;
        readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// The base class receives null here.
        /// </summary>
        public MiveDorSetHotKeyViewModel(DispatcherService dispatcherService, IEventAggregator eventAggregator) : base(null)
        {
            this._dispatcherService = dispatcherService;
            _eventAggregator = eventAggregator;
        }

        public void LoadHotkey()
        {
            // All loading runs inside the loading executor, and the two collections are assigned
            // at its end.
            _loadingShowExecutor.ExecuteActionAsync(() =>
             {
                 // Writes the backing field directly, so no change notification fires and the tip
                 // flag read from config in OnNavigatedTo is overwritten by the global value.
                 this._isEnableTip = GlobalObject.IsShowShortcutKey;
                 var frontedStatusKeyValueModels = new List<StatusKeyValueModel>();  //收银柜台
                 var bussStatusKeyValueModels = new List<StatusKeyValueModel>();  //业务功能
                 pos_Hotkeys = _hotKey.GetAll();
                 // Rows for these three functions are dropped from the in-memory list only. They
                 // are neither shown nor saved, and if they were the only rows, the table counts
                 // as empty and is reseeded.
                 pos_Hotkeys.RemoveAll(o => o.funcName == MivedorHotKeyType.saveTheCaseForLater.GetDescription()
                                                    || o.funcName == MivedorHotKeyType.unlockScreen.GetDescription()
                                                    || o.funcName == MivedorHotKeyType.PullOutOpenCashier.GetDescription()
                 );
                 if (pos_Hotkeys.IsNullOrEmpty())
                 {
                     // Clears any leftover rows before reseeding, so the table holds exactly the
                     // defaults afterwards.
                     _hotKey.DeleteAll();
                     foreach (var item in _hotKeyIniDataDic)
                     {
                         // Each seeded entry gets a fresh id from IdWorker, shared by the database
                         // row and the display model. That shared id is how SaveHotKey and
                         // GetFocusCommand find rows again.
                         if (item.Value == null)
                             continue;
                         long id = IdWorker.Instance.nextId();
                         pos_hotkey_new model = new pos_hotkey_new()
                         {
                             id = id,
                             keyValue = item.Value.primaryKey.GetHashCode(),
                             modifiers = item.Value.combinKey.GetHashCode(),
                             keyName = KeyboardInputHelper.ConbinKeysConvertString(item.Value.combinKey, item.Value.primaryKey),
                             businessType = item.Value.bsType,
                             funcName = item.Key.GetDescription(),
                             hotkeyType = item.Key.ToInt()
                         };
                         pos_Hotkeys.Add(model);
                         _hotKey.Insert(model);
                         StatusKeyValueModel tmpModel = new StatusKeyValueModel()
                         {
                             Id = id,
                             IsDelKey = CheckIsSolidKey(item.Value.primaryKey.GetHashCode()),
                             Key = item.Key.GetDescription(),
                             value = GetShowTxtByKey(item.Value.combinKey, item.Value.primaryKey)
                         };
                         // Entries whose business type is neither 1 nor 2 are still inserted into
                         // the database but appear in neither list.
                         if (item.Value.bsType == 1)
                         {
                             frontedStatusKeyValueModels.Add(tmpModel);
                         }
                         else if (item.Value.bsType == 2)
                         {
                             bussStatusKeyValueModels.Add(tmpModel);
                         }
                     }
                 }
                 else
                 {
                     foreach (var item in pos_Hotkeys)
                     {
                         // Stored ints are parsed back into enums, falling back to None when
                         // parsing fails. GetShowTxtByKey then turns Left and Right into arrows
                         // and every other key into combination text.
                         StatusKeyValueModel tmpModel = new StatusKeyValueModel()
                         {
                             IsDelKey = CheckIsSolidKey(item.keyValue.ToInt()),
                             Key = item.funcName,
                             value = GetShowTxtByKey(EnumUtil.Parse<ModifierKeys>(item.modifiers.ToString(), ModifierKeys.None), EnumUtil.Parse<Key>(item.keyValue.ToString(), Key.None)),
                             Id = item.id
                         };
                         if (item.businessType == 1)
                         {
                             frontedStatusKeyValueModels.Add(tmpModel);
                         }
                         else if (item.businessType == 2)
                         {
                             bussStatusKeyValueModels.Add(tmpModel);
                         }
                     }
                 }
                 // Assigning new collections raises notifications through the property setters.
                 // This replaces whatever the view was showing.
                 frontOfficeCashierHotKeyColl = new ObservableCollection<StatusKeyValueModel>(frontedStatusKeyValueModels);
                 businessFunctionHotKeyColl = new ObservableCollection<StatusKeyValueModel>(bussStatusKeyValueModels);

             });
        }

        /// <summary>
        /// 检查是否存在相同的快捷键
        /// </summary>
        private void CheckHotKeyIsExist(object hotKeyValueModel)
        {
            // Anything that is not a StatusKeyValueModel, including null, is ignored.
            var hotKeyModel = hotKeyValueModel as StatusKeyValueModel;
            if (hotKeyModel == null)
            {
                return;
            }
            var keys = KeyboardInputHelper.SplitConbinKeys(hotKeyModel.value);
            // Entries whose key is F2 skip the duplicate check completely.
            if (keys.singleKey == Key.F2)//重新登陆
            {
                return;
            }
            if (frontOfficeCashierHotKeyColl.IsNotNullAndEmpty())
            {
                // Compares display text, so two entries clash when they show the same string, such
                // as the same modifier plus key, under a different function name. The entry being
                // edited is excluded by its Key, not its Id.
                var model = frontOfficeCashierHotKeyColl.Find(o => o.value == hotKeyModel.value && o.Key != hotKeyModel.Key);
                if (model != null && model.value.IsNotNullAndEmpty())
                {
                    // On a clash, the edited entry is cleared to the text for no key, and the
                    // toast names the function that already owns the combination. The cash-counter
                    // list is checked before the business list, and only the first clash is
                    // reported.
                    hotKeyModel.value = KeyboardInputHelper.ConbinKeysConvertString(ModifierKeys.None, Key.None);
                    ShowToast(model.Key + "已经存在快捷键" + model.value);
                    return;
                }
            }
            if (businessFunctionHotKeyColl.IsNotNullAndEmpty())
            {
                var model = businessFunctionHotKeyColl.Find(o => o.value == hotKeyModel.value && o.Key != hotKeyModel.Key);
                if (model != null && model.value.IsNotNullAndEmpty())
                {
                    hotKeyModel.value = KeyboardInputHelper.ConbinKeysConvertString(ModifierKeys.None, Key.None);
                    ShowToast(model.Key + "已经存在快捷键" + model.value);
                    return;
                }
            }
        }

        private void SaveHotKey()
        {
            // Any exception from the dialog, parsing, the database or config writes ends up in the
            // catch block below, which shows the message in a toast. Steps already completed stay
            // done.
            try
            {
                if (IsEnableTip)
                {
                    if (XMessageBox.ShowMiveDorYesCancel("确定保存？", "操作提示", "确定", "取消") != true)
                    {
                        return;
                    }
                }
                List<StatusKeyValueModel> allModels = new List<StatusKeyValueModel>();
                // Saving needs both lists to be non-empty. If either is empty, the method returns
                // silently without writing anything, showing a toast or closing the page.
                if (frontOfficeCashierHotKeyColl.IsNullOrEmpty())
                {
                    return;
                }
                allModels.AddRange(frontOfficeCashierHotKeyColl.ToList());

                if (businessFunctionHotKeyColl.IsNullOrEmpty())
                {
                    return;
                }
                allModels.AddRange(businessFunctionHotKeyColl.ToList());
                
                foreach (var item in allModels)
                {
                    // Each display item is matched to its loaded row by the shared id before the
                    // row is updated.
                    pos_hotkey_new exitModel = pos_Hotkeys.FirstOrDefault(o => o.id == item.Id);
                    if (exitModel != null)
                    {
                        // When no symbol matches, FirstOrDefault returns a default KeyValuePair
                        // whose Key is Key.None. The check below relies on that to tell an arrow
                        // entry from an ordinary combination.
                        var singleKey = _escapeKeyDic.Where(x => x.Value == item.value).FirstOrDefault();
                        if (singleKey.Key != Key.None)//特殊处理的单个按键
                        {
                            // An arrow symbol cannot be split as combination text, so the row is
                            // rebuilt from the Key itself, with no modifier.
                            exitModel.keyName = KeyboardInputHelper.GetKeyName(singleKey.Key);
                            exitModel.keyValue = singleKey.Key.GetHashCode();
                            exitModel.modifiers = ModifierKeys.None.GetHashCode();
                        }
                        else
                        {
                            var keys = KeyboardInputHelper.SplitConbinKeys(item.value);
                            // The stored name is the display text with any leading or trailing '+'
                            // and surrounding spaces removed. The key and modifier ints come from
                            // SplitConbinKeys.
                            exitModel.keyName = item.value.Trim('+').Trim();
                            exitModel.keyValue = keys.singleKeyInt;
                            exitModel.modifiers = keys.modifierKeysInt;
                        }
                    }
                    _hotKey.UpdateById(exitModel);
                }
                // The flags are written only after every row has been updated, so an exception
                // during the row loop leaves the config unchanged.
                _dictionaryService.SaveConfig("IsEnableShortcutKeys", IsEnableShortcutKeys.ToString());
                _dictionaryService.SaveConfig("IsEnableOperatorTip", IsEnableTip.ToString());
                new UserService().SaveShowShortcutKey(IsEnableTip);
                GlobalObject.IsShowShortcutKey = IsEnableTip;
                // Notifies other parts of the application that the shortcut settings changed. This
                // happens after the global flag is updated, so subscribers see the new value.
                GlobalContainer.Resolve<IEventAggregator>().GetEvent<ShowCommUseHotKeyEvent>().Publish();
                ShowToast("快捷键保存成功");
                // Closes the settings page the same way ReturnCommand does, but only after a
                // successful save.
                GlobalContainer.Resolve<IRegionManager>().Regions["MainSecondRegion"].RemoveAll();
            }
            catch (Exception e)
            {
                ShowToast("快捷键保存失败" + e.Message);
            }
        }

        /// <summary>
        /// 设置获取UI焦点
        /// </summary>
        /// <param name="index"></param>
        private void SetUIFocus(int index)
        {
            // Focus can only be placed once the view has supplied both ListBoxes.
            if (cashListBox == null || bussListBox == null)
                return;

            // Indices outside 0 to total-1 are ignored rather than wrapped. Wrapping happens only
            // in NextSelectedCommand.
            if (index > cashListBox.Items.Count + bussListBox.Items.Count - 1 || index < 0)
                return;
            int flatIndex = index;
            // Maps the flat index to a list and a local index. With 27 cash items, flat index 30
            // selects the business list at position 3, and flat index 5 stays in the cash list at
            // 5.
            ListBox listBox = index > (cashListBox.Items.Count - 1) ? bussListBox : cashListBox;
            index = index > (cashListBox.Items.Count - 1) ? (index - cashListBox.Items.Count) : index;
            TextBox textBox = null;
            // ContainerFromIndex returns null when that item's container has not been generated
            // yet, and focus is then left unchanged.
            var checkListBoxItem = listBox.ItemContainerGenerator.ContainerFromIndex(index) as System.Windows.Controls.ListBoxItem;
            if (checkListBoxItem == null)
                return;
            // Finds the TextBox named hotKeyTextBox inside the item's visual tree. The view's item
            // template must use that name.
            textBox = UiComponentHelper.FindVisualChildItem<TextBox>(checkListBoxItem, textboxName);
            if (textBox != null)
            {
                // Focus is applied later through the dispatcher. The saved index is set at that
                // moment, from the flat index captured before it was split into a local one.
                _dispatcherService.BeginInvoke(() =>
                {
                    curentFocusTextBoxIndex = flatIndex;
                    textBox.Focus();
                });

            }
        }

        /// <summary>
        /// 检查是否是固定的热键
        /// </summary>
        /// <param name="keyInt"></param>
        private bool CheckIsSolidKey(int keyInt)
        {
            // True only for keys listed in _solidKeyDic with the value 1, which covers all four
            // entries in that table.
            return _solidKeyDic.IsNotNullAndEmpty() && _solidKeyDic.ContainsKey(keyInt) && _solidKeyDic[keyInt] == 1;
        }
        private string GetShowTxtByKey(ModifierKeys modifierKeys, Key key)
        {
            // Arrow keys show as a symbol whatever their modifiers are. Every other key goes
            // through ConbinKeysConvertString.
            if (_escapeKeyDic.IsNotNullAndEmpty() && _escapeKeyDic.ContainsKey(key))
                return _escapeKeyDic[key];
            return KeyboardInputHelper.ConbinKeysConvertString(modifierKeys, key);
        }

        /// <summary>恢复系统默认设置</summary>
        public void RestoreSystemDefault()
        {
            // Does nothing while shortcuts are disabled, so defaults can only be restored when the
            // master switch is on.
            if (!IsEnableShortcutKeys)
                return;
            if (IsEnableTip)
            {
                if (XMessageBox.ShowMiveDorYesCancel("确定恢复为系统默认设置", "操作提示", "确定", "取消") != true)
                {
                    return;
                }
            }
            // Emptying the table makes the LoadHotkey call below take its seeding path, which
            // rebuilds every row from _hotKeyIniDataDic with new ids.
            _hotKey.DeleteAll();
            LoadHotkey();
            SetUIFocus(curentFocusTextBoxIndex);
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The master switch is set first. If it becomes true, it also forces IsEnableTip on,
            // and the next line then sets the tip flag from config.
            IsEnableShortcutKeys = _dictionaryService.GetConfigBool("IsEnableShortcutKeys");
            IsEnableTip = _dictionaryService.GetConfigBool("IsEnableOperatorTip");
            // Runs on every navigation. Together with IsNavigationTarget returning true, an
            // existing instance reloads fresh data each time it is shown.
            LoadHotkey();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses an existing instance of this view model instead of
            // creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
    }
}
