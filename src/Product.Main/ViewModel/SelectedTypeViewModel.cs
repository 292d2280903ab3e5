/*
 * A view model for a category picker, built over the tenant's category list. OnNavigatedTo stores
 * where and how to close, then Init loads every category and builds a two-level tree of CoolType
 * items from the level-1 categories and their direct children. Typing search text rebuilds and
 * filters that tree. Selecting a leaf adds it to a recent list capped at eight entries, passes it
 * to the static ResultCallback and closes the picker in the region chosen by the static
 * CloseRegion. IsInit is true only while Init runs, which stops the search-text setter from
 * filtering during setup.
 */
using Prism.Commands;
using Prism.Regions;
using Product.Controls.Controls;
using Product.Core.Interfaces;
using Product.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Product.Main.ViewModel
{
    public class SelectedTypeViewModel: ProductBaseViewModel, INavigationAware
    {
        private IRegionManager _regionManager;
        private readonly IProductCategoryService _productCategoryService;
        private readonly INavRegionManager _navRegionManager;
        /// <summary>
        /// Static and shared by every instance. SelectedMethod calls it without a null check, so it
        /// must be set before a leaf is selected.
        /// </summary>
        public static Action<object> ResultCallback { get; set; } = null;
        /// <summary>
        /// A flat list loaded by Init; SeachAll and SelectedMethod both read it, so both depend on
        /// Init having run.
        /// </summary>
        private List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> AllCategory;
        /// <summary>
        /// 1.5修改
        /// 当需要改变文本时候才重新赋值,如果value值为null,会把文本框的输入字符规则给清空
        /// </summary>
        private bool IsInit;


        public IRegionManager TRegionManager { get => _regionManager; }
        /// <summary>
        /// Public and static. When empty, the picker closes in MaskHost; any other value closes it
        /// in PayResultRegion instead.
        /// </summary>
        public static string CloseRegion = string.Empty;
        private List<CoolType> _types;
        public List<CoolType> Types
        {
            get { return _types; }
            set {
                if (Equals(_types, value))
                {
                    return;
                }

                _types = value;

                OnPropertyChanged(nameof(Types));
            }
        }

        /// <summary>
        /// Held per instance. Because IsNavigationTarget returns true, an instance that Prism
        /// reuses keeps its recent entries across openings.
        /// </summary>
        private ObservableCollection<CoolType> _recently = new ObservableCollection<CoolType>();
        public ObservableCollection<CoolType> Recently
        {
            get { return _recently; }
            set {
                if (Equals(_recently, value))
                {
                    return;
                }

                _recently = value;

                OnPropertyChanged(nameof(Recently));
            }
        }

        private string seachText;
        public string SeachText
        {
            get { return seachText; }
            set {
                // The comparison is ordinal, so assigning the same text again does not filter
                // again.
                if (string.Equals(seachText, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                seachText = value;

                OnPropertyChanged(nameof(SeachText));

                //初始化赋值不要进入该方法
                if (IsInit!=true)
                {
                    ChangedText();
                }
            }
        }

        private Action _closeAction;
        public Action CloseAction
        {
            get { return _closeAction; }
            set {
                if (Equals(_closeAction, value))
                {
                    return;
                }

                _closeAction = value;

                OnPropertyChanged(nameof(CloseAction));
            }
        }

        private Visibility _showPopuWindow = System.Windows.Visibility.Collapsed;
        public Visibility ShowPopuWindow
        {
            get { return _showPopuWindow; }
            set {
                if (_showPopuWindow == value)
                {
                    return;
                }

                _showPopuWindow = value;

                OnPropertyChanged(nameof(ShowPopuWindow));
            }
        }

        private DelegateCommand<object> _selectedCommand;
        public DelegateCommand<object> SelectedCommand
        {
            get { return _selectedCommand; }
            set {
                if (Equals(_selectedCommand, value))
                {
                    return;
                }

                _selectedCommand = value;

                OnPropertyChanged(nameof(SelectedCommand));
            }
        }

        private DelegateCommand _clearTextCommand;
        public DelegateCommand ClearTextCommand
        {
            get { return _clearTextCommand; }
            set {
                if (Equals(_clearTextCommand, value))
                {
                    return;
                }

                _clearTextCommand = value;

                OnPropertyChanged(nameof(ClearTextCommand));
            }
        }

        private DelegateCommand _returnCommand;
        public DelegateCommand ReturnCommand
        {
            get { return _returnCommand; }
            set {
                if (Equals(_returnCommand, value))
                {
                    return;
                }

                _returnCommand = value;

                OnPropertyChanged(nameof(ReturnCommand));
            }
        }

        private DelegateCommand _confireCommand;
        public DelegateCommand ConfireCommand
        {
            get { return _confireCommand; }
            set {
                if (Equals(_confireCommand, value))
                {
                    return;
                }

                _confireCommand = value;

                OnPropertyChanged(nameof(ConfireCommand));
            }
        }

        private DelegateCommand _closeCmd;
        public DelegateCommand CloseCmd
        {
            get { return _closeCmd; }
            set {
                if (Equals(_closeCmd, value))
                {
                    return;
                }

                _closeCmd = value;

                OnPropertyChanged(nameof(CloseCmd));
            }
        }

        private DelegateCommand _openPopupCmd;
        public DelegateCommand OpenPopupCmd
        {
            get { return _openPopupCmd; }
            set {
                if (Equals(_openPopupCmd, value))
                {
                    return;
                }

                _openPopupCmd = value;

                OnPropertyChanged(nameof(OpenPopupCmd));
            }
        }


        /// <summary>
        /// Creates every command up front; categories are not loaded until navigation reaches
        /// OnNavigatedTo.
        /// </summary>
        public SelectedTypeViewModel(IRegionManager regionManager, IProductCategoryService productCategoryService, INavRegionManager navRegionManager)
        {
            this._regionManager = regionManager;
            _productCategoryService = productCategoryService;
            _navRegionManager = navRegionManager;
            SelectedCommand = new DelegateCommand<object>(SelectedMethod);
            ClearTextCommand = new DelegateCommand(ClearTextMethod);
            ReturnCommand = new DelegateCommand(ReturnMethod);
            ConfireCommand=new DelegateCommand(ConfireMethod);
            CloseCmd = new DelegateCommand(CloseMethod);
            OpenPopupCmd = new DelegateCommand(OpenPopupMethod);
        }
        private void ReturnMethod()
        {
            ShowPopuWindow = Visibility.Collapsed;
        }
        /// <summary>
        /// The picker is closed and the caller's CloseAction runs before MainSecondRegion moves to
        /// ClassificationView.
        /// </summary>
        private void ConfireMethod()
        {
            CloseMethod();
            CloseAction?.Invoke();
            _navRegionManager.NavProductRegion("MainSecondRegion", "分类管理", "ClassificationView", null, null, null);
        }
        private void OpenPopupMethod()
        {
            ShowPopuWindow = Visibility.Visible;
        }
        private void CloseMethod()
        {
            // For example, after a navigation with CloseRegion "X" this closes SelectedTypeView in
            // PayResultRegion with true; with no value it closes it in MaskHost with false.
            if (string.IsNullOrEmpty(CloseRegion))
            {
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", "SelectedTypeView", false);
            }
            else
            {
                _navRegionManager.CloseNavMaskHostRegion("PayResultRegion", "SelectedTypeView", true);
            }
            // Resets the shared value so the next close uses MaskHost unless a value is set again.
            CloseRegion = string.Empty;
        }

        /// <summary>
        /// 拦截导航请求
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var region = navigationContext.Parameters.GetValue<string>("CloseRegion");
            // Overwritten on every navigation, so it becomes null when the caller passes no
            // "CloseAction".
            CloseAction = navigationContext.Parameters.GetValue<Action>("CloseAction");
            if (!string.IsNullOrEmpty(region))
            {
                CloseRegion = region;
            }
            else
            {
                CloseRegion = string.Empty;
            }

            //1.5修改需要增加初始化
            IsInit = true;
            // Runs with IsInit set to true, so the SeachText = null inside Init raises its change
            // without calling ChangedText.
            Init();
            IsInit = false;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            ShowPopuWindow = Visibility.Collapsed;
            // This clears any search left over from an earlier opening of a reused instance.
            SeachText = null;
            // Every opening reloads the list with tenant id 0, so category changes made elsewhere
            // show up.
            AllCategory = _productCategoryService.GetAllCategoryItemsByTenanId(0);
            Types = SeachAll();
        }
        /// <summary>
        /// 模糊查询所有结果
        /// </summary>
        /// <returns></returns>
        private List<CoolType> SeachAll()
        {
            // Builds new CoolType objects on each call, so ChangedText can trim Children without
            // touching the next result. Only level-1 categories become roots, and their children
            // are found by matching ParentId. A category whose parent is not level 1 does not
            // appear. For example, level-1 "A" with Id "5" and two categories whose ParentId is 5
            // gets ShowSecond visible and two Children; a level-1 category with no children gets
            // ShowButton visible.
            var coolTypes = new List<CoolType>();
            foreach (var cat in AllCategory)
            {
                if (cat.PcLevel == 1)
                {
                    //先添加主菜单
                    var coolType = new CoolType { Id = cat.Id, Name = cat.PcName };

                    //查询是否有二级菜单
                    List<MiveDor.Cashier.Dtos.Product.PosProductCategoryDto> childsItem = AllCategory.Where(t => t.ParentId == long.Parse(cat.Id)).ToList();

                    // When Where finds no children, ToList returns an empty list, so the else
                    // branch below handles that case.
                    if (childsItem != null && childsItem.Count() > 0)
                    {
                        //添加二级菜单
                        coolType.ShowSecond = Visibility.Visible;
                        coolType.Children = new List<CoolType>();
                        foreach (var childs in childsItem)
                        {
                            coolType.Children.Add(new CoolType { Id = childs.Id, Name = childs.PcName });
                        }
                    }
                    else
                    {
                        //没有二级菜单就显示分类按钮
                        coolType.ShowButton = Visibility.Visible;
                    }
                    coolTypes.Add(coolType);

                }
            }

            return coolTypes;
        }

        /// <summary>
        /// 选中item
        /// </summary>
        /// <param name="obj"></param>
        private void SelectedMethod(object obj)
        {

            // A string argument is treated as a category Id, as when an entry is picked from the
            // recent list. If the Id is still in AllCategory, it is replaced by a fresh CoolType.
            // If not, the user is shown a toast, the recent entry is removed, and nothing is
            // selected.
            if (obj is string)
            {
                var obid = obj as string;
                var oknow = AllCategory.FirstOrDefault(t => t.Id == obid);
                if (oknow != null)
                {
                    obj = new CoolType { Id = oknow.Id, Name = oknow.PcName };
                }
                else
                {
                    MiveDor.Cashier.Common.Toast.Toast.Show("该分类已经被删除,请选择其他分类", System.Windows.MessageBoxImage.None);
                    var cool = Recently.FirstOrDefault(t => t.Id == obid);
                    Recently.Remove(cool);
                    return;
                }

            }
            // Any other argument type makes this cast throw; a null argument passes through and is
            // then skipped by the check below.
            var cooltype = (CoolType)obj;

            // Only leaves can be selected: entries that are not titles and have no Children.
            // Clicking a parent that has children does nothing here.
            if (cooltype != null && cooltype.Title == false && cooltype.Children == null)
            {
                
                // An Id already in the recent list is neither added again nor moved. With eight
                // entries, the oldest at index 0 is removed first; for example, a ninth distinct
                // pick removes the first and appends the new one, so the count stays at eight.
                if (Recently.FirstOrDefault(t => t.Id == cooltype.Id) == null)
                {
                    if (Recently.Count < 8)
                    {
                        Recently.Add(cooltype);
                    }
                    else
                    {
                        Recently.RemoveAt(0);
                        Recently.Add(cooltype);
                    }
                }
                // The object passed on is the fresh CoolType built above when the argument was an
                // Id string.
                ResultCallback.Invoke(obj);
                //关闭弹框
                CloseMethod();
            }
        }
        /// <summary>
        /// 清除字符
        /// </summary>
        private void ClearTextMethod()
        {
            //1.5修改
            SeachText = null;
        }
        /// <summary>
        /// 字符发生改变
        /// </summary>
        private void ChangedText()
        {
            //此处可以发生网络请求拿取数据,这里采用本地赋值
            if (string.IsNullOrEmpty(SeachText))
            {
                Types = SeachAll();
                return;
            }

            // A parent whose name contains the text is kept with all its children. Otherwise only
            // its matching children are kept, and the parent stays, marked IsChecked, if at least
            // one child matches. For example, "Drinks" with children "Tea" and "Coffee" and the
            // search "Tea" gives Drinks with Children [Tea]. Contains is case-sensitive and
            // ordinal.
            var posCategory = SeachAll();
            var newValue = new List<CoolType>();
            foreach (var cool in posCategory)
            {
                if (cool.Name.Contains(SeachText))
                {
                    newValue.Add(cool);
                }
                else
                {
                    if (cool.Children != null && cool.Children.Count > 0)
                    {
                        var childrens = new List<CoolType>();
                        foreach (var Children in cool.Children)
                        {
                            if (Children.Name.Contains(SeachText))
                            {
                                childrens.Add(Children);
                            }

                        }

                        cool.Children = childrens;
                        if(childrens.Count>0)
                        {
                            cool.IsChecked = true;
                            newValue.Add(cool);
                        }

                    }
                }
            }
            // A parent with no children whose name does not match is dropped from the result.
            Types = newValue;

        }
    }
}
