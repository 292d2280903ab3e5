/*
 * View model for a category picker that is shown inside the "MaskHost" region. Each time the view
 * is navigated to, it rebuilds a fixed, in-memory list of categories grouped under the letters A
 * to K, and that list is exposed through CategoryNodes for binding. CloseCmd asks the injected
 * INavRegionManager to close the view in that region again. Because IsNavigationTarget accepts
 * every request, one instance is reused across visits, and its data is replaced on each arrival.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Product.Core.Interfaces;
using Product.Model;

namespace Product.Main.ViewModel
{
    public class CategorySelectedViewModel : ProductBaseViewModel, INavigationAware
    {
        /// <summary>
        /// Region helper used only by CloseMethod to remove this view from the mask host.
        /// </summary>
        private readonly INavRegionManager _navRegionManager;

        private ObservableCollection<CategoryNodebyFirst> _categoryNodes;
        /// <summary>
        /// 分类列表
        /// </summary>
        public ObservableCollection<CategoryNodebyFirst> CategoryNodes
        {
            get => _categoryNodes;
            set
            {
                // Static Equals is true for the same instance or for two nulls, so assigning the
                // current value returns here and raises no change notification.
                if (Equals(_categoryNodes, value))
                {
                    return;
                }

                // SetProperty stores the value and raises PropertyChanged, so a bound list
                // switches to the new collection.
                SetProperty(ref _categoryNodes, value);
            }
        }
        /// <summary>
        /// 关闭界面回调
        /// </summary>
        public static Action<object> ResultCallback { get; set; }

        private ICommand _closeCmd;
        /// <summary>
        /// The setter raises a notification only when a different command object is assigned.
        /// </summary>
        public ICommand CloseCmd { get => _closeCmd; set { if (object.Equals(_closeCmd, value)) return; _closeCmd = value; OnPropertyChanged(nameof(CloseCmd)); } }

        public CategorySelectedViewModel(INavRegionManager navRegionManager)
        {
            _navRegionManager = navRegionManager;
            // The command is created once per instance, so rebinding after repeated navigations
            // keeps the same command.
            CloseCmd = new DelegateCommand(CloseMethod);
        }

        private void CloseMethod()
        {
            // Names the region and the view registered in it; the final flag is passed through to
            // CloseNavMaskHostRegion unchanged.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "CategorySelectedView", true);
        }


        /// <summary>
        /// Builds eleven letter groups, A through K, each holding exactly one node. Only the groups
        /// B, E, G and J give that node two children (ids 22 and 23). NodeId values repeat across
        /// groups (for example, 1 appears in A, D and I), so an id alone does not say which group a
        /// node came from.
        /// </summary>
        private void InitData()
        {
            // The empty collection is assigned before it is filled, so the binding sees it first.
            // Each later Add is reported through the ObservableCollection's own change events.
            CategoryNodes = new ObservableCollection<CategoryNodebyFirst>();
            CategoryNodes.Add(new CategoryNodebyFirst() { FirstChar = "A" });
            // Count - 1 always points at the group added on the line above, so each group's Nodes
            // list is created before anything is added to it.
            CategoryNodes[CategoryNodes.Count - 1].Nodes = new ObservableCollection<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes.Add(new CategoryNode { NodeId = 1, NodeName = "大好的1" });
            CategoryNodes.Add(new CategoryNodebyFirst() { FirstChar = "B" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes = new ObservableCollection<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes.Add(new CategoryNode { NodeId = 2, NodeName = "大好的2" });
            // ChildNodes is a plain List, so items added after the view has bound are not reported
            // to it; here the children are filled in before the view reads them.
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes = new System.Collections.Generic.List<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes.Add(new CategoryNode { NodeId = 22, NodeName = "大好的2www" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes.Add(new CategoryNode { NodeId = 23, NodeName = "大好的23www" });
            CategoryNodes.Add(new CategoryNodebyFirst() { FirstChar = "C" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes = new ObservableCollection<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes.Add(new CategoryNode { NodeId = 3, NodeName = "大好的3" });
            CategoryNodes.Add(new CategoryNodebyFirst() { FirstChar = "D" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes = new ObservableCollection<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes.Add(new CategoryNode { NodeId = 1, NodeName = "大好的1" });
            CategoryNodes.Add(new CategoryNodebyFirst() { FirstChar = "E" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes = new ObservableCollection<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes.Add(new CategoryNode { NodeId = 2, NodeName = "大好的2" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes = new System.Collections.Generic.List<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes.Add(new CategoryNode { NodeId = 22, NodeName = "大好的2www" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes.Add(new CategoryNode { NodeId = 23, NodeName = "大好的23www" });
            CategoryNodes.Add(new CategoryNodebyFirst() { FirstChar = "F" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes = new ObservableCollection<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes.Add(new CategoryNode { NodeId = 3, NodeName = "大好的3" });
            CategoryNodes.Add(new CategoryNodebyFirst() { FirstChar = "G" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes = new ObservableCollection<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes.Add(new CategoryNode { NodeId = 2, NodeName = "大好的2" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes = new System.Collections.Generic.List<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes.Add(new CategoryNode { NodeId = 22, NodeName = "大好的2www" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes.Add(new CategoryNode { NodeId = 23, NodeName = "大好的23www" });
            CategoryNodes.Add(new CategoryNodebyFirst() { FirstChar = "H" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes = new ObservableCollection<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes.Add(new CategoryNode { NodeId = 3, NodeName = "大好的3" });
            CategoryNodes.Add(new CategoryNodebyFirst() { FirstChar = "I" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes = new ObservableCollection<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes.Add(new CategoryNode { NodeId = 1, NodeName = "大好的1" });
            CategoryNodes.Add(new CategoryNodebyFirst() { FirstChar = "J" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes = new ObservableCollection<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes.Add(new CategoryNode { NodeId = 2, NodeName = "大好的2" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes = new System.Collections.Generic.List<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes.Add(new CategoryNode { NodeId = 22, NodeName = "大好的2www" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes[0].ChildNodes.Add(new CategoryNode { NodeId = 23, NodeName = "大好的23www" });
            CategoryNodes.Add(new CategoryNodebyFirst() { FirstChar = "K" });
            CategoryNodes[CategoryNodes.Count - 1].Nodes = new ObservableCollection<CategoryNode>();
            CategoryNodes[CategoryNodes.Count - 1].Nodes.Add(new CategoryNode { NodeId = 3, NodeName = "大好的3" });
        }


        #region 路由完整生命周期
        /*路由生命周期
            * 1、IsNavigationTarget（）
            * 2、OnNavigatedFrom（）

            1、离开前视图
            * 3、OnNavigatedTo（）

            4、打开视图
            * */

        //导航是否可重用
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance instead of creating a new one for
            // each navigation request.
            return true;
        }

        //1、离开前视图
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        //4、进入新视图
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The list is rebuilt on every arrival, which replaces whatever collection was bound
            // before.
            InitData();
        }
        #endregion
    }
}
