/*
 * Runs the product category management screen, showing a two-level tree of top-level categories
 * and their subcategories and letting the user search, add, rename, delete and reorder them. The
 * tree is rebuilt from the local category store on every navigation and on every search. Each add,
 * rename or delete goes to the remote category service first. Only when that call reports success
 * is the change written to the local store and applied to the bound collections, so the screen
 * updates without reloading. Sorting opens a separate view and passes it a callback that navigates
 * back here, which reloads the tree.
 */
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.UI.View.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MiveDor.Cashier.Client.Views.Cashier;
using Product.Core.Interfaces;
using Product.Core;
using MiveDor.Cashier.Dtos.Product;
using System.Windows;
using System.Windows.Media;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// View model bound by the classification view; Prism keeps and reuses it because
    /// IsNavigationTarget always returns true.
    /// </summary>
    public class ClassificationViewModel : MiveDorViewModelBase, INavigationAware
    {
        /// <summary>
        /// Backing fields for the bindable commands; they stay null until InitCommand runs in
        /// OnNavigatedTo.
        /// </summary>
        private DelegateCommand<object> editChildCommand;
        private DelegateCommand<object> delectChildCommand;
        private DelegateCommand sortCommand;
        private DelegateCommand cancelCommand;
        private DelegateCommand labelCommand;
        private DelegateCommand addTypeCommand;
        private DelegateCommand saveCommand;
        private DelegateCommand searchCommand;
        private DelegateCommand clearTextCommand;
        private DelegateCommand<object> removeCommand;
        private DelegateCommand<object> addChildCommand;
        private DelegateCommand<object> editCommand;

        /// <summary>
        /// Guard called at the start of most write operations before any dialog or request;
        /// RemoveMethod and Update skip the call here and rely on Deleted and on their callers.
        /// </summary>
        private readonly IOperationCheck _operationCheck;

        /// <summary>
        /// 依赖注入容器
        /// </summary>
        private readonly IContainerProvider _containerProvider;
        /// <summary>
        /// Local category store: the source of the tree in Init, and the store that mirrors
        /// successful remote writes.
        /// </summary>
        private readonly IProductCategoryService _iProductCategoryService;
        /// <summary>
        /// Remote category service; add, delete and rename go through it, and its result decides
        /// whether local state changes.
        /// </summary>
        private readonly ICategoryService _categoryService;
        /// <summary>
        /// Region navigation helper; it also supplies the region manager that each edit dialog
        /// receives.
        /// </summary>
        private readonly NavManager _navManager;

        /// <summary>
        /// Every command property follows the same pattern: it raises a change notification only
        /// when the new instance differs, so running InitCommand again rebinds the view to the new
        /// commands.
        /// </summary>
        public DelegateCommand<object> EditChildCommand
        {
            get => editChildCommand;
            set
            {
                if (Equals(editChildCommand, value)) return;
                editChildCommand = value;
                OnPropertyChanged(nameof(EditChildCommand));
            }
        }
        public DelegateCommand<object> DelectChildCommand
        {
            get => delectChildCommand;
            set
            {
                if (Equals(delectChildCommand, value)) return;
                delectChildCommand = value;
                OnPropertyChanged(nameof(DelectChildCommand));
            }
        }
        public DelegateCommand SortCommand
        {
            get => sortCommand;
            set
            {
                if (Equals(sortCommand, value)) return;
                sortCommand = value;
                OnPropertyChanged(nameof(SortCommand));
            }
        }
        public DelegateCommand CancelCommand
        {
            get => cancelCommand;
            set
            {
                if (Equals(cancelCommand, value)) return;
                cancelCommand = value;
                OnPropertyChanged(nameof(CancelCommand));
            }
        }
        public DelegateCommand LabelCommand
        {
            get => labelCommand;
            set
            {
                if (Equals(labelCommand, value)) return;
                labelCommand = value;
                OnPropertyChanged(nameof(LabelCommand));
            }
        }
        public DelegateCommand AddTypeCommand
        {
            get => addTypeCommand;
            set
            {
                if (Equals(addTypeCommand, value)) return;
                addTypeCommand = value;
                OnPropertyChanged(nameof(AddTypeCommand));
            }
        }
        public DelegateCommand SaveCommand
        {
            get => saveCommand;
            set
            {
                if (Equals(saveCommand, value)) return;
                saveCommand = value;
                OnPropertyChanged(nameof(SaveCommand));
            }
        }
        public DelegateCommand SearchCommand
        {
            get => searchCommand;
            set
            {
                if (Equals(searchCommand, value)) return;
                searchCommand = value;
                OnPropertyChanged(nameof(SearchCommand));
            }
        }
        public DelegateCommand ClearTextCommand
        {
            get => clearTextCommand;
            set
            {
                if (Equals(clearTextCommand, value)) return;
                clearTextCommand = value;
                OnPropertyChanged(nameof(ClearTextCommand));
            }
        }
        public DelegateCommand<object> RemoveCommand
        {
            get => removeCommand;
            set
            {
                if (Equals(removeCommand, value)) return;
                removeCommand = value;
                OnPropertyChanged(nameof(RemoveCommand));
            }
        }
        public DelegateCommand<object> AddChildCommand
        {
            get => addChildCommand;
            set
            {
                if (Equals(addChildCommand, value)) return;
                addChildCommand = value;
                OnPropertyChanged(nameof(AddChildCommand));
            }
        }

        /// <summary>
        /// Same change-notifying pattern as the other command properties, written on one line.
        /// </summary>
        public DelegateCommand<object> EditCommand { get => editCommand; set { if (Equals(editCommand, value)) return; editCommand = value; OnPropertyChanged(nameof(EditCommand)); } }

        /// <summary>
        /// 接收父窗体传递的RegionManager
        /// </summary>
        public Prism.Regions.IRegionManager TRegionManager => _navManager.IRegionManager;

        /// <summary>
        /// Only stores dependencies and the return callback; no data loads until the view is
        /// navigated to.
        /// </summary>
        public ClassificationViewModel(IContainerProvider containerProvider, NavManager navManager, IProductCategoryService productCategoryService,
            ICategoryService categoryService, IOperationCheck operationCheck)
        {
            _containerProvider = containerProvider;
            _navManager = navManager;
            // Callback handed to the sort view in SortMethod so that view can bring the user back
            // to this screen.
            Action = () => ReturnAction();
            _iProductCategoryService = productCategoryService;
            _categoryService = categoryService;   
            _operationCheck = operationCheck;
        }

        private ObservableCollection<ClassicalInfo> classicalInfos;
        private Action action;
        private string seachText;

        /// <summary>
        /// Each search or navigation replaces the whole collection rather than editing it, so the
        /// view rebinds through this property's notification.
        /// </summary>
        public ObservableCollection<ClassicalInfo> ClassicalInfos { get => classicalInfos; set { if (Equals(classicalInfos, value)) return; classicalInfos = value; OnPropertyChanged(nameof(ClassicalInfos)); } }
        public Action Action { get => action; set { if (Equals(action, value)) return; action = value; OnPropertyChanged(nameof(Action)); } }
        /// <summary>
        /// Search text; null and empty are both treated as "no filter" by GetSearchMethod.
        /// </summary>
        public string SeachText
        {
            get => seachText;
            set
            {
                // Ordinal comparison, so a change in case alone still counts as a change and is
                // notified.
                if (string.Equals(seachText, value, StringComparison.Ordinal)) return;
                seachText = value; OnPropertyChanged(nameof(SeachText));
            }
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance on every navigation, so OnNavigatedTo has
        /// to reset state itself.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        /// <summary>
        /// Clears the search, reloads the tree from the local store and recreates the commands on
        /// every arrival, including the return from the sort view.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            SeachText = string.Empty;
            // Wraps a fresh list each time, so edits made to the old tree objects do not carry
            // over.
            ClassicalInfos = new ObservableCollection<ClassicalInfo>(Init());
            // Runs after the data load; the commands are recreated here rather than in the
            // constructor.
            InitCommand();
        }

        /// <summary>
        /// Builds the tree from the flat category list: only level-1 items become roots, and their
        /// children are every item whose ParentId equals the root's Id parsed as a long.
        /// </summary>
        private List<ClassicalInfo> Init()
        {
            // Tenant argument is 0; the returned list is sorted in place below.
            List<PosProductCategoryDto> proList = _iProductCategoryService.GetAllCategoryItemsByTenanId(0);
            // Sorting before grouping puts both roots and each root's children in ShowNumber
            // order, e.g. roots with ShowNumber 3, 1, 2 appear as 1, 2, 3.
            proList.Sort((x, y) => x.ShowNumber.CompareTo(y.ShowNumber)); // 排序展示分类
            var result = new List<ClassicalInfo>();
            foreach (var item in proList)
            {
                // Items of any other level become visible only as children of a level-1 item.
                if (item.PcLevel == 1)
                {
                    var childList = new ObservableCollection<ChildrenInfo>();
                  
                    var info = new ClassicalInfo()
                    {
                        Childrens = childList,
                        Id = item.Id,

                        IsShow = item.DataStatus == 1,
                        IsDefault = item.BuiltIn == 1,
                        Name = item.PcName,
                        IsType = true,
                        ShowNumber = item.ShowNumber,
                        PcNo = item.PcNo
                    };

                    // long.Parse throws if a root Id is not numeric; Where is lazy, so Count and
                    // foreach below each re-scan the list.
                    var children = proList.Where(t => t.ParentId == long.Parse(item.Id));
                    if (children.Count() > 0)
                    {
                        foreach (var child in children)
                        {
                            
                            info.Childrens.Add(new ChildrenInfo { Id = child.Id, IsShow = child.DataStatus == 1, Name = child.PcName, PcNo = child.PcNo, ShowNumber = child.ShowNumber });
                        }
                    }
                    else
                    {
                        // A root with no children is flagged IsType false; AddType sets it back to
                        // true and Deleted clears it again when the last child goes.
                        info.IsType = false;
                    }
                    result.Add(info);
                }
            }
            return result;
        }

        /// <summary>
        /// Creates all twelve commands anew; SaveCommand is bound to an empty method.
        /// </summary>
        public override void InitCommand()
        {
            SortCommand = new DelegateCommand(SortMethod);
            LabelCommand = new DelegateCommand(LabelMethod);
            AddTypeCommand = new DelegateCommand(AddTypeMethod);
            SaveCommand = new DelegateCommand(SaveMethod);
            SearchCommand = new DelegateCommand(GetSearchMethod);
            ClearTextCommand = new DelegateCommand(ClearTextMethod);
            RemoveCommand = new DelegateCommand<object>(RemoveMethod);
            AddChildCommand = new DelegateCommand<object>(AddChildMethod);
            EditCommand = new DelegateCommand<object>(EditMethod);
            DelectChildCommand = new DelegateCommand<object>(DelectChildMethod);
            EditChildCommand = new DelegateCommand<object>(EditChildMethod);
            CancelCommand = new DelegateCommand(CancelMethod);
        }

        /// <summary>
        /// Filters a freshly loaded tree rather than the visible one, so each search starts from
        /// the full data set.
        /// </summary>
        private void GetSearchMethod()
        {
            if (string.IsNullOrEmpty(SeachText))
            {
                ClassicalInfos = new ObservableCollection<ClassicalInfo>(Init());
                return;
            }
            // Roots whose own name contains the text are kept with all their children; otherwise a
            // root is kept only if some child name matches, and then it keeps only those children.
            var searchResult = Init();
            var result = new List<ClassicalInfo>();
            foreach (var classicalInfo in searchResult)
            {
                // string.Contains is an ordinal, case-sensitive match, so "Fruit" does not match
                // the text "fruit".
                if (classicalInfo.Name.Contains(SeachText))
                {
                    result.Add(classicalInfo);
                    continue;
                }
                // A root with no children and no name match is dropped here without being examined
                // further.
                if (classicalInfo.Childrens != null && classicalInfo.Childrens.Count > 0)
                {
                    classicalInfo.IsChecked = true;
                    var temp = new List<ChildrenInfo>();
                    foreach (var childrenInfo in classicalInfo.Childrens)
                    {
                        if (childrenInfo.Name.Contains(SeachText))
                        {
                            temp.Add(childrenInfo);
                        }
                    }
                    // Replaces the child list with the matches only; e.g. children "Apple" and
                    // "Pear" searched for "App" leave just "Apple", and with no matches the root
                    // is left out of the result.
                    classicalInfo.Childrens = new ObservableCollection<ChildrenInfo>(temp);
                    if (temp.Count > 0)
                    {
                        result.Add(classicalInfo);
                    }
                }
            }
            ClassicalInfos = new ObservableCollection<ClassicalInfo>(result);
        }

        /// <summary>
        /// Sets null instead of empty, and does not re-run the search, so the tree stays filtered
        /// until the next search or navigation.
        /// </summary>
        private void ClearTextMethod()
        {
            SeachText = null;
        }
        /// <summary>
        /// Renames a top-level category through a modal dialog prefilled with its current name.
        /// </summary>
        private void EditMethod(object obj)
        {
            _operationCheck.OfflineFuncCheck();
            var data = (ClassicalInfo)obj;
            var dialog = _containerProvider.Resolve<ClassicalUpdateView>();
            dialog.ClassicalTitle = "编辑分类";
            dialog.ClassicalName = "分类名称";
            dialog.ClassicalText = data.Name;
            //接收父窗体传递过来的RegionManager
            dialog.TRegionManager = this.TRegionManager;
            // ShowDialogTopmostMask returns true only on confirm; cancel or close leaves the item
            // untouched.
            bool? res = dialog.ShowDialogTopmostMask();

            //选择确定并且有变化时
            if (res == true && data.Name != dialog.ClassicalText)
            {
                // Update is async void, so the local Name assignment that follows runs without
                // waiting for the server result.
                Update(data.Id, dialog.ClassicalText, data.ShowNumber);
                data.Name = dialog.ClassicalText;
            }
        }

        /// <summary>
        /// Same rename flow as EditMethod, for a subcategory, with subcategory dialog labels.
        /// </summary>
        private void EditChildMethod(object obj)
        {
            _operationCheck.OfflineFuncCheck();
            var data = (ChildrenInfo)obj;
            var dialog = _containerProvider.Resolve<ClassicalUpdateView>();
            dialog.ClassicalTitle = "编辑子分类";
            dialog.ClassicalName = "子分类名称";
            dialog.ClassicalText = data.Name;
            //接收父窗体传递过来的RegionManager
            dialog.TRegionManager = this.TRegionManager;
            bool? res = dialog.ShowDialogTopmostMask();

            //选择确定并且有变化时
            if (res == true && data.Name != dialog.ClassicalText)
            {
                Update(data.Id, dialog.ClassicalText, data.ShowNumber);
                data.Name = dialog.ClassicalText;
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        private void CancelMethod()
        {
            // Back action: closes the sub-navigation hosted in MainSecondRegion.
            _navManager.CloseSubNavigate("MainSecondRegion");
        }

        /// <summary>
        /// 删除子分类
        /// </summary>
        private void DelectChildMethod(object obj)
        {
            _operationCheck.OfflineFuncCheck();
            // Finds the parent that holds this very child, so children with the same name under
            // other parents are not mistaken for it.
            var datasource = ClassicalInfos.FirstOrDefault(t => t.Childrens?.FirstOrDefault(x => ReferenceEquals(x, obj)) != null);
            // A child not found under any visible root is ignored, so nothing is deleted.
            if (datasource != null)
            {
                Deleted(datasource, (ChildrenInfo)obj);
            }
        }

        /// <summary>
        /// 添加子分类
        /// </summary>
        private void AddChildMethod(object obj)
        {
            // Opens an empty dialog; the confirmed text is added under the root passed as the
            // command parameter.
            _operationCheck.OfflineFuncCheck();
            var dialog = _containerProvider.Resolve<ClassicalUpdateView>();
            dialog.ClassicalTitle = "新增子分类";
            dialog.ClassicalName = "子分类名称";
            //接收父窗体传递过来的RegionManager
            dialog.TRegionManager = this.TRegionManager;
            bool? res = dialog.ShowDialogTopmostMask();

            // No check on the entered text is made here; whatever the dialog returns on confirm is
            // sent to AddType.
            if (res == true)
            {
                AddType(dialog.ClassicalText, (ClassicalInfo)obj);
            }
        }

        /// <summary>
        /// 删除分类
        /// </summary>
        private void RemoveMethod(object obj)
        {
            // Deletes a whole top-level category; the confirmation and offline check happen inside
            // Deleted.
            Deleted((ClassicalInfo)obj);
        }

        private void SaveMethod()
        {
        }

        /// <summary>
        /// 添加分类
        /// </summary>
        private void AddTypeMethod()
        {
            _operationCheck.OfflineFuncCheck();
            var dialog = _containerProvider.Resolve<ClassicalUpdateView>();
            dialog.ClassicalTitle = "新增分类";
            dialog.ClassicalName = "分类名称";
            //接收父窗体传递过来的RegionManager
            dialog.TRegionManager = this.TRegionManager;
            bool? res = dialog.ShowDialogTopmostMask();

            if (res == true)
            {
                AddType(dialog.ClassicalText);
            }
        }

        /// <summary>
        /// Adds a category remotely, then mirrors it locally and into the bound tree; a null parent
        /// means a top-level category at level 1, otherwise a child at level 2.
        /// </summary>
        private async void AddType(string text, ClassicalInfo parent = null)
        {
            _operationCheck.OfflineFuncCheck();
            LoadingWindowHelper.ShowLoading("正在添加分类");
            ProductCategoryVo req = new ProductCategoryVo();
            req.PcName = text;
            // Next top-level position is the highest root ShowNumber plus one, e.g. roots at 3 and
            // 5 give 6; an empty tree gives 1.
            req.ShowNumber = ClassicalInfos.Any() ? ClassicalInfos.Max(t => t.ShowNumber) + 1 : 1;
            if (parent == null)
            {
                var result = await _categoryService.AddCategory(req);
                LoadingWindowHelper.CloseLoading();
                if (result.Success)
                {
                    // The returned id has square brackets stripped, e.g. "[123]" becomes "123".
                    var id = result.Data.Replace("[","").Replace("]","");
                    // A top-level entry stores its own id as its number and "0" as its parent.
                    _iProductCategoryService.AddCategory(id, text, req.ShowNumber, id.ToString(), "0", 1);
                    ClassicalInfos.Add(new ClassicalInfo { Childrens = new ObservableCollection<ChildrenInfo>(), Id = id, IsDefault = false, IsShow = true, IsType = false, Name = text, ShowNumber = (int)req.ShowNumber });
                }
                else
                {
                    Toast.Show(result.Message ?? result.ReturnMsg);
                }
            }
            else
            {
                // For a child the position is recomputed from the parent's children, e.g. children
                // at 1 and 4 give 5, or 1 if it has none; the null-conditional operators make the
                // result nullable, hence the int casts when building the tree items.
                req.ShowNumber = parent?.Childrens != null && parent.Childrens.Any()
                    ? parent?.Childrens?.Max(t => t.ShowNumber) + 1
                    : 1;
                var result = await _categoryService.AddCategory(req, parent.Id, 2);
                LoadingWindowHelper.CloseLoading();
                if (result.Success)
                {
                    var id = result.Data.Replace("[", "").Replace("]", "");
                    // A child's number is its own id followed by the parent id, e.g. "123,45".
                    var pcno = id + "," + parent.Id;
                    _iProductCategoryService.AddCategory(id, text, req.ShowNumber, pcno, parent.Id, 2);
                    // Ensures the parent has a list before adding, since the tree binds to
                    // Childrens.
                    if (parent.Childrens == null)
                        parent.Childrens = new ObservableCollection<ChildrenInfo>();
                    parent.Childrens.Add(new ChildrenInfo { Id = id, IsShow = true, Name = text, ShowNumber = (int)req.ShowNumber });
                    // Marks the parent as having children, which Init would have set had it loaded
                    // them from the store.
                    parent.IsType = true;
                }
                else
                {
                    Toast.Show(result.Message);
                }
            }
        }

        /// <summary>
        /// Deletes a top-level category when children is null, otherwise the given child of info;
        /// the user must confirm first.
        /// </summary>
        private async void Deleted(ClassicalInfo info, ChildrenInfo children = null)
        {
            _operationCheck.OfflineFuncCheck();
            // The confirmation text names info, so for a child deletion it shows the parent's
            // name.
            var callback = new OKCancelDialogResult
            {
                CustomTitle = "确认删除商品分类？",
                CustomText = $"删除后无法恢复，确认删除“{info?.Name}”吗",
                CancelText = "取消",
                CloseVisibility = Visibility.Visible,
                ConfirmButtonBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F33B04")),
            }.ShowDialogTopmostMask();
            // Only a true result proceeds; false or null (closed) cancels without a request.
            if (callback == true)
            {
                LoadingWindowHelper.ShowLoading("正在删除分类");
                ProductCategoryDelReq delReq = new ProductCategoryDelReq();
                if (children == null)
                {
                    // Sends a single id; long.Parse throws on a non-numeric id.
                    delReq.Ids = new List<long>() { long.Parse(info.Id) };
                }
                else
                {
                    delReq.Ids = new List<long>() { long.Parse(children.Id) };
                }
                // The loading overlay is closed before the result is checked, so a failure toast
                // shows after it is gone.
                var result = await _categoryService.DelectedCategory(delReq);
                LoadingWindowHelper.CloseLoading();
                if (result.Success)
                {
                    if (children == null)
                    {
                        // The local store keeps the row and writes it back with value 99 through
                        // UpdateCategory, where Update writes 1.
                        _iProductCategoryService.UpdateCategory(info.Id, info.Name, info.ShowNumber, 99);
                        ClassicalInfos.Remove(info);
                    }
                    else
                    {
                        _iProductCategoryService.UpdateCategory(children.Id, children.Name, children.ShowNumber, 99);
                        info.Childrens.Remove(children);
                        // When the last child is removed the parent reverts to the childless flag
                        // that Init gives such roots.
                        if (info.Childrens.Count == 0)
                        {
                            info.IsType = false;
                        }
                    }
                }
                else
                {
                    Toast.Show(result.Message ?? result.ReturnMsg);
                }
            }
        }

        /// <summary>
        /// Renames a category remotely and, on success only, writes it to the local store with
        /// value 1; the bound item is changed by the caller.
        /// </summary>
        private async void Update(string id, string name,int showNumber)
        {
            LoadingWindowHelper.ShowLoading("正在修改分类名称");
            // Sends the current ShowNumber unchanged with the new name.
            var result = await _categoryService.UpdateCategory(new ProductCategoryPutReq { PcName = name, Id = long.Parse(id),ShowNumber = showNumber });
            LoadingWindowHelper.CloseLoading();
            if (result.Success)
            {
                // The local store is written only after remote success, so on failure it keeps the
                // old name.
                _iProductCategoryService.UpdateCategory(id, name, showNumber, 1);
            }
            else
            {
                Toast.Show(result.Message ?? result.ReturnMsg);
            }
        }

        /// <summary>
        /// 排序
        /// </summary>
        private void SortMethod()
        {
            // Opens the sort view in MainSecondRegion, passing its title and the return callback
            // under the key "action".
            _operationCheck.OfflineFuncCheck();
            NavigationParameters param = new NavigationParameters();
            param.Add("Title", "排序展示");
            // Carries ReturnAction so that the sort view can navigate back to this screen.
            param.Add("action", Action);
            _navManager.RequestNavigate<ClassicalSortOrShowView>("MainSecondRegion", param);
        }

        /// <summary>
        /// Restores the management layout: the shell view in MainSecondRegion and this view in
        /// MainSecondWorkRegion, both titled by the same parameters.
        /// </summary>
        private void ReturnAction()
        {
            NavigationParameters param = new NavigationParameters();
            param.Add("Title", "分类管理");
            _navManager.RequestNavigate<SecondView>("MainSecondRegion", param);
            // Navigating to this view calls OnNavigatedTo, which reloads the tree so that changes
            // made in the sort view show.
            _navManager.RequestNavigate<ClassificationView>("MainSecondWorkRegion", param);
        }

        /// <summary>
        /// 标签
        /// </summary>
        private void LabelMethod()
        {
            // Shows the tag page in the MaskHost region with no navigation parameters.
            _operationCheck.OfflineFuncCheck();
            _navManager.RequestNavigate<TagPageView>("MaskHost", null);
        }
    }
}
