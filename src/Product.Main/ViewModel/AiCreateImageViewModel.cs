/*
 * A view model for a dialog in a masked navigation region that asks a backend service to generate
 * a product image from the product name and lists the AI image history for the user to pick from.
 * On navigation it reads the name: a non-empty name starts generation, and an empty one sets
 * DefultImg. Generation submits a job, then QueryAiImg polls its status, animating the dots in
 * NoticeText. When the job ends, QueryAiHistory rebuilds ImageItems on the UI thread and selects
 * the first entry. OkCmd hands the selection to the static ResultCallback and closes the region.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using Product.Core.Events;
using Product.Model;
using Product.Core.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using System.Threading.Tasks;
using Product.Data.Helper;
using Product.Model.Request;
using Product.Model.Response;
using MiveDor.Cashier.Common.Toast;
using System.Windows;
using MiveDor.Cashier.Common.Util;
using Prism.Regions;

namespace Product.Main.ViewModel
{
    public class AiCreateImageViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly INavRegionManager _navRegionManager;
        private readonly IProductAdd _productAddService;
        private IRegionManager _regionManager;//区域管理器（控制区域显示隐藏等）

        /// <summary>
        /// 区域管理器（控制区域显示、隐藏等）
        /// </summary>
        public IRegionManager TRegionManager => _regionManager;


        /// <summary>
        /// 弹框回调
        /// </summary>
        public static Action<object> ResultCallback { get; set; }
        #region Props

        private string _pName;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string PName
        {
            get { return _pName; }
            set
            {
                // The ordinal comparison returns early, so setting the same text raises no change
                // notification.
                if (string.Equals(_pName, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _pName, value);
            }
        }

        private ImageSource _productImage;
        /// <summary>
        /// 商品图片
        /// </summary>
        public ImageSource ProductImage
        {
            get { return _productImage; }
            set
            {
                if (Equals(_productImage, value))
                {
                    return;
                }

                SetProperty(ref _productImage, value);
            }
        }



        private ImageLibModel _selectedImageLibModel;
        /// <summary>
        /// Private, but it holds the model that OkMethod passes to ResultCallback; it is set only
        /// through SelectImageMethod.
        /// </summary>
        private ImageLibModel SelectedImageLibModel
        {
            get { return _selectedImageLibModel; }
            set
            {
                if (Equals(_selectedImageLibModel, value))
                {
                    return;
                }

                _selectedImageLibModel = value;
                OnPropertyChanged();
            }
        }

        private string _imageUri;

        /// <summary>
        /// Holds the LocalUrl of the selected image; OkMethod treats an empty value as nothing
        /// selected.
        /// </summary>
        public string ImageUri
        {
            get { return _imageUri; }
            set
            {
                if (string.Equals(_imageUri, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _imageUri, value);
            }
        }

        private bool _creatImging;

        /// <summary>
        /// True from job submission until the job finishes or fails, or until the next navigation
        /// resets it.
        /// </summary>
        public bool CreatImging
        {
            get { return _creatImging; }
            set
            {
                if (_creatImging == value)
                    return;
                SetProperty(ref _creatImging, value);
            }
        }

        private bool _defultImg;

        /// <summary>
        /// Set true when the dialog opens without a product name, and false when a generation
        /// starts.
        /// </summary>
        public bool DefultImg
        {
            get { return _defultImg; }
            set
            {
                if (_defultImg == value)
                    return;
                SetProperty(ref _defultImg, value);
            }
        }

        private string _noticeText;

        /// <summary>
        /// Reset to its base text on each navigation; QueryAiImg replaces its trailing dots on
        /// every poll.
        /// </summary>
        public string NoticeText
        {
            get { return _noticeText; }
            set
            {
                if (string.Equals(_noticeText, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _noticeText, value);
            }
        }



        /// <summary>
        /// QueryAiHistory replaces this collection with a new instance rather than editing it, so
        /// bindings see a new reference each refresh.
        /// </summary>
        private ObservableCollection<ImageLibModel> _imageItems;
        /// <summary>
        /// 图片列表
        /// </summary>
        public ObservableCollection<ImageLibModel> ImageItems
        {
            get { return _imageItems; }
            set
            {
                if (Equals(_imageItems, value))
                {
                    return;
                }

                SetProperty(ref _imageItems, value);
            }
        }

        private ICommand _closeCmd;
        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand CloseCmd
        {
            get { return _closeCmd; }
            private set
            {
                if (Equals(_closeCmd, value))
                {
                    return;
                }

                _closeCmd = value;
                OnPropertyChanged();
            }
        }

        private ICommand _okCmd;
        /// <summary>
        /// 确认命令
        /// </summary>
        public ICommand OkCmd
        {
            get { return _okCmd; }
            private set
            {
                if (Equals(_okCmd, value))
                {
                    return;
                }

                _okCmd = value;
                OnPropertyChanged();
            }
        }

        private ICommand _createImageCommand;
        /// <summary>
        /// ai生成图片命令
        /// </summary>
        public ICommand CreateImageCommand
        {
            get { return _createImageCommand; }
            private set
            {
                if (Equals(_createImageCommand, value))
                {
                    return;
                }

                _createImageCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand _selectImageCommand;
        /// <summary>
        /// 选择图片命令
        /// </summary>
        public ICommand SelectImageCommand
        {
            get { return _selectImageCommand; }
            private set
            {
                if (Equals(_selectImageCommand, value))
                {
                    return;
                }

                _selectImageCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion Props


        public AiCreateImageViewModel(INavRegionManager navRegionManager, IProductAdd productAddService, IRegionManager regionManager)
        {
            _navRegionManager = navRegionManager;
            _productAddService = productAddService;
            _regionManager = regionManager;
            // Commands are created here so they exist before the view binds to them; their setters
            // are private.
            InitCommand();
        }

        private void InitCommand()
        {
            SelectImageCommand = new DelegateCommand<object>(SelectImageMethod);
            CloseCmd = new DelegateCommand(CloseMethod);
            CreateImageCommand = new DelegateCommand(CreateImageMethod);
            OkCmd = new DelegateCommand(OkMethod);
        }

        private void OkMethod()
        {
            // The callback fires only when an image has been selected; the dialog closes either
            // way. ResultCallback is static, so it is shared by every instance.
            if (!string.IsNullOrEmpty(ImageUri))
            {
                ResultCallback?.Invoke(SelectedImageLibModel);
            }
            CloseMethod();
        }

        private void SelectImageMethod(object obj)
        {
            // A null parameter, or one that is not an ImageLibModel, is ignored.
            var model = obj as ImageLibModel;
            if (model != null)
            {
                SelectedImageLibModel = model;
                ImageUri = model.LocalUrl;
            }
        }

        private async void CreateImageMethod()
        {
            // An empty name starts nothing. AiCreateImg is async void, so the awaited Task.Run
            // completes once AiCreateImg reaches its first await, not when the job ends.
            if (!string.IsNullOrEmpty(PName))
            {
                DefultImg = false;
                await Task.Run(() => { AiCreateImg(); });
            }
        }

        private void CloseMethod()
        {
            // Closes this view ("AiCreateImageView") in the "MaskHost" region.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "AiCreateImageView", false);
        }


        #region Nav

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse the existing instance when navigating to this view
            // again.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The name is read under the key "PName". If it is missing, the value from an earlier
            // navigation is kept.
            var pName = navigationContext.Parameters.GetValue<string>(nameof(PName));
            if (pName != null)
            {
                PName = pName;
            }

            // State is reset on every navigation, because a reused instance still holds the
            // previous session's values.
            CreatImging = false;
            NoticeText = "努力生成中...";
            ImageItems = new ObservableCollection<ImageLibModel>();
            if (string.IsNullOrEmpty(PName))
            {
                DefultImg = true;
            }
            else
            {
                CreateImageMethod();
            }

            // History is loaded whether or not generation started, so earlier images show while a
            // new job runs.
            QueryAiHistory();

        }
        #endregion

        #region AI绘图


        private async void AiCreateImg()
        {
            CreatImging = true;
            AiCreateImageRequest req = new AiCreateImageRequest();
            // One image is requested, and the product name is used both as the image name and as
            // the prompt.
            req.imgCategory = 2;
            req.imgName = PName;
            req.imgNumber = 1;
            req.otherPrompt = PName;
            var res = await _productAddService.AiJobSubmit(req);
            // The job counts as submitted only if the response succeeded and carries a non-empty
            // taskId. Otherwise the service message is shown and the busy flag is cleared.
            if (res.Success && res.Data != null && !string.IsNullOrEmpty(res.Data.taskId))
            {
                // Resetting the counter restarts the dot animation for the new job.
                querycount = 0;
                QueryAiImg(res.Data.taskId);
            }
            else
            {
                Toast.Show(res.Message);
                CreatImging = false;
            }
        }

        /// <summary>
        /// Counts polls for the current job; it is used only to animate NoticeText.
        /// </summary>
        int querycount = 0;
        /// <summary>
        /// 查询绘图结果
        /// </summary>
        /// <param name="taskId"></param>
        private async void QueryAiImg(string taskId)
        {
            querycount++;
            // Old dots are stripped first, then querycount % 3 + 1 dots are added. For example,
            // polls 1, 2, 3 and 4 give 2, 3, 1 and 2 dots.
            NoticeText = NoticeText.TrimEnd('.');
            for (int i = 0; i <= querycount % 3; i++)
            {
                NoticeText += ".";
            }

            var res = await _productAddService.AiJobQuery(taskId);
            if (res.Success && res.Data != null)
            {
                // Status 2 and status 3 both stop polling and refresh the history; status 3 also
                // shows the service's resultMsg.
                if (res.Data.taskStatus == 2)
                {
                    CreatImging = false;
                    QueryAiHistory();
                }
                else if (res.Data.taskStatus == 3)
                {
                    CreatImging = false;
                    QueryAiHistory();
                    Toast.Show(res.Data.resultMsg);
                }
                else
                {
                    // Any other status keeps polling. QueryAiImg is async void, so the next poll
                    // starts without being awaited and this call returns.
                    await Task.Delay(500);
                    // Polling is recursive with a 500 ms pause and no retry limit. Status 2 or 3
                    // ends it, and a failed or empty query response ends it and clears
                    // CreatImging.
                    QueryAiImg(taskId);
                }
            }
            else
            {
                // A failed or empty query response stops polling and shows the service message.
                Toast.Show(res.Message);
                CreatImging = false;
            }
        }


        /// <summary>
        /// 获取绘图历史
        /// </summary>
        private async void QueryAiHistory()
        {
            var result = await _productAddService.AiHistory();
            // A null or unsuccessful result leaves the current list and selection unchanged.
            if (result != null && result.success)
            {
                // The new collection is built and assigned through the UI-thread dispatcher, since
                // this continuation may not run on the UI thread.
                InvocationHelper.DispatchInUiThread(() =>
                {
                    ObservableCollection<ImageLibModel> uis = new ObservableCollection<ImageLibModel>();
                    foreach (string item in result.imgUrls)
                    {
                        var model = new ImageLibModel() { AiPainting = true, Url = item };
                        // Url keeps the raw history entry. LocalUrl is the address built by
                        // ResourceUtil, which ImageUri takes on selection.
                        model.LocalUrl = ResourceUtil.BuildOssmapImageUrl(item);
                        uis.Add(model);
                    }
                    ImageItems = uis;
                    // The first image is marked selected in the list and also made the current
                    // choice, so OK returns it. An empty history keeps whatever was selected
                    // before.
                    if (ImageItems.Count > 0)
                    {
                        ImageItems[0].IsSelected = true;
                        SelectImageMethod(ImageItems[0]);
                    }
                });
            }
        }
        #endregion

    }


}
