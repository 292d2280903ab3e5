/*
 * A view model for an image picker that searches an image library by product name and hands the
 * chosen image back to whoever opened it. On navigation it reads an optional name and result
 * callback from the parameters and then runs a search. The results replace ImageItems, with
 * entries that have a higher AiPainting value placed first. Picking an image, whether from the
 * list or from the AI creation view it can open, calls the static ResultCallback with "SELECTED";
 * exiting calls it with "CLOSE" and then closes the view's MaskHost region.
 */
using NLog;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using Product.Core.Interfaces;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Product;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Product.Main.ViewModel
{
    public class SelectImageViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly IContainerProvider _containerProvider;
        private readonly IProductAdd _productAddService;
        private readonly INavRegionManager _navRegionManager;
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IRegionManager _regionManager;
        private string _productName;
        private ObservableCollection<ImageLibModel> _imageItems;
        private ICommand _exitCommand;
        private ICommand _clearSearchTextCommand;
        private ICommand _searchImageCommand;
        private ICommand _selectImageCommand;
        private ICommand _aiCreateImageCommand;


        /// <summary>
        /// Static, so it is shared by every instance and also reused by AiCreateImageView's flow.
        /// It keeps its last value when a later navigation passes no "Action" parameter. It is
        /// called with ("SELECTED", an ImageLibModel) or ("CLOSE", null).
        /// </summary>
        public static Action<string,object> ResultCallback { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get => _productName; set { if (_productName == value) return; SetProperty(ref _productName, value); } }

  

        /// <summary>
        /// 图片集合
        /// </summary>
        public ObservableCollection<ImageLibModel> ImageItems { get => _imageItems; set { if (Equals(_imageItems, value)) return; SetProperty(ref _imageItems, value); } }

        public ICommand ExitCommand { get => _exitCommand; set { if (Equals(_exitCommand, value)) return; _exitCommand = value; OnPropertyChanged(nameof(ExitCommand)); } }
        public ICommand ClearSearchTextCommand { get => _clearSearchTextCommand; set { if (Equals(_clearSearchTextCommand, value)) return; _clearSearchTextCommand = value; OnPropertyChanged(nameof(ClearSearchTextCommand)); } }
        public ICommand SearchImageCommand { get => _searchImageCommand; set { if (Equals(_searchImageCommand, value)) return; _searchImageCommand = value; OnPropertyChanged(nameof(SearchImageCommand)); } }
        public ICommand SelectImageCommand { get => _selectImageCommand; set { if (Equals(_selectImageCommand, value)) return; _selectImageCommand = value; OnPropertyChanged(nameof(SelectImageCommand)); } }
        public ICommand AiCreateImageCommand { get => _aiCreateImageCommand; set { if (Equals(_aiCreateImageCommand, value)) return; _aiCreateImageCommand = value; OnPropertyChanged(nameof(AiCreateImageCommand)); } }

        public IRegionManager TRegionManager { get => _regionManager; }

        /// <summary>
        /// IProductAdd is resolved from the container rather than injected. ImageItems starts as an
        /// empty collection so bindings see a non-null list before the first search finishes.
        /// </summary>
        public SelectImageViewModel(IContainerProvider containerProvider, INavRegionManager navRegionManager,IRegionManager regionManager)
        {
            _regionManager = regionManager;
            _containerProvider = containerProvider;
            _productAddService = containerProvider.Resolve<IProductAdd>();
            InitCommand();
            ImageItems = new ObservableCollection<ImageLibModel>();
            _navRegionManager = navRegionManager;
        }

        /// <summary>
        /// 初始化Command
        /// </summary>
        private void InitCommand()
        {
            ExitCommand = new DelegateCommand(ExitMethod);
            ClearSearchTextCommand = new DelegateCommand(ClearSearchTextMethod);
            SearchImageCommand = new DelegateCommand(SearchImageMethod);
            SelectImageCommand = new DelegateCommand<object>(SelectImageMethod);
            AiCreateImageCommand = new DelegateCommand(AiCreateImageMethod);
        }
        /// <summary>
        /// 智能抠图
        /// </summary>
        private void AiCreateImageMethod()
        {
            // Passes the current product name under "PName" and opens AiCreateImageView in the
            // MaskHost region. It then points that view model's callback at SelectImageMethod, so
            // an image made there goes out through the same "SELECTED" path as a picked one.
            var np = new NavigationParameters();
            np.Add("PName", ProductName);
            _containerProvider.Resolve<INavRegionManager>().NavProductRegion("MaskHost", "Ai生图", "AiCreateImageView", "", "", np);
            AiCreateImageViewModel.ResultCallback = SelectImageMethod;
        }
        /// <summary>
        /// 选择图片
        /// </summary>
        /// <param name="obj"></param>
        private void SelectImageMethod(object obj)
        {
            // Any argument that is not an ImageLibModel, null included, is ignored without a
            // message.
            if (obj is ImageLibModel select)
            {
                ResultCallback?.Invoke("SELECTED",select);
            }
        }

        /// <summary>
        /// 搜索图片方法
        /// </summary>
        private async void SearchImageMethod()
        {
            // With no name, no request is sent and the current results stay on screen.
            if (string.IsNullOrEmpty(ProductName))
            {
                return;
            }
            try
            {
                LoadingWindowHelper.ShowLoading("");
                // The request asks the service for at most 24 images.
                var response = await _productAddService.SearchImg(new SearchImgRequest() { searchName = ProductName, maxImgSize = 24 });
                // The loading overlay is closed straight after the await, so the early returns
                // below never leave it open; the catch block closes it when the call throws.
                LoadingWindowHelper.CloseLoading();
                // A null response returns quietly and leaves the earlier results in place.
                if (response == null) return;
                if (!response.Success) { Toast.Show(response.Message,System.Windows.MessageBoxImage.None); return; }
                if (response.Data != null)
                {
                    // The visible list is emptied before the new results are built.
                    ImageItems = new ObservableCollection<ImageLibModel>();
                    var items = new List<ImageLibModel>();
                    if (response.Data.list != null)
                    {
                        foreach (CommodityPubImg img in response.Data.list)
                        {
                            var image = new ImageLibModel() { AiPainting = img.aiPainting, Url = img.url };
                            image.LocalUrl = ResourceUtil.BuildOssmapImageUrl(img.url);

                            items.Add(image);
                        }
                    }

                    // OrderByDescending is a stable sort, so images with equal AiPainting values
                    // keep the order the service returned them in.
                    items = items.OrderByDescending(x => x.AiPainting).ToList();//将智能抠图托置顶
                    // The whole collection is swapped in one step, so the view gets one property
                    // change instead of one change per item.
                    ImageItems = new ObservableCollection<ImageLibModel>(items);

                    GCUtil.BigDataGC();
                }
            }
            catch (Exception ex)
            {
                LoadingWindowHelper.CloseLoading();
                // Failures are only logged; the user sees no message and ImageItems keeps whatever
                // it held before.
                _logger.Error("保存商品失败", ex);
            }
        }
        /// <summary>
        /// 清除搜索框文本
        /// </summary>
        private void ClearSearchTextMethod()
        {
            // Only the search text is cleared; the results are neither searched again nor emptied.
            ProductName = string.Empty;
        }

        /// <summary>
        /// 退出页面
        /// </summary>
        private void ExitMethod()
        {
            // The caller is told about the close before the region is closed.
            ResultCallback?.Invoke("CLOSE",null);
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "SelectImageView", true);
        }

        /// <summary>
        /// The name and callback are overwritten only when supplied. The search then always runs,
        /// so each arrival queries again even when the name is unchanged. SearchImageMethod is
        /// async void and is not awaited here.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var np = navigationContext.Parameters;
            var name = np.GetValue<string>("Name");
            if (name != null)
            {
                ProductName = name;
            }

            var resultCallback = np.GetValue<Action<string,object>>("Action");
            if (resultCallback != null)
            {
                ResultCallback = resultCallback;
            }

            
            SearchImageMethod();
        }

        /// <summary>
        /// Returning true makes Prism reuse an existing instance for this view instead of creating
        /// a new one.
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
