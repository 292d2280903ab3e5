/*
 * Backs the AI settings screen. On construction it fills the vendor list from the AiVendor enum
 * and selects the stored vendor and enabled flag. It also hooks AiManager state changes and reads
 * the service state on a background task. Save writes the new setting and publishes
 * AiSettingChangedEvent. Only when the enabled flag changed does it start a background restart or
 * stop, while a modal loading window blocks the UI thread. The _isExecuting flag is shared by Save
 * and the completion callbacks, which clear it when the restart or stop finishes or fails.
 */
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System;
using System.Threading.Tasks;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Sys.Ai;
using MiveDor.Cashier.Service.Hub.Ai;
using MiveDor.Cashier.UI.View.Extensions;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.Manage;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Service.Sys.Setting;
using JetBrains.Annotations;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Interop.SysHosting;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class AiSettingViewModel : MiveDorViewModelBase
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Owned by this view model and used to read the stored AI setting in Init and Save and to
        /// write the new one in Save.
        /// </summary>
        private readonly PosSettingService _settingService = new PosSettingService();
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Set by Save and cleared by the stop or restart callbacks or by the error paths, which
        /// may run on another thread. While it is set, a further Save only shows a toast.
        /// </summary>
        private bool _isExecuting;

        #region constructor

        /// <summary>
        /// Passes null to the base constructor. Init runs at once, so the vendor list, the
        /// selection and the enabled flag are filled before the view binds.
        /// </summary>
        public AiSettingViewModel() : base(null)
        {
            _eventAggregator = GlobalContainer.Resolve<IEventAggregator>();
            Init();
        }

        #endregion constructor

        #region Property

        private bool _isAiEnabled;
        public bool IsAiEnabled
        {
            get => _isAiEnabled;
            set
            {
                if (_isAiEnabled == value)
                {
                    return;
                }

                _isAiEnabled = value;
                OnPropertyChanged(nameof(IsAiEnabled));
                // Also raises CanOperate by name, so anything bound to it is re-evaluated when the
                // toggle flips.
                OnPropertyChanged("CanOperate");
            }
        }

        private ObservableCollection<KeyValueItem> _vendors;

        public ObservableCollection<KeyValueItem> Vendors
        {
            get => _vendors;
            set
            {
                if (Equals(_vendors, value))
                {
                    return;
                }

                _vendors = value;
                OnPropertyChanged(nameof(Vendors));
                OnPropertyChanged("CanOperate");
                OnPropertyChanged(nameof(CurrentVendor));
            }
        }

        private int _selectedVenderIndex;
        public int SelectedVenderIndex
        {
            get => _selectedVenderIndex;
            set
            {
                if (_selectedVenderIndex == value)
                {
                    return;
                }

                _selectedVenderIndex = value;
                OnPropertyChanged(nameof(Vendors));
                OnPropertyChanged("CanOperate");
                OnPropertyChanged("IsCamaraAreaSetEnabled");
            }
        }

        /// <summary>
        /// Maps the selected item's Key string back to AiVendor, with GyAi passed as the fallback
        /// to EnumUtil.Parse. An index of -1 makes the collection indexer throw.
        /// </summary>
        public AiVendor CurrentVendor => EnumUtil.Parse(Vendors[SelectedVenderIndex].Key, AiVendor.GyAi);

        private string _sdkServiceStateDescription;
        public string SdkServiceStateDescription
        {
            get => _sdkServiceStateDescription;
            set
            {
                if (string.Equals(_sdkServiceStateDescription, value, StringComparison.Ordinal))
                {
                    return;
                }

                _sdkServiceStateDescription = value;
                OnPropertyChanged(nameof(SdkServiceStateDescription));
            }
        }

        private bool _isActivated;
        public bool IsActivated
        {
            get => _isActivated;
            set
            {
                if (_isActivated == value)
                {
                    return;
                }

                _isActivated = value;
                OnPropertyChanged(nameof(IsActivated));
            }
        }

        private string _isActivatedDescription;
        public string IsActivatedDescription
        {
            get => _isActivatedDescription;
            set
            {
                if (string.Equals(_isActivatedDescription, value, StringComparison.Ordinal))
                {
                    return;
                }

                _isActivatedDescription = value;
                OnPropertyChanged(nameof(IsActivatedDescription));
            }
        }

        private string _activateCode;
        public string ActivateCode
        {
            get => _activateCode;
            set
            {
                if (string.Equals(_activateCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                _activateCode = value;
                OnPropertyChanged(nameof(ActivateCode));
            }
        }

        private string _expirationDate;

        public string ExpirationDate
        {
            get => _expirationDate;
            set
            {
                if (string.Equals(_expirationDate, value, StringComparison.Ordinal))
                {
                    return;
                }

                _expirationDate = value;
                OnPropertyChanged(nameof(ExpirationDate));
            }
        }

        private string _sdkVersion;
        public string SdkVersion
        {
            get => _sdkVersion;
            set
            {
                if (string.Equals(_sdkVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                _sdkVersion = value;
                OnPropertyChanged(nameof(SdkVersion));
            }
        }

        private bool _sdkServiceEnabled;
        public bool SdkServiceEnabled
        {
            get => _sdkServiceEnabled;
            set
            {
                if (_sdkServiceEnabled == value)
                {
                    return;
                }

                _sdkServiceEnabled = value;
                OnPropertyChanged(nameof(SdkServiceEnabled));
            }
        }

        #endregion Property

        #region  Command

        public ICommand SaveCommand => new DelegateCommand(Save);
        public ICommand ActivateCommand => new DelegateCommand(Activate);
        public ICommand CamaraAreaSetCommand => new DelegateCommand(SetCamaraArea);

        public ICommand ReturnCommand => new DelegateCommand(() =>
        {
            // Closes this screen by removing every view from the OverlayRegion.
            GlobalContainer.Resolve<IRegionManager>().Regions["OverlayRegion"].RemoveAll();
        });

        public ICommand CopyValueCommand => new DelegateCommand<string>(CopyTextBoxValue);

        #endregion Command

        #region Private Method

        private LoadingWindow _loadingWindow;

        private void Init()
        {
            // Vendors and SelectedVenderIndex are built from the same list, so the index points at
            // the item whose Key is the stored vendor's integer value as a string.
            var list = EnumUtil.GetValueNames(typeof(AiVendor));
            Vendors = new ObservableCollection<KeyValueItem>(list);
            var setting = _settingService.GetAiSetting();
            IsAiEnabled = setting.Enabled;
            // Example: a stored vendor with value 1 matches the item whose Key is "1". If nothing
            // matches, Find returns null and IndexOf gives -1.
            SelectedVenderIndex = list.IndexOf(list.Find(o => o.Key == ((int)setting.Vendor).ToString()));
            // Assigns the callback rather than adding to it, so it replaces whatever handler was
            // set before.
            AiManager.Instance.OnStateChanged = OnStateChanged;
            // The state is read off the UI thread, so the property setters in LoadServiceState
            // raise change notifications from the background thread.
            Task.Factory.StartNew(() =>
            {
                LoadServiceState();
            });
        }
        

        private void OnStateChanged(StateChangedEventArgs args)
        {
            ShowSavingState(args.StateInfo);
        }

        /// <summary>
        /// Sets the loading window's tip on the UI thread. Messages that arrive when no window has
        /// been created are dropped.
        /// </summary>
        private void ShowSavingState(string stateInfo)
        {
            InvocationHelper.DispatchInUiThread(() =>
            {
                if (_loadingWindow != null)
                {
                    _loadingWindow.Tip = stateInfo;
                }
            });
        }

        /// <summary>
        /// Copies the AiManager snapshot into display fields. A Connected status gives the started
        /// label and SdkServiceEnabled true; any other status gives the not-started label and
        /// false.
        /// </summary>
        private void LoadServiceState()
        {
            var serviceState = AiManager.Instance.GetState();
            SdkServiceStateDescription = serviceState.ServiceStatus == ServiceStatus.Connected ? "已启动" : "未启动";
            IsActivated = serviceState.IsActivated;
            IsActivatedDescription = serviceState.IsActivated ? "已激活" : "未激活";
            ActivateCode = serviceState.ActivatedCode;
            SdkVersion = serviceState.SdkVersion;
            SdkServiceEnabled = serviceState.ServiceStatus == ServiceStatus.Connected;
        }

        private void Save()
        {
            // Blocks a second save while a stop or restart from an earlier save is still running.
            if (_isExecuting)
            {
                Toast.Show("正在保存中，请稍候");
                return;
            }

            try
            {
                _isExecuting = true;
                // Built from the current UI selection. The vendor uses the same parse and the same
                // GyAi fallback as CurrentVendor.
                var newSetting = new AiSetting
                {
                    Enabled = IsAiEnabled,
                    Vendor = EnumUtil.Parse(Vendors[SelectedVenderIndex].Key, AiVendor.GyAi)
                };

                // The old setting must be read before SaveAiSetting overwrites it, because the
                // comparison below decides whether the service is touched at all.
                var oldSetting = _settingService.GetAiSetting();
                _settingService.SaveAiSetting(newSetting);
                // Subscribers get the new setting even when only the vendor changed, and before
                // any restart has completed.
                _eventAggregator.GetEvent<AiSettingChangedEvent>().Publish(newSetting);

                // Only a change of the enabled flag restarts or stops the AI service. A
                // vendor-only change saves and finishes at once.
                if (newSetting.Enabled != oldSetting.Enabled)
                {
                    // Created on the UI thread before the task starts, so the task, the callbacks
                    // and ShowSavingState can all reach it through the field.
                    _loadingWindow = new LoadingWindow();
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                        if (newSetting.Enabled)
                        {
                            RestartInternal(_loadingWindow);
                        }
                        else
                        {
                            // When the stop finishes, the callback refreshes the displayed state,
                            // closes the window, clears _isExecuting and reports success.
                            AiManager.Instance.Stop(() =>
                            { 
                                LoadServiceState();
                                InvocationHelper.DispatchInUiThreadAsync(() => { _loadingWindow.Close(); });
                                _isExecuting = false;
                                Toast.Show("保存成功");
                            });
                        }
                        }
                        catch (Exception ex)
                        {
                            // This catch runs on the background task, so closing the window and
                            // reporting the error are dispatched to the UI thread.
                            InvocationHelper.DispatchInUiThreadAsync(() =>
                            {
                                _loadingWindow.Close();
                                ex.Handle("保存设置出错");
                            });
                            _isExecuting = false;
                        }
                    });
                   
                    // Shows the window modally and blocks here until a callback or the catch
                    // closes it. The background task keeps running meanwhile.
                    _loadingWindow.ShowDialogTopmost();
                }
                else
                {
                    // No service change is needed, so the flag is cleared here instead of in a
                    // callback.
                    _isExecuting = false;
                    Toast.Show("保存成功");
                }
            }
            catch (Exception ex)
            {
                // Only failures thrown on this thread land here; the started task handles its
                // own exceptions.
                _loadingWindow?.Close();
                _isExecuting = false;
                ex.Handle("保存设置出错");
            }
        }

        /// <summary>
        /// Asks AiManager to restart. On completion it refreshes the state, closes the given
        /// window, starts an automatic product sync, clears _isExecuting and reports success.
        /// </summary>
        private void RestartInternal([CanBeNull] LoadingWindow loadingWindow)
        {
            AiManager.Instance.Restart(() =>
            {
                LoadServiceState();
                InvocationHelper.DispatchInUiThreadAsync(() => { loadingWindow.Close(); });
                AiManager.Instance.SyncProductsAutoAsync();
                _isExecuting = false;
                Toast.Show("保存成功");
            });
        }


        /// <summary>
        ///     激活
        /// </summary>
        private void Activate()
        {
            // Opens the activation dialog modally. Only a true result refreshes the state and
            // starts a product sync; false or null leaves everything as it was.
            var result = WindowManager.ShowDialogTopmostMask<AiActivateView>(new AiActivateViewModel());
            if (result == true)
            {
                LoadServiceState();
                AiManager.Instance.SyncProductsAutoAsync();
            }
        }

        private void SetCamaraArea()
        {
            // Starts a separate executable from a path relative to the working location, with no
            // result read back.
            ProcessManager.RunGuiExe("ai\\evdaren\\lib\\TorriViaPlugin.exe");
        }

        private void CopyTextBoxValue(string value)
        {
            // Copies the bound text, such as the activation code, to the clipboard.
            ClipboardHelper.Copy(value);
        }

        #endregion Private Method
    }
}
