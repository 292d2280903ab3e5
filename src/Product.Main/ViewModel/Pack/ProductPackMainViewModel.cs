/*
 * Hosts the pack-relation screen with two tabs, box-to-unit relations and multi-spec relations,
 * and loads the matching list view into the ProductPackMainRegion region. SelectedButton drives
 * the tab state: changing it updates the add button's label, its tip text and the checked flag of
 * the chosen tab. The counts arrive from the lists through RefrashPackCountEvent and
 * RefrashMultipleSpecCountEvent, and the multi-spec count is also fetched on a background thread
 * on navigation. The add command opens the add view for the current tab in the MaskHost_NoClose
 * region, after an online check.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Product.Core.Interfaces;
using System;
using System.Threading.Tasks;
using Product.Model;
using NLog;
using System.Windows;
using Product.Model.Pack;
using Product.Core.Events;
using Product.Model.Request.PackReq;
using Product.Model.Response;
using Product.Service;
using Window = System.Windows.Window;
using System.Windows.Documents;
using Product.Data.Helper;
using Product.Core.Enums;
using Product.Infrastructure.Utils;

namespace Product.Main.ViewModel.Pack
{
    /// <summary>
    /// 箱单关系主视图 VM
    /// </summary>
    public class ProductPackMainViewModel : ProductBaseViewModel, INavigationAware
    {
        private INavRegionManager _navRegionManager;
        private IRegionManager _regionManager;
        public IEventAggregator _eventAggregator;
        private readonly ILogger _logger;
        private readonly IProductPackService _productPackService;
        
        /// <summary>
        /// The current tab; AddMethod reads this field to choose which add view to open.
        /// </summary>
        private ButtonType _selectedButton;

        public ButtonType SelectedButton
        {
            get { return _selectedButton; }
            set
            {
                if (_selectedButton == value) return;
                // SetProperty returns true only when the value changed, so the label, tip and tab
                // flag are updated only on a real change.
                if (SetProperty(ref _selectedButton, value))
                {
                    // 当“新增箱单关系”/“新增多规格关系”被选中的时候将下方右边按钮修改为：新增箱单关系/新增多规格关系
                    if (value == ButtonType.Pack)
                    {
                        AddButtonContent = "新增箱单关系";
                        // “箱单关系”被选中的时候将下方左边按钮切换为：“箱单关系”
                        PackIsChecked = true;
                        AddButtonTipText = "系统支持商品库存自动转换：当单品库存不足时，可自动拆解箱品库存生成对应数量的单品。例如：1条烟（=10包）可在包烟缺货时自动拆解为10包烟。";
                    }
                    if (value == ButtonType.MultiSpec)
                    {
                        AddButtonContent = "新增多规格关系";
                        // “多规格关系”被选中的时候将下方左边按钮切换为：多规格关系
                        MultiSpecIsChecked = true;
                        AddButtonTipText = "多规格商品销售，需实现库存共享。例如:将一箱苹果分为大苹果和小苹果进行售卖，库存扣减均从一箱苹果的库存中进行扣除。";

                    }
                }
            }
        }

        /// <summary>
        /// Box-to-unit relation count shown on its tab; OnNavigatedTo sets it to 0, and the list
        /// sets it through RefrashPackCountEvent after a non-empty load.
        /// </summary>
        private int _packCount;
        public int PackCount
        {
            get { return _packCount; }
            set
            {
                if (_packCount == value) return;
                _packCount = value;
                OnPropertyChanged(() => PackCount);
            }
        }

        /// <summary>
        /// Multi-spec relation count; it is set by InitMultiSpecCount and by
        /// RefrashMultipleSpecCountEvent.
        /// </summary>
        private int _multiSpecCount;
        public int MultiSpecCount
        {
            get { return _multiSpecCount; }
            set
            {
                if (_multiSpecCount == value) return;
                _multiSpecCount = value;
                OnPropertyChanged(() => MultiSpecCount);
            }
        }

        /// <summary>
        /// 下方右侧按钮的"新增箱单关系"/"新增多规格关系"
        /// </summary>
        private string _addButtonContent;

        public string AddButtonContent
        {
            get { return _addButtonContent; }
            set
            {
                if (string.Equals(_addButtonContent, value)) return;
                _addButtonContent = value;
                OnPropertyChanged(() => AddButtonContent);
            }
        }

        // "箱单关系"被选中的情况下更新该值
        private bool _packIsChecked;

        /// <summary>
        /// Checked state of the box-to-unit tab; the SelectedButton setter sets it to true when
        /// that tab is chosen.
        /// </summary>
        public bool PackIsChecked
        {
            get { return _packIsChecked; }
            set
            {
                if (_packIsChecked == value) return;
                _packIsChecked = value;
                OnPropertyChanged(() => PackIsChecked);
            }
        }

        // "多规格关系"被选中的情况下更新该值
        private bool _multiSpecIsChecked;

        /// <summary>
        /// Checked state of the multi-spec tab; the SelectedButton setter sets it to true when that
        /// tab is chosen.
        /// </summary>
        public bool MultiSpecIsChecked
        {
            get { return _multiSpecIsChecked; }
            set
            {
                if (_multiSpecIsChecked == value) return;
                _multiSpecIsChecked = value;
                OnPropertyChanged(() => MultiSpecIsChecked);
            }
        }

        /// <summary>
        /// 下方右侧按钮的提示内容
        /// </summary>
        private string _addButtonTipText;

        public string AddButtonTipText
        {
            get { return _addButtonTipText; }
            set
            {
                if (string.Equals(_addButtonTipText, value)) return;
                _addButtonTipText = value;
                OnPropertyChanged(() => AddButtonTipText);
            }
        }

        /// <summary>
        /// Closes the whole screen through Cancel.
        /// </summary>
        public DelegateCommand CancelCommand { get; }

        private DelegateCommand _addCommand;
        public DelegateCommand AddCommand
        {
            get { return _addCommand; }
            set
            {
                if (Equals(_addCommand, value)) return;
                _addCommand = value;
                OnPropertyChanged(() => AddCommand);
            }
        }

        private DelegateCommand _packCommand;
        /// <summary>
        /// 箱单关系命令
        /// </summary>
        public DelegateCommand PackCommand
        {
            get { return _packCommand; }
            set
            {
                if (Equals(_packCommand, value)) return;
                _packCommand = value;
                OnPropertyChanged(() => PackCommand);
            }
        }

        private DelegateCommand _multiSpecCommand;
        /// <summary>
        /// 多规格关系命令
        /// </summary>
        public DelegateCommand MultiSpecCommand
        {
            get { return _multiSpecCommand; }
            set
            {
                if (Equals(_multiSpecCommand, value)) return;
                _multiSpecCommand = value;
                OnPropertyChanged(() => MultiSpecCommand);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="navRegion"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="logger"></param>
        /// <param name="productPackService"></param>
        public ProductPackMainViewModel(IRegionManager regionManager, INavRegionManager navRegion, IEventAggregator eventAggregator, ILogger logger,IProductPackService productPackService)
        {
            this._regionManager = regionManager;
            this._navRegionManager = navRegion;
            this._eventAggregator = eventAggregator;
            this._logger = logger;
            this._productPackService = productPackService;
            CancelCommand = new DelegateCommand(Cancel);
            PackCommand = new DelegateCommand(Pack);
            MultiSpecCommand = new DelegateCommand(MultiSpec);
            AddCommand = new DelegateCommand(AddMethod);
            // The child list views publish these events, and the handlers copy the number into the
            // bound count properties.
            _eventAggregator.GetEvent<RefrashPackCountEvent>().Subscribe(RefrashPackCount);
            _eventAggregator.GetEvent<RefrashMultipleSpecCountEvent>().Subscribe(RefrashMultiSpecCount);

        }

        /// <summary>
        /// 取消命令方法
        /// </summary>
        private void Cancel()
        {
            // Closes ProductPackMainView in the MaskHost region.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "ProductPackMainView", false);
        }

        /// <summary>
        /// 箱单关系命令方法
        /// </summary>
        private void Pack()
        {
            // The tab state is updated first, and then the region is loaded with the box-to-unit
            // list.
            SelectedButton = ButtonType.Pack;
            InitializeSubRegions();
        }

        /// <summary>
        /// 多规格关系命令方法
        /// </summary>
        private void MultiSpec()
        {
            // The tab state is updated first, and then the region is loaded with the multi-spec
            // list.
            SelectedButton = ButtonType.MultiSpec;
            InitializeMultiSpec();
        }

        /// <summary>
        /// 新增命令回调方法
        /// </summary>
        private void AddMethod()
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            // Any value other than ButtonType.Pack opens the multi-spec add view.
            if (_selectedButton == ButtonType.Pack)
            {
                AddPack();
            }
            else
            {
                AddMultiSpec();
            }
        }

        /// <summary>
        /// 新增箱单关系
        /// </summary>
        private void AddPack()
        {
            // Checks the online state again even though AddMethod has already done so.
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            _navRegionManager.NavProductRegion("MaskHost_NoClose", "新增箱单关系", "AddProductPack");
        }

        /// <summary>
        /// 新增多规格关系
        /// </summary>
        private void AddMultiSpec()
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            // Opens AddMultiSpecRelationView in the same MaskHost_NoClose region that AddPack
            // uses.
            _navRegionManager.NavProductRegion("MaskHost_NoClose", "多规格关系", "AddMultiSpecRelationView");
        }

        /// <summary>
        /// 箱单关系个数
        /// </summary>
        /// <param name="count"></param>
        private void RefrashPackCount(int count)
        {
            PackCount = count;
        }

        /// <summary>
        /// 多规格关系个数
        /// </summary>
        /// <param name="count"></param>
        private void RefrashMultiSpecCount(int count)
        {
            MultiSpecCount = count;
        }

        /// <summary>
        /// 初始化多规格关系数量
        /// </summary>
        private void InitMultiSpecCount()
        {
            // The count is fetched off the UI thread, and Dispatcher.Invoke sets the bound
            // property back on the UI thread.
            Task.Run(() =>
            {
                int multiSpecCount = _productPackService.GetProductMultiSpecCount();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MultiSpecCount = multiSpecCount;
                });
            });
        }

        /// <summary>
        /// Runs each time the screen opens and always starts on the box-to-unit tab.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // If SelectedButton is already Pack from an earlier visit, the setter returns early
            // and the label and tip text stay as they were.
            SelectedButton = ButtonType.Pack;
            // Both counts start at 0 so no stale numbers from an earlier visit are shown until
            // fresh values arrive.
            PackCount = 0;
            MultiSpecCount = 0;
            InitMultiSpecCount();
            // Loads ProductPackList, whose OnNavigatedTo runs LoadPack and publishes the pack
            // count.
            InitializeSubRegions();
        }

        private void InitializeSubRegions()
        {
            // The region may not exist yet, for example before the view holding it is built; in
            // that case navigation is skipped and only a log line is written.
            if (_regionManager.Regions.ContainsRegionWithName("ProductPackMainRegion"))
            {
                _regionManager.RequestNavigate("ProductPackMainRegion", "ProductPackList");
            }
            else
            {
                _logger.Info($"区域尚未可用: ProductPackMainRegion");
            }
        }

        private void InitializeMultiSpec()
        {
            if (_regionManager.Regions.ContainsRegionWithName("ProductPackMainRegion"))
            {
                // Same check as InitializeSubRegions, but it loads MultipleSpecProductListView.
                _regionManager.RequestNavigate("ProductPackMainRegion", "MultipleSpecProductListView");
            }
            else
            {
                _logger.Info($"区域尚未可用: ProductPackMainRegion");
            }
        }
        /// <summary>
        /// Returning true lets Prism reuse this instance when the screen is navigated to again.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        /// <summary>
        /// Nothing needs resetting on leave, because OnNavigatedTo sets up the tab and the counts
        /// again.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

    }
}
