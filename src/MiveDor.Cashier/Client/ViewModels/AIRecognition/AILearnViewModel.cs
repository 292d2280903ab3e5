/*
 * Drives a cashier screen where the user picks a product from a category-filtered, paged list and
 * captures AI learning samples for it. OnNavigatedTo builds a two-level category tree from the
 * category service, selects the first entry and loads the first product page. Category changes and
 * searches go through InitProduct, which waits on a pool thread and then runs ShowFirstPage on the
 * UI dispatcher; RequestProducts turns the current selections and search text into one paged
 * query, and NextPage appends further pages. Choosing a product resets the capture list and the
 * per-selection counter _num. Each capture, deletion, clear or memory erase adjusts the product's
 * Learn count and writes it back through AddOrUpdateAILearning.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using Product.Core.Interfaces;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.AIRecognition;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Interfaces.AIR;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Product.Category;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.View.Extensions;
using MiveDor.Cashier.UI.ViewModel;

namespace MiveDor.Cashier.Client.ViewModels.AIRecognition
{
    /// <summary>
    /// Prism calls OnNavigatedTo each time this view is navigated to, and IsNavigationTarget
    /// returning true lets the existing instance be reused, so all per-visit state is rebuilt in
    /// InitSys.
    /// </summary>
    public class AILearnViewModel : MiveDorViewModelBase,INavigationAware
    { 

        #region 字段

        private readonly IProductCategoryService _productCategoryService;
        private readonly IProductMainService _productMainService;
        private readonly IContainerProvider _containerProvider;
        readonly IAIRecognitionService _aiRecogni;
        readonly NavManager _navManager;
        readonly IProductAIService _productAIService;

        #region 查询数据明细所需的变量
        /// <summary>
        /// NextPage sets this true once a page comes back shorter than pageSize, and ShowFirstPage
        /// sets it back to false.
        /// </summary>
        private bool IsLastPage; 
        /// <summary>
        /// True only while NextPage is fetching, so scroll events that overlap a fetch do not
        /// request the same page twice.
        /// </summary>
        private bool IsQuary; 
        private int pageSize = 20; 
        /// <summary>
        /// A 1-based page index that ShowFirstPage resets to 1 and NextPage increments before each
        /// request.
        /// </summary>
        private int pagenumb = 1; 
        /// <summary>
        /// Passed as SortName in every search request built by RequestProducts.
        /// </summary>
        private int SortName;
        /// <summary>
        /// True only inside InitSys, so the SelectOneLevelCategory setter skips its own InitProduct
        /// call while InitSys sets things up and then loads explicitly.
        /// </summary>
        private bool init = false;
        #endregion
        /// <summary>
        /// Number of captures made for the current selection in this session. It is capped at 20 by
        /// PhotographMethod and reset to 0 whenever the selection changes, the list is cleared or
        /// memory is erased, while AIProductInfo.Learn holds the persisted total.
        /// </summary>
        private int _num;
        private string _barCode = "--";
        private Visibility showPhoto;
        private ImageSource _goodImage;
        private string _learnNum = "识别学习建议";
        private string _text = "请在左侧选择商品";
        private Visibility _clearVisibility = Visibility.Hidden;

        #endregion

        public IRegionManager TRegionManager { get; }
        public string Text
        {
            get { return _text; }
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal)) return;
                SetProperty(ref _text, value);
            }
        }

        public Visibility ShowPhoto
        {
            get
            {
                return showPhoto;
            }
            set
            {
                if (showPhoto == value)
                {
                    return;
                }
                SetProperty(ref showPhoto, value);
            }
        }

        public Visibility ClearVisibility
        {
            get { return _clearVisibility; }
            set
            {
                if (_clearVisibility == value) return;
                SetProperty(ref _clearVisibility, value);
            }
        }

        public string LearnNum
        {
            get { return _learnNum; }
            set
            {
                if (string.Equals(_learnNum, value, StringComparison.Ordinal)) return;
                SetProperty(ref _learnNum, value);
            }
        }

        public ImageSource GoodImage
        {
            get { return _goodImage; }
            set
            {
                if (Equals(_goodImage, value)) return;
                SetProperty(ref _goodImage, value);
            }
        }

        /// <summary>
        /// Token handed to each InitProduct task and to its delay.
        /// </summary>
        CancellationTokenSource _cts = new CancellationTokenSource();
        public AILearnViewModel(IProductCategoryService productCategoryService, IProductMainService productMainService,IRegionManager regionManager, IProductAIService productAIService, IAIRecognitionService aIRecognition, NavManager navManager, IContainerProvider containerProvider) : base(regionManager)
        {
            _productCategoryService = productCategoryService;
            _productMainService = productMainService;
            // The commands only capture method groups, so building them before the remaining
            // services are stored is harmless as long as none runs during construction.
            InitCommand();  //初始化命令

            _productAIService = productAIService;
            _aiRecogni = aIRecognition;
            _navManager = navManager;
            _containerProvider = containerProvider;

        }

        #region 命令

        /// <summary>
        /// Binds each command to its private handler, then lets the base class add its own
        /// commands.
        /// </summary>
        public override void InitCommand()
        {
            SearchCommand = new DelegateCommand(SearchMethod);
            ClearSearchTextCommand = new DelegateCommand(ClearSearchTextMethod);
            RestMemoryCommand=new DelegateCommand<object>(RestMemoryMethod);
            ButtonCommand = new DelegateCommand(ButtonMethod);
            PhotographCommand= new DelegateCommand(PhotographMethod);
            DelectedCommand = new DelegateCommand<object>(DelectedMethod);
            ClearLearnNumCommand=new DelegateCommand(ClearLearnNumMethod);
            base.InitCommand();
        }

        private DelegateCommand _clearLearnNumCommand;
        public DelegateCommand ClearLearnNumCommand
        {
            get { return _clearLearnNumCommand; }
            set
            {
                if (Equals(_clearLearnNumCommand, value)) return;
                _clearLearnNumCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _photoLearnCmd;
        public DelegateCommand PhotoLearnCmd
        {
            get { return _photoLearnCmd; }
            set
            {
                if (Equals(_photoLearnCmd, value)) return;
                _photoLearnCmd = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _searchCommand;
        /// <summary>
        ///搜索
        /// </summary>
        public DelegateCommand SearchCommand
        {
            get { return _searchCommand; }
            set
            {
                if (Equals(_searchCommand, value)) return;
                _searchCommand = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _clearSearchTextCommand;
        /// <summary>
        ///清除搜索
        /// </summary>
        public DelegateCommand ClearSearchTextCommand

        {
            get { return _clearSearchTextCommand; }
            set
            {
                if (Equals(_clearSearchTextCommand, value)) return;
                _clearSearchTextCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 恢复记忆
        /// </summary>
        private DelegateCommand<object> _restMemoryCommand;
        public DelegateCommand<object> RestMemoryCommand
        {
            get { return _restMemoryCommand; }
            set
            {
                if (Equals(_restMemoryCommand, value)) return;
                _restMemoryCommand = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// 按钮-如何标品学习
        /// </summary>
        private DelegateCommand _buttonCommand;
        public DelegateCommand ButtonCommand
        {
            get { return _buttonCommand; }
            set
            {
                if (Equals(_buttonCommand, value)) return;
                _buttonCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 拍照命令
        /// </summary>
        private DelegateCommand _photographCommand;
        public DelegateCommand PhotographCommand
        {
            get { return _photographCommand; }
            set
            {
                if (Equals(_photographCommand, value)) return;
                _photographCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 删除指定图片命令
        /// </summary>
        private DelegateCommand<object> _delectedCommand;
        public DelegateCommand<object> DelectedCommand
        {
            get { return _delectedCommand; }
            set
            {
                if (Equals(_delectedCommand, value)) return;
                _delectedCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 搜索命令
        /// </summary>
        private void SearchMethod()
        {
            // Reloads from page 1 with the current SeachText and category selection.
            InitProduct();
        }

        /// <summary>
        /// 清空搜索命令
        /// </summary>
        private void ClearSearchTextMethod()
        {
            // The text is cleared before InitProduct, and RequestProducts reads SeachText only
            // after the delay, so the reload runs without a text filter.
            SeachText = null;
            InitProduct();
        }

        /// <summary>
        /// 恢复记忆
        /// </summary>
        private void RestMemoryMethod(object info)
        {
            // Only an AIProductInfo parameter is acted on; any other argument does nothing.
            if (info is AIProductInfo productInfo)
            {
                var result = new EraseMemoryView().ShowDialogTopmostMask(); 
                // The dialog result is a nullable bool, so both a cancel (false) and a closed
                // dialog (null) leave learning data untouched.
                if (result==true)
                {
                    // Erases the learned data for this SpecId, zeroes the product's Learn count
                    // and the session counter, empties the capture list, and then persists the
                    // zero.
                    _aiRecogni.ClearLearnData(productInfo.SpecId.ToString());
                    productInfo.Learn = 0;
                    _num = 0;
                    InitPhotographInfos();
                    _productAIService.AddOrUpdateAILearning(productInfo.SpecId, productInfo.Learn);
                }
                else
                {
                    return;
                }
                _aiRecogni.ClearLearnData(productInfo.SpecId.ToString());
                productInfo.Learn = 0;
                _productAIService.AddOrUpdateAILearning(productInfo.SpecId, productInfo.Learn);  //将重置结果提交数据库
            }
            
        }


        /// <summary>
        /// 如何学习标品命令
        /// </summary>
        private void ButtonMethod()
        {
             // Opens the learning guide inside the "MaskHost" region.
             _navManager.RequestNavigate<AIGuideView>("MaskHost");
        }

        /// <summary>
        /// 拍照命令
        /// </summary>
        private async void PhotographMethod()
        {
            // The outer catch logs the error and shows a toast, so no exception escapes this async
            // void handler.
            try
            {
                // GetGoodImage is async void and is not awaited, so the image refresh runs
                // alongside the checks below.
                GetGoodImage();
                //未选择商品
                if (SelectedProductSource == null || SelectedProductSource.SpecId == 0)
                {
                    _containerProvider.Resolve<INavRegionManager>().NavProductRegion("MaskHost", "", ViewName: nameof(NotSelectedView));
                    return;
                }
                //达到可学习次数
                if (_num >= 20)
                {
                    Toast.Show("已达到最大学习次数20次，无法继续学习。", MessageBoxImage.None);
                    return;
                }
                // The capture button stays hidden after a capture starts and reappears only
                // through InitPhotographInfos or ClearLearnNumMethod.
                ShowPhoto = Visibility.Hidden;
                LoadingWindow loadingWindow = null;
                // The loading window is created and changed only inside UI-thread dispatches, and
                // the finally below closes it whether learning succeeds or throws.
                InvocationHelper.DispatchInUiThread(() =>
                {
                    loadingWindow = new LoadingWindow
                    {
                        Tip = "识别中"
                    };
                    loadingWindow.Show();
                });
                try
                {
                    InvocationHelper.DispatchInUiThread(() =>
                    {
                        loadingWindow.Tip = "学习中";
                    });
                    // This call depends on OnNavigatedTo having already run, because
                    // PhotographInfos is built by InitPhotographInfos.
                    var image = await _aiRecogni.LearnWithOutImage(SelectedProductSource.Name, SelectedProductSource.SpecId);
                    // The entry is added with an empty Name, which is the condition DelectedMethod
                    // checks before it removes an entry.
                    PhotographInfos.Add(new PhotographInfo()
                    {
                        Name = "",
                        Img = image,
                    });
                    // Updates the session count, its label and the clear button, and then persists
                    // the new total. For example, with Learn at 5 on the first capture, _num
                    // becomes 1, the label reads 已学习1张, and 6 is written.
                    _num += 1;  //学习次数
                    LearnNum = "已学习" + _num + "张";
                    ClearVisibility = Visibility.Visible;
                    SelectedProductSource.Learn += 1;
                    _productAIService.AddOrUpdateAILearning(SelectedProductSource.SpecId, SelectedProductSource.Learn);
                }
                finally
                {
                    InvocationHelper.DispatchInUiThread(() =>
                    {
                        loadingWindow?.Close();
                    });
                }
                
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                _logger.Error($"拍照或学习失败: {ex.Message}");
                InvocationHelper.DispatchInUiThread(() =>
                {
                    Toast.Show("操作失败", MessageBoxImage.None);
                });
            }
        }
        /// <summary>
        /// 清除学习列表
        /// </summary>
        private void ClearLearnNumMethod()
        {
            // Nothing happens unless the confirmation dialog returns true.
            var result = new ClearImgView().ShowDialogTopmostMask();
            if (result == true)
            {
                ShowPhoto = Visibility.Visible;   //清空学习次数，按钮为重拍
                // Clear empties the current collection, and InitPhotographInfos then swaps in a
                // new empty one while also restoring the suggestion label.
                PhotographInfos.Clear();  //清空拍照列表
                InitPhotographInfos();  //清空学习列表
                // Removes only this session's captures from the persisted total, so it must run
                // before _num is zeroed. For example, Learn 8 with _num 3 writes 5.
                // SelectedProductSource is not null here because its setter swaps null for a
                // placeholder.
                SelectedProductSource.Learn -= _num;
                _productAIService.AddOrUpdateAILearning(SelectedProductSource.SpecId, SelectedProductSource.Learn);  //将清除结果提交数据库
                _num = 0;
                LearnNum = "已学习" + _num + "张";
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// 删除单张图片
        /// </summary>
        private void DelectedMethod(object obj)
        {
            // Looks up the entry whose Img matches the command parameter using ==, with the
            // parameter typed as object.
            PhotographInfo photographInfo = PhotographInfos.FirstOrDefault(t => t.Img == obj);
            // Only entries with an empty Name, which are the ones PhotographMethod creates, are
            // removed; if the list becomes empty it is rebuilt so the capture button returns.
            if (string.IsNullOrEmpty(photographInfo.Name))
            {
                PhotographInfos.Remove(photographInfo);
                if (PhotographInfos.Count == 0)
                {
                    InitPhotographInfos();  //学习列表为空，先添加一项拍照学习
                }
            }
            // The session counter stops at 0, and the label is rewritten after
            // InitPhotographInfos, so it shows the count rather than the suggestion text.
            if (_num != 0) _num--;
            LearnNum = "已学习" + _num + "张";

            // The persisted total drops by one on every call. For example, Learn 6 becomes 5 and
            // is written back, even when _num was already 0.
            SelectedProductSource.Learn -= 1;  //减少提交到后台的学习次数
            _productAIService.AddOrUpdateAILearning(SelectedProductSource.SpecId, SelectedProductSource.Learn);  //提交学习次数
        }
        #endregion

        #region 数据绑定

        /// <summary>
        /// 一级分类
        /// </summary>
        private List<CategoryNode> oneLevelCategroy;
        public List<CategoryNode> OneLevelCategroy
        {
            get
            {
                return oneLevelCategroy;
            }
            set
            {
                if (Equals(oneLevelCategroy, value))
                {
                    return;
                }
                SetProperty(ref oneLevelCategroy, value);
            }
        }

        /// <summary>
        /// 当前一级分类
        /// </summary>
        private Model.Product.Category.CategoryNode selectOneLevelCategory;
        public Model.Product.Category.CategoryNode SelectOneLevelCategory
        {
            get
            {
                return selectOneLevelCategory;
            }
            set
            {
                if (Equals(selectOneLevelCategory, value))
                {
                    return;
                }
                SetProperty(ref selectOneLevelCategory, value);
                // A non-null choice rebuilds the second-level list. ShowSecondCategory may change
                // SelectSecondLevelCategory, whose setter also queues InitProduct, and outside
                // InitSys this setter queues one more.
                if (value != null)
                {
                    ShowSecondCategory();
                    if (!init)
                        InitProduct();
                }
            }
        }

        /// <summary>
        /// 二级分类
        /// </summary>
        private ObservableCollection<Model.Product.Category.CategoryNode> secondLevelCategroy;
        public ObservableCollection<Model.Product.Category.CategoryNode> SecondLevelCategroy
        {
            get
            {
                return secondLevelCategroy;
            }
            set
            {
                if (Equals(secondLevelCategroy, value))
                {
                    return;
                }
                SetProperty(ref secondLevelCategroy, value);
            }
        }

        /// <summary>
        /// 选择二级分类
        /// </summary>
        private Model.Product.Category.CategoryNode selectSecondLevelCategory;
        public Model.Product.Category.CategoryNode SelectSecondLevelCategory
        {
            get
            {
                return selectSecondLevelCategory;
            }
            set
            {
                if (Equals(selectSecondLevelCategory, value))
                {
                    return;
                }
                SetProperty(ref selectSecondLevelCategory, value);
                // Every change of the second-level choice, including a change to null, queues a
                // reload. This happens even while init is true.
                InitProduct();
            }
        }

        /// <summary>
        /// 拍照图片列表
        /// </summary>
        private ObservableCollection<PhotographInfo> photographInfos;
        public ObservableCollection<PhotographInfo> PhotographInfos
        {
            get
            {
                return photographInfos;
            }
            set
            {
                if (Equals(photographInfos, value))
                {
                    return;
                }
                SetProperty(ref photographInfos, value);
            }
        }

        //无商品
        private Visibility noProduct = Visibility.Collapsed;
        /// <summary>
        /// Set Visible by ShowFirstPage when the first page comes back empty, and Collapsed
        /// otherwise.
        /// </summary>
        public Visibility NoProduct
        {
            get { return noProduct; }
            set
            {
                if (noProduct == value) return;
                noProduct = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 商品资源
        /// </summary>
        private ObservableCollection<AIProductInfo> productSource;
        public ObservableCollection<AIProductInfo> ProductSource

        {
            get
            {
                return productSource;
            }
            set
            {
                if (Equals(productSource, value))
                {
                    return;
                }
                SetProperty(ref productSource, value);
            }
        }
        AIProductInfo selectedproductSource;
        /// <summary>
        /// Once assigned through this setter the property never holds null, because null is swapped
        /// for a placeholder, so handlers may dereference it without checking.
        /// </summary>
        public AIProductInfo SelectedProductSource
        {
            get
            {
                return selectedproductSource;
            }
            set
            {
                if (Equals(value, SelectedProductSource))
                {
                    return;
                }
                else
                {
                    // Real products (Id > 0) with no scale code show "--" instead of an empty
                    // field.
                    if (value != null && value.Id > 0 && string.IsNullOrEmpty(value.SteelyardCode))
                        value.SteelyardCode = "--";
                    if (value == null)
                    {
                       value=new AIProductInfo()
                        {
                            Name = "请在左侧选择商品",
                            BarCode = "--",
                            SteelyardCode = "--"
                        };
                    }
                    // Choosing any product, including the placeholder, refreshes the image,
                    // empties the capture list, restores the suggestion label and clear button,
                    // and restarts the session counter at 0.
                    GetGoodImage();
                    SetProperty(ref selectedproductSource, value);
                    InitPhotographInfos();
                    LearnNum = "识别学习建议";
                    if (value != null) Text = value.Name;
                    ClearVisibility = Visibility.Hidden;
                    _num = 0;
                }
            }
        }

        /// <summary>
        /// 搜索框内容
        /// </summary>
        private string seachText;
        /// <summary>
        /// RequestProducts reads this as the text filter when the query runs, not when the text is
        /// typed.
        /// </summary>
        public string SeachText
        {
            get
            {
                return seachText;
            }
            set
            {
                if (string.Equals(seachText, value, StringComparison.Ordinal)) return;
                seachText = value;
                OnPropertyChanged();
            }
        }

        #endregion


        #region 方法

        /// <summary>
        /// 可否导航
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance for every navigation to the view.
            return true;
        }

        /// <summary>
        /// 离开界面
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        /// <summary>
        /// 进入界面
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each visit rebuilds the categories, the product list and the placeholder selection,
            // so nothing from an earlier visit is kept.
            InitSys();
            GetGoodImage();
        }

        /// <summary>
        /// init brackets the category setup so that the SelectOneLevelCategory setter does not
        /// queue its own reload, and InitProduct is called explicitly instead.
        /// </summary>
        private void InitSys()
        {

            //分类初始化
            init = true;
            OneLevelCategroy = new List<CategoryNode>(InitializeTheSimulatedData());          
            SeachText = null;
            // The first entry is always the 全部 node with a null NodeId, which RequestProducts
            // turns into TypeId 0 at level 1.
            SelectOneLevelCategory = OneLevelCategroy[0];
            InitProduct();  
            SelectedProductSource= new AIProductInfo()
            {
                Name = "请在左侧选择商品",
                BarCode = "--",
                SteelyardCode = "--"
            };
            init = false;
            InitPhotographInfos();
        }

        /// <summary>
        /// Replaces the collection rather than clearing it, so bindings receive a new instance
        /// through SetProperty, and the capture button is made visible again.
        /// </summary>
        private void InitPhotographInfos()
        {
           //获取右侧学习列表
            LearnNum = "识别学习建议";
            ShowPhoto = Visibility.Visible;  //拍摄商品按钮可用

            PhotographInfos = new ObservableCollection<PhotographInfo>
            {
            
            };  //右侧图片列表

        }
        /// <summary>
        /// Async void and fire-and-forget: GoodImage is updated whenever GetPrcture completes,
        /// possibly after the caller has returned.
        /// </summary>
        private async void GetGoodImage()
        {
            GoodImage = await _aiRecogni.GetPrcture("");
        }

        public List<CategoryNode> InitializeTheSimulatedData()
        {
            // Tenant id 0 loads every category, and the list is then sorted by ShowNumber; OrderBy
            // keeps the service's order when ties occur.
            List<PosProductCategoryDto> product_Categorys = _productCategoryService.GetAllCategoryItemsByTenanId(0);  //0表示查询所有分类，包括未启用的

            product_Categorys = product_Categorys.OrderBy(c => c.ShowNumber).ToList(); //根据菜单的展示顺序排序
            var oneLevelCategroys = product_Categorys.Where(t => t.ParentId == 0);

            // A 全部 node with a null NodeId always comes first, ahead of the real top-level
            // categories.
            List<CategoryNode> Categorys = new List<CategoryNode>
            {
                //默认增加全部菜单
                new CategoryNode
                {
                    NodeName = "全部",
                    NodeId = null,
                    ChildNodes = null
            }
            };
            foreach (var item in oneLevelCategroys)
            {
                // Only root categories (ParentId 0) at PcLevel 1 become top-level nodes.
                // long.Parse throws a FormatException on a non-numeric Id.
                if (item.PcLevel == 1)
                {
                    var parentCategory = new CategoryNode
                    {
                        ChildNodes = new List<CategoryNode>(),
                        NodeId = long.Parse(item.Id),
                        NodeName = item.PcName,
                    };
                    // Children are taken from the already sorted list, so they keep ShowNumber
                    // order, and only direct children are added.
                    var childs = product_Categorys.Where(t => t.ParentId == long.Parse(item.Id));  
                    // A 全部 child with NodeId 0 is put first only when children exist. For example,
                    // parent 5 with children 11 and 12 gets [全部(0), 11, 12], and RequestProducts
                    // reads NodeId 0 as "the whole parent".
                    if (childs.Count() > 0)
                    {
                        parentCategory.ChildNodes.Add(new CategoryNode
                        {
                            NodeName = "全部",
                            NodeId = 0,
                            ChildNodes = null
                        });
                        foreach (var c in childs)
                        {
                            parentCategory.ChildNodes.Add(new CategoryNode
                            {
                                NodeId = long.Parse(c.Id),
                                NodeName = c.PcName
                            });
                        }
                    }
                    Categorys.Add(parentCategory);
                }
            }
            return Categorys;

        }
        #endregion

        #region 逻辑区
        /// <summary>
        /// 如果当前一级类包含二类菜单了，则显示二级类 
        /// </summary>
        public void ShowSecondCategory()
        {
            // A null selection or a ShowChildNode that is not true clears the second-level choice.
            if (SelectOneLevelCategory?.ShowChildNode == true)
            {
                SecondLevelCategroy = new ObservableCollection<CategoryNode>(SelectOneLevelCategory.ChildNodes); //根据模式指定要显示的二级菜单
                if (SecondLevelCategroy != null)
                {

                    // Picks the first child, which for trees built by InitializeTheSimulatedData
                    // is the 全部 node with NodeId 0.
                    SelectSecondLevelCategory =  SecondLevelCategroy.FirstOrDefault();

                }
                else
                    SelectSecondLevelCategory = null;
            }
            else
                SelectSecondLevelCategory = null;
        }

        /// <summary>
        /// 查询商品
        /// </summary>
        private void InitProduct()
        {
            // Waits 100 ms on a pool thread and then runs ShowFirstPage synchronously on the UI
            // dispatcher, because that method replaces bound collections and properties.
            Task.Run(async () =>
            {
                var token = _cts.Token;
                await Task.Delay(100, token);
                token.ThrowIfCancellationRequested();
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ShowFirstPage();
                }));
            }, _cts.Token);  //防止切换过快
        }

        /// <summary>
        /// 滚动加载
        /// </summary>
        public void NextPage()
        {
            // Returns without doing anything while a fetch is running, after the last page, or
            // when no first page has been loaded.
            if (IsLastPage || IsQuary) return;

            //本地没有数据，视为无数据,无需加载
            if (ProductSource == null || ProductSource.Count == 0)
            {
                return;
            }

            IsQuary = true;
            // The page number moves forward before the request, and the request runs synchronously
            // on the calling thread.
            pagenumb = pagenumb + 1;

            IEnumerable<AIProductInfo> list = RequestProducts(out _, out _);

            ProductSource.AddRange(list);

            // A short page ends paging. For example, 13 items (fewer than 20) sets IsLastPage;
            // exactly 20 leaves it false, so one more request may return 0 items and only then
            // stop.
            if (list.Count() < pageSize)
            {
                IsLastPage = true;
            }

            IsQuary = false;
        }

        private void ShowFirstPage()
        {
            // Restarts paging from page 1 and allows NextPage again.
            pagenumb = 1;
            IsLastPage = false;

            //加载数据
            IEnumerable<AIProductInfo> list = RequestProducts(out int totalcount, out int level);
            // The total is written to the node that the query actually filtered on: the
            // first-level node at level 1 or when there is no second-level choice, and otherwise
            // the second-level node.
            if (level == 1 || SelectSecondLevelCategory == null)
            {
                SelectOneLevelCategory.NodeValue = totalcount;
            }
            else
            {
                SelectSecondLevelCategory.NodeValue = totalcount;
            }
            // A new collection replaces the old one, so earlier appended pages are dropped.
            ProductSource = new ObservableCollection<AIProductInfo>(list);
            if (ProductSource.Count == 0) NoProduct = Visibility.Visible;
            else NoProduct = Visibility.Collapsed;

            if (list.Count() < pageSize)
            {
                IsLastPage = true;
            }
        }
        /// <summary>
        /// 查询数据方法
        /// </summary>
        /// <returns></returns>
        private List<AIProductInfo> RequestProducts(out int totalcount, out int level)
        {
            // Maps the category selection onto TypeId, CategoryLevel and CategoryPath. With no
            // second-level choice, or its 全部 entry (NodeId 0), the first-level node is used at
            // level 1; a first-level node with an id but ShowChildNode false is queried at level
            // 2; any other second-level choice is queried by its own id at level 2.
            int total = 0;
            long typeId = 0;
            level = 1;
            string path = null;
            if (SelectSecondLevelCategory == null || SelectSecondLevelCategory.NodeId == 0)
            {
                if (SelectOneLevelCategory != null)
                {
                    // The top-level 全部 node has a null NodeId, so it yields TypeId 0.
                    typeId = SelectOneLevelCategory?.NodeId ?? 0;
                    level = 1;
                    if (SelectOneLevelCategory?.ShowChildNode == false)
                    {
                        if (SelectOneLevelCategory?.NodeId != null)
                            level = 2;
                    }
                    path = SelectOneLevelCategory.CategoryPath;
                }
            }
            else
            {
                level = 2;
                typeId = SelectSecondLevelCategory.NodeId.Value;
                path = SelectSecondLevelCategory.CategoryPath;
            }
            var searchParam = new ProductMainSearchParam
            {
                ProductStatus = Cashier.Dtos.Enums.ProductStatus.Published,
                SortName = this.SortName,
                TypeId = typeId,
                SearchText = SeachText,
                CategoryLevel = level,
                PrudouctDefultType = Cashier.Dtos.Enums.PrudouctDefultType.NormalProduct,  //普通商品
                CategoryPath = path
            };

            // Fetches one page using the current pageSize and pagenumb, and the total match count
            // comes back through the out parameter.
            List<ProductListInfo> products = _productMainService.SearchAIProductsPageing(pageSize, pagenumb, searchParam, out total);

            totalcount = total;

            List<AIProductInfo> productInfos = new List<AIProductInfo>();

            // Each result becomes an AIProductInfo whose Learn carries the persisted count that
            // capture, delete and clear later adjust, with the cover address turned into an image
            // URL by ResourceUtil.
            foreach (var item in products)
            {
                AIProductInfo photographInfo = new AIProductInfo
                {
                    Id = item.ProductId,
                    GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(item.CoverImageAddress),
                    Name = item.PName,
                    SpecId = item.SpecId,
                    Learn = item.Learn,
                    BarCode = item.BarCode,
                    SteelyardCode = item.SteelyardCode
                };
                productInfos.Add(photographInfo);
            }
            return productInfos;

            #endregion
        }
    }
}
