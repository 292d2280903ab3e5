/*
 * Backs the electronic price tag settings screen. Init fills the brand list from the PriceTagBrand
 * enum, loads the PriceTagSetting of the logged-in store, and selects the matching brand and
 * weight unit. Save and SyncProduct both go through CheckAndSave. CheckAndSave validates the
 * brand-specific fields, stamps a new Id, writes the setting for that store and publishes
 * PriceTagSettingChangedEvent. Save then runs a one-product test through PriceTagManager when a
 * brand is chosen. SyncProduct instead starts a full product sync under a progress executor that
 * also prevents overlapping runs.
 */
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using NLog;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.Manage;
using MiveDor.Cashier.UI.Manage.Processing;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.UI.View;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Service.ElectronicPriceTag;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.UI.View.Extensions;
using MiveDor.Cashier.Common.Util;
using MessageBox = System.Windows.MessageBox;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class ElectronicPriceTagModel : MiveDorViewModelBase
    {
        /// <summary>
        /// Shows sync progress, and its IsExecuting flag stops SyncProduct from starting a second
        /// sync.
        /// </summary>
        private readonly ProgressingShowExecutor _progressingShowExecutor;
        private readonly PosSettingService _settingService = new PosSettingService();
        #region 标签商品属性

        #region constructor

        /// <summary>
        /// Init runs before the executor is created, so nothing reached from Init may use
        /// _progressingShowExecutor.
        /// </summary>
        public ElectronicPriceTagModel() : base(null)
        {
            _eventAggregator = GlobalContainer.Resolve<IEventAggregator>();
            Init();
            _progressingShowExecutor = new ProgressingShowExecutor
            {
                Title = "商品同步进度"
            };
        }

        #endregion constructor

        #region Property

        private readonly IEventAggregator _eventAggregator;
        private ObservableCollection<KeyValueItem> _brands;

        public ObservableCollection<KeyValueItem> Brands
        {
            get => _brands;
            set
            {
                if (Equals(_brands, value))
                {
                    return;
                }

                _brands = value;
                OnPropertyChanged(nameof(Brands));
                OnPropertyChanged(nameof(CanOperate));
                OnPropertyChanged(nameof(Brands));
            }
        }

        private int _selectedBrandIndex;

        public int SelectedBrandIndex
        {
            get => _selectedBrandIndex;
            set
            {
                if (_selectedBrandIndex == value)
                {
                    return;
                }

                _selectedBrandIndex = value;
                OnPropertyChanged(nameof(Brands));
                OnPropertyChanged(nameof(CanOperate));
                OnPropertyChanged("IsVisibleHandTag");
            }
        }

        private bool _canOperate = true;

        public bool CanOperate
        {
            get => _canOperate;
            set
            {
                if (_canOperate == value)
                {
                    return;
                }

                _canOperate = value;
                OnPropertyChanged("CanOperate");
            }
        }

        #endregion Property

        #region    Command

        public ICommand ReturnCommand => new DelegateCommand(() =>
        {
            GlobalContainer.Resolve<IRegionManager>().Regions["OverlayRegion"].RemoveAll();
        });

        public ICommand SaveCommand => new DelegateCommand(Save);

        public ICommand SyncProductCommand => new DelegateCommand(SyncProduct);

        public ICommand SelectCertCommand => new DelegateCommand(SelectCert);

        /// <summary>
        ///     选择证书文件
        /// </summary>
        private void SelectCert()
        {
            // The filter limits the dialog to .p12 files. Cancelling leaves the stored certificate
            // path unchanged.
            var sff = new OpenFileDialog
            {
                Title = "请选择证书文件",
                Filter = "证书文件(*.p12)|*.p12"
            };

            if (sff.ShowDialog() == true)
            {
                // Writes straight into TagSetting. The path is persisted only by the next Save or
                // SyncProduct.
                TagSetting.HandshowCertFilePath = sff.FileName;
            }
        }

        #endregion Command

        #endregion 标签商品属性

        #region 商品重量单位

        private List<WeightUnitModel> _weightUnits;

        public List<WeightUnitModel> WeightUnits
        {
            get => _weightUnits;
            set
            {
                if (Equals(_weightUnits, value))
                {
                    return;
                }

                _weightUnits = value;
                OnPropertyChanged("WeightUnits");
            }
        }

        private WeightUnitModel _selectedWeightUnit;

        public WeightUnitModel SelectedWeightUnit
        {
            get => _selectedWeightUnit;
            set
            {
                if (Equals(_selectedWeightUnit, value))
                {
                    return;
                }

                _selectedWeightUnit = value;
                OnPropertyChanged(nameof(Brands));
                OnPropertyChanged(nameof(CanOperate));
                OnPropertyChanged(nameof(Brands));
            }
        }

        #endregion 商品重量单位

        #region 设置参数

        private PriceTagSetting _tagSetting;

        public PriceTagSetting TagSetting
        {
            get => _tagSetting;
            set
            {
                if (Equals(_tagSetting, value))
                {
                    return;
                }

                _tagSetting = value;
                OnPropertyChanged(nameof(Brands));
                OnPropertyChanged(nameof(CanOperate));
                OnPropertyChanged("IsVisibleEvdarenTag");
                OnPropertyChanged("IsVisibleHandTag");
            }
        }

        #endregion 设置参数

        #region Private Method

        private void Init()
        {
            var list = EnumUtil.GetValueNames(typeof(PriceTagBrand));
            Brands = new ObservableCollection<KeyValueItem>(list);

            // Casts the global user info to LoginConfirmResultData. Its store id decides which
            // price tag setting is loaded.
            var loginData = (LoginConfirmResultData) Common.Global.Global.UserInfo;
            TagSetting = _settingService.GetPriceTagSetting(loginData.user_info.storeId);
            // Uses the same key matching as the brand list: a stored brand value of 2 selects the
            // item whose Key is "2". When no item matches, the index becomes -1.
            SelectedBrandIndex = list.IndexOf(list.Find(o => o.Key == ((int)TagSetting.TagBrand).ToString()));
            // The unit names below are compared by exact string with the stored weightUnit.
            WeightUnits = new List<WeightUnitModel>
            {
                new WeightUnitModel {UniName = "斤"},
                new WeightUnitModel {UniName = "市斤"},
                new WeightUnitModel {UniName = "500g"}
            };

            // An unknown or empty stored unit leaves the selection null, and CheckAndSave then keeps
            // the stored unit.
            SelectedWeightUnit = WeightUnits.FirstOrDefault(o => o.UniName == TagSetting.weightUnit);
        }

        #endregion Private Method

        #region Command Handler

        /// <summary>
        ///     保存
        /// </summary>
        private void Save()
        {
            // When validation fails nothing is tested or announced here, since CheckAndSave has
            // already shown the reason.
            if (CheckAndSave())
            {
                // With the None brand selected, the setting is saved without a connection test.
                if (TagSetting.TagBrand != PriceTagBrand.None)
                {
                    // On success, the test product's name, barcode and sale price are shown so the
                    // user can compare them with the tag management back office.
                    var result = PriceTagManager.Instance.Test();
                    if (result.Success)
                    {
                        var data = result.Data;
                        XMessageBox.ShowOK(
                            $@"测试并保存成功，已同步了1个测试商品，请登录价签管理后台确认信息是否正确。{Environment.NewLine}{Environment.NewLine}品名：{data.pName}{Environment.NewLine}条码：{data.BarCode}{Environment.NewLine}售价：{data.SalePrice}");
                    }
                    else
                    {
                        // A failed test still counts as saved, because CheckAndSave has already
                        // persisted the setting.
                        Toast.Show($"保存成功，但测试失败，错误信息：{result.ErrorMessage}");
                    }
                }
                else
                {
                    Toast.Show("保存成功");
                }
            }
        }

        /// <summary>
        ///     保存
        /// </summary>
        private bool CheckAndSave()
        {
            // Validation uses the dropdown selection, not TagSetting.TagBrand. TagSetting.TagBrand
            // is overwritten only after every check has passed.
            var selectedBrand = GetSelectedBrand();
            if (selectedBrand != PriceTagBrand.None)
            {
                // An address is required for every brand except None.
                if (string.IsNullOrEmpty(TagSetting.Address))
                {
                    Toast.Show("服务器地址为必填项");
                    return false;
                }

                // IsTrueUrl must accept the address before any brand-specific check runs.
                if (!TagSetting.Address.IsTrueUrl())
                {
                    Toast.Show("服务器地址格式错误，请填写正确的http地址");
                    return false;
                }

                if (selectedBrand == PriceTagBrand.Evdaren)
                {
                    // This brand reports a missing Seed or UID with a toast and returns false. Its
                    // store code goes through Assert instead.
                    if (string.IsNullOrEmpty(TagSetting.Seed))
                    {
                        Toast.Show("Seed为必填项");
                        return false;
                    }

                    if (string.IsNullOrEmpty(TagSetting.UID))
                    {
                        Toast.Show("UID为必填项");
                       return false;
                    }
                    
                    Assert.NotNullAndEmpty(TagSetting.XiaoFeiBranchNo, "门店编码不能为空");
                }
                else if (selectedBrand == PriceTagBrand.Handshow)
                {
                    Assert.NotNullAndEmpty(TagSetting.HandshowMerchantCode, "请输入商户号");
                    Assert.NotNullAndEmpty(TagSetting.HandshowStoreCode, "请输入门店号");
                    // The certificate path, the file's existence and the key pass are demanded
                    // only for an https address; an http address skips them.
                    if (TagSetting.Address.StartsWith("https://"))
                    {
                        Assert.NotNullAndEmpty(TagSetting.HandshowCertFilePath, "请上传证书文件");
                        Assert.True(File.Exists(TagSetting.HandshowCertFilePath), "证书文件不存在，请重新选择");
                        Assert.NotNullAndEmpty(TagSetting.HandshowCertKeypass, "请输入证书密钥");
                    }
                }
                else if (selectedBrand == PriceTagBrand.Egetong)
                {
                    // This brand needs an AppID and a secret instead of a certificate.
                    Assert.NotNullAndEmpty(TagSetting.EgetongAppIDCode, "请输入AppID");
                    Assert.NotNullAndEmpty(TagSetting.EgetongAppScret, "请输入密钥");
                }
            }

            // Every successful check stamps a new Id from IdWorker before the setting is
            // persisted.
            TagSetting.Id = IdWorker.Instance.nextId();
            TagSetting.TagBrand = selectedBrand;
            // Keeps the stored weight unit when none is selected.
            TagSetting.weightUnit = SelectedWeightUnit?.UniName ?? TagSetting.weightUnit;

            var loginData = (LoginConfirmResultData) Common.Global.Global.UserInfo;
             // Saved under the logged-in store's id, the same key Init uses to load it.
             _settingService.SavePriceTagSetting(loginData.user_info.storeId, TagSetting);
            // Subscribers receive the same TagSetting instance that this screen keeps editing.
            _eventAggregator.GetEvent<PriceTagSettingChangedEvent>().Publish(TagSetting);
            return true;
        }

        /// <summary>
        ///     获取选择的电子标签
        /// </summary>
        /// <returns></returns>
        private PriceTagBrand GetSelectedBrand()
        {
            // Falls back to None if the Key does not parse. An index of -1 makes the indexer
            // throw.
            return EnumUtil.Parse(Brands[SelectedBrandIndex].Key, PriceTagBrand.None);
        }


        /// <summary>
        ///     全量同步商品
        /// </summary>
        private void SyncProduct()
        {
            // Prevents a second full sync while the executor is still running one.
            if (_progressingShowExecutor.IsExecuting)
            {
                Toast.Show("正在同步商品中，请稍候......");
                return;
            }

            // Saving first means the sync runs against the settings that were just validated and
            // stored.
            if (!CheckAndSave())
            {
               return;
            }

            var selectedBrand = GetSelectedBrand();
            // Checked after saving: a None brand is still saved, but there is no tag system to
            // sync to.
            if (selectedBrand == PriceTagBrand.None)
            {
                Toast.Show("请选择价签品牌");
                return;
            }

            // Runs the interactive full sync through the executor, which shows progress under the
            // title set in the constructor.
            _progressingShowExecutor.ExecuteAsync(PriceTagManager.Instance.SyncProductsFullInteractive);
        }

        #endregion Command Handler
    }
}
