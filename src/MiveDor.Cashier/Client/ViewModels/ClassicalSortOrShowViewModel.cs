/*
 * Lets the user reorder top-level product categories and, per parent, their subcategories, switch
 * whether each one is shown, and send the result to the server. On each navigation in, the full
 * category list is loaded from the product category service into the allCategory cache, and its
 * level-1 entries become ClassicalInfos. Choosing a parent through SelectedClassicalInfo builds
 * Children from that cache. The move commands reorder these lists in place. A list's order becomes
 * each category's ShowNumber when it is written back into the cache, which happens when the
 * selected parent changes and again at save time. Saving sends every cached category's id, status
 * and show number through the category service; on success it updates the local store and
 * navigates back to the classification view.
 */
using HandyControl.Tools.Extension;
using Mapster;
using Prism.Commands;
using Prism.Container.Extensions;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IProductCategoryService = Product.Core.Interfaces.IProductCategoryService;

namespace MiveDor.Cashier.Client.ViewModels
{
	public class ClassicalSortOrShowViewModel : MiveDorViewModelBase, INavigationAware
	{
		private readonly IContainerProvider _containerProvider;
		private readonly IProductCategoryService _iProductCategoryService;
		private readonly ICategoryService _categoryService;
        private readonly NavManager _navManager;
        /// <summary>
        /// Reset to true on every navigation in; no other member here reads or writes it.
        /// </summary>
        private bool isChecked = true;

		public ClassicalSortOrShowViewModel(IContainerProvider containerProvider,
			IProductCategoryService productCategoryService,
			ICategoryService categoryService,
			NavManager navManager)
			: base(null)
		{
			_containerProvider = containerProvider;
			_iProductCategoryService = productCategoryService;
			_categoryService = categoryService;
			_navManager = navManager;
		}

		private List<ClassicalInfo> classicalInfos;
		public List<ClassicalInfo> ClassicalInfos
		{
			get { return classicalInfos; }
			set
			{
				// Equals compares list references, so reordering a list in place raises no
				// notification. The move commands therefore assign a new list after they reorder.
				if (Equals(classicalInfos, value))
				{
					return;
				}
				classicalInfos = value;
				OnPropertyChanged(nameof(ClassicalInfos));
			}
		}

		private List<ClassicalInfo> classicalInfosHaveChildren;
		public List<ClassicalInfo> ClassicalInfosHaveChildren
		{
			get { return classicalInfosHaveChildren; }
			set
			{
				if (Equals(classicalInfosHaveChildren, value))
				{
					return;
				}
				classicalInfosHaveChildren = value;
				OnPropertyChanged(nameof(ClassicalInfosHaveChildren));
			}
		}

		private List<ClassicalInfo> children;
		public List<ClassicalInfo> Children
		{
			get { return children; }
			set
			{
				if (Equals(children, value))
				{
					return;
				}
				children = value;
				OnPropertyChanged(nameof(Children));
			}
		}

		public bool IsChecked
		{
			get
			{
				return isChecked;
			}
			set
			{
				if (isChecked == value)
				{
					return;
				}
				isChecked = value;
				OnPropertyChanged(nameof(IsChecked));
			}
		}

		private ClassicalInfo selectedClassicalInfo;
		public ClassicalInfo SelectedClassicalInfo
		{
			get
			{
				return selectedClassicalInfo;
			}
			set
			{
				if (Equals(selectedClassicalInfo, value))
				{
					return;
				}
				//保存
				if (SelectedClassicalInfo != null && Children != null)
				{
					// The check reads the outgoing selection because the field is not updated yet.
					// Writing its edited Children into allCategory first keeps their positions and
					// show flags when the user picks another parent.
					SaveChildren();
				}
				selectedClassicalInfo = value;
				OnPropertyChanged(nameof(SelectedClassicalInfo));
				if (SelectedClassicalInfo != null)
				{
					// Children is loaded only after the field changes, so it always belongs to the
					// new parent. Setting null leaves the old Children in place.
					Children = InitChildren(SelectedClassicalInfo.Id);
				}
			}
		}

		private bool showMain = false;
		/// <summary>
		/// True in top-level mode (set by Init and MainSortMethod) and false in subcategory mode
		/// (set by ChildrenSortMethod); nothing else here reads it.
		/// </summary>
		public bool ShowMain
		{
			get
			{
				return showMain;
			}
			set
			{
				if (showMain == value)
				{
					return;
				}
				showMain = value;
				OnPropertyChanged(nameof(ShowMain));
			}
		}

		private DelegateCommand<object> topCommand;
		public DelegateCommand<object> TopCommand
		{
			get
			{
				return topCommand;
			}
			set
			{
				if (Equals(topCommand, value))
				{
					return;
				}
				topCommand = value;
				OnPropertyChanged(nameof(TopCommand));
			}
		}

		private DelegateCommand<object> moveUpCommand;
		public DelegateCommand<object> MoveUpCommand
		{
			get
			{
				return moveUpCommand;
			}
			set
			{
				if (Equals(moveUpCommand, value))
				{
					return;
				}
				moveUpCommand = value;
				OnPropertyChanged(nameof(MoveUpCommand));
			}
		}

		private DelegateCommand<object> moveDownCommand;
		public DelegateCommand<object> MoveDownCommand
		{
			get
			{
				return moveDownCommand;
			}
			set
			{
				if (Equals(moveDownCommand, value))
				{
					return;
				}
				moveDownCommand = value;
				OnPropertyChanged(nameof(MoveDownCommand));
			}
		}

		private DelegateCommand<object> childTopCommand;
		public DelegateCommand<object> ChildTopCommand
		{
			get
			{
				return childTopCommand;
			}
			set
			{
				if (Equals(childTopCommand, value))
				{
					return;
				}
				childTopCommand = value;
				OnPropertyChanged(nameof(ChildTopCommand));
			}
		}

		private DelegateCommand<object> childMoveUpCommand;
		public DelegateCommand<object> ChildMoveUpCommand
		{
			get
			{
				return childMoveUpCommand;
			}
			set
			{
				if (Equals(childMoveUpCommand, value))
				{
					return;
				}
				childMoveUpCommand = value;
				OnPropertyChanged(nameof(ChildMoveUpCommand));
			}
		}

		private DelegateCommand<object> childMoveDownCommand;
		public DelegateCommand<object> ChildMoveDownCommand
		{
			get
			{
				return childMoveDownCommand;
			}
			set
			{
				if (Equals(childMoveDownCommand, value))
				{
					return;
				}
				childMoveDownCommand = value;
				OnPropertyChanged(nameof(ChildMoveDownCommand));
			}
		}

		private DelegateCommand saveCommand;
		public DelegateCommand SaveCommand
		{
			get
			{
				return saveCommand;
			}
			set
			{
				if (Equals(saveCommand, value))
				{
					return;
				}
				saveCommand = value;
				OnPropertyChanged(nameof(SaveCommand));
			}
		}

		private DelegateCommand cancelCommand;
		public DelegateCommand CancelCommand
		{
			get
			{
				return cancelCommand;
			}
			set
			{
				if (Equals(cancelCommand, value))
				{
					return;
				}
				cancelCommand = value;
				OnPropertyChanged(nameof(CancelCommand));
			}
		}


		private DelegateCommand mainSortCommand;
		public DelegateCommand MainSortCommand
		{
			get
			{
				return mainSortCommand;
			}
			set
			{
				if (Equals(mainSortCommand, value))
				{
					return;
				}
				mainSortCommand = value;
				OnPropertyChanged(nameof(MainSortCommand));
			}
		}

		private DelegateCommand childrenSortCommand;
		public DelegateCommand ChildrenSortCommand
		{
			get
			{
				return childrenSortCommand;
			}
			set
			{
				if (Equals(childrenSortCommand, value))
				{
					return;
				}
				childrenSortCommand = value;
				OnPropertyChanged(nameof(ChildrenSortCommand));
			}
		}

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view, which is
        /// why OnNavigatedTo rebuilds all state.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
          
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
		{
            IsChecked = true;
            // The subcategories and parent of an earlier visit are dropped first, so they are
            // neither written into the reloaded cache nor saved.
            Children = null;
            SelectedClassicalInfo = null;
            // Init replaces allCategory, dropping any edits a cancelled visit left in memory.
            ClassicalInfos = Init();
			// The commands are recreated on each visit; new instances never equal the old ones, so
			// each setter raises a notification.
			InitCommand();
		}

        /// <summary>
        /// Flat cache of the categories of every level, shared by all the methods below. It is null
        /// until the first navigation, and SaveChildren and SaveCategory edit it in place before it
        /// is sent.
        /// </summary>
        List<PosProductCategoryDto> allCategory = null;

        private List<ClassicalInfo> Init()
		{
			ShowMain = true;

			// The whole flat list is kept, subcategories included, so InitChildren and
			// ChildrenSortMethod can filter it later.
			allCategory = _iProductCategoryService.GetAllCategoryItemsByTenanId(0);
			//排序，防止后台没有排序而改变页面中显示顺序
			allCategory.Sort((x, y) => x.ShowNumber.CompareTo(y.ShowNumber));

			List<ClassicalInfo> result = new List<ClassicalInfo>();
			foreach (var item in allCategory)
			{
				// Only level-1 categories become top-level entries, in ascending ShowNumber order.
				// DataStatus 1 maps to shown and BuiltIn 1 to default; any other value maps to
				// false.
				if (item.PcLevel == 1)
				{
					ClassicalInfo classicalInfo = new ClassicalInfo()
					{
						Childrens = new ObservableCollection<ChildrenInfo>(),
						Id = item.Id,
						IsShow = item.DataStatus == 1 ? true : false,
						IsDefault = item.BuiltIn == 1 ? true : false,
						Name = item.PcName,
						IsType = true,
						ShowNumber = item.ShowNumber,
						PcNo = item.PcNo
					};
					result.Add(classicalInfo);
				}
			}

			return result;
		}

		/// <summary>
		/// Writes the current Children order back into allCategory. Each entry's show flag becomes
		/// DataStatus 1 or 0, and its list position becomes ShowNumber. For example, with [B, A], B
		/// gets 0 and A gets 1, whatever numbers they had before.
		/// </summary>
		private void SaveChildren()
		{
			//排序
			int index = 0;
			//遍历 保存到缓存中
			foreach (var item in Children)
			{
				var selectItem = allCategory.FirstOrDefault(t => t.Id == item.Id);
				selectItem.DataStatus = item.IsShow ? 1 : 0;//展示or不展示
				selectItem.ShowNumber = item.ShowNumber;
				selectItem.ShowNumber = index;

				index++;
			}

		}

		/// <summary>
		/// Matches a category when its ParentId, turned into a string, equals id, then sorts the
		/// matches by ShowNumber. An unknown id or a parent with no children gives an empty list,
		/// not null. Unlike Init, it leaves Childrens unset.
		/// </summary>
		private List<ClassicalInfo> InitChildren(string id)
		{
			List<ClassicalInfo> classicalInfos = new List<ClassicalInfo>();

			var childrenHaveParent = allCategory.Where(x => x.ParentId.ToString() == id).ToList();

			if (childrenHaveParent.Count() > 0)
			{
				//排序
				childrenHaveParent.Sort((x, y) => x.ShowNumber.CompareTo(y.ShowNumber));
				foreach (var item in childrenHaveParent)
				{
					ClassicalInfo classicalInfo = new ClassicalInfo()
					{
						Id = item.Id,
						IsShow = item.DataStatus == 1 ? true : false,
						IsDefault = item.BuiltIn == 1 ? true : false,
						Name = item.PcName,
						IsType = true,

						ShowNumber = item.ShowNumber,
						PcNo = item.PcNo

					};
					classicalInfos.Add(classicalInfo);
				}
			}

			return classicalInfos;
		}

		public override void InitCommand()
		{
			TopCommand = new DelegateCommand<object>(TopMethod);
			MoveUpCommand = new DelegateCommand<object>(MoveUpMethod);
			MoveDownCommand = new DelegateCommand<object>(MoveDownMethod);
			ChildTopCommand = new DelegateCommand<object>(ChildTopMethod);
			ChildMoveUpCommand = new DelegateCommand<object>(ChildMoveUpMethod);
			ChildMoveDownCommand = new DelegateCommand<object>(ChildMoveDownMethod);
			SaveCommand = new DelegateCommand(SaveMethod);
			CancelCommand = new DelegateCommand(CancelMethod);
			MainSortCommand = new DelegateCommand(MainSortMethod);
			ChildrenSortCommand = new DelegateCommand(ChildrenSortMethod);
		}

		/// <summary>
		/// Switches to subcategory mode and lists only the top-level categories that have at least
		/// one child in the cache. Selecting the first one goes through the SelectedClassicalInfo
		/// setter, which saves the previous Children and loads the new ones. If no category has
		/// children, the selection and Children stay as they were.
		/// </summary>
		private void ChildrenSortMethod()
		{
			ShowMain = false;

			List<ClassicalInfo> haveChildren = new List<ClassicalInfo>();
			foreach (var item in ClassicalInfos)
			{
				// This local variable hides the Children property and is used only to count the
				// matches.
				var Children = allCategory.Where(x => x.ParentId.ToString() == item.Id).ToList();
				if (Children.Count > 0)
				{
					haveChildren.Add(item);
				}
			}
			ClassicalInfosHaveChildren = haveChildren;
			if (ClassicalInfosHaveChildren.Count > 0)
			{
				SelectedClassicalInfo = ClassicalInfosHaveChildren[0];
			}
		}

		private void MainSortMethod()
		{
			ShowMain = true;
		}

		/// <summary>
		/// SaveCategory closes the loading window opened here, on the empty-cache, success and
		/// failure paths alike.
		/// </summary>
		private void SaveMethod()
		{
			LoadingWindowHelper.ShowLoading("正在保存");
			SaveCategory();
		}

		/// <summary>
		/// Leaves without saving. Edits live only in allCategory, and Init replaces that cache on
		/// the next visit.
		/// </summary>
		private void CancelMethod()
		{
			NavigationParameters parm = new NavigationParameters();
			parm.Add("Title", "分类管理");
			_navManager.RequestNavigate<ClassificationView>("MainSecondRegion", parm);
		}

		/// <summary>
		/// Because the method is async void, SaveMethod does not wait for the server reply.
		/// </summary>
		private async void SaveCategory()
		{
			ProductCategorySortReq req = new ProductCategorySortReq();
			req.Level = new List<ProductCategorySortBean>();

			int index = 0;
			if (allCategory == null || allCategory.Count == 0)
			{
				LoadingWindowHelper.CloseLoading();
				return;
			}
			if(ClassicalInfos != null)
			{
				// Top-level positions become ShowNumber 0, 1, 2 and so on. For example, after C is
				// moved to the top of [A, B, C], C gets 0, A gets 1 and B gets 2.
				foreach (var item in ClassicalInfos)
				{
					var selectItem = allCategory.FirstOrDefault(t => t.Id == item.Id);
					selectItem.DataStatus = item.IsShow ? 1 : 0;//展示or不展示
					selectItem.ShowNumber = item.ShowNumber;
					selectItem.ShowNumber = index;

					index++;
				}

			}

			// The index restarts at 0 because subcategories are numbered per parent. Only the
			// selected parent's Children are written here; parents selected earlier were written
			// by SaveChildren when the selection moved away.
			index = 0;
			if (Children != null)
			{
				//排序
				foreach (var item in Children)
				{
					var selectItem = allCategory.FirstOrDefault(t => t.Id == item.Id);
					selectItem.DataStatus = item.IsShow ? 1 : 0;//展示or不展示
					selectItem.ShowNumber = item.ShowNumber;
					selectItem.ShowNumber = index;

					index++;
				}

			}

			//保存结果至服务器 这里是几个 级别分类；级别分类id；状态；排序
			foreach (var item in allCategory)
			{
				// Every cached category is sent, whether or not it was touched. long.Parse throws
				// if an Id is not a decimal integer string.
				req.Level.Add(new ProductCategorySortBean
				{
					DataStatus = item.DataStatus,
					Id = long.Parse(item.Id),
					ShowNumber = item.ShowNumber
				});
			}

			var result = await _categoryService.SortCategory(req);
			if (result != null && result.Success)
			{
				// Mapster maps the same sort beans to DTOs, so the local store receives exactly
				// the values that were sent.
				List<ProductCategorySortDto> productCategorySortDtos = TypeAdapter.Adapt<List<ProductCategorySortBean>, List<ProductCategorySortDto>>(req.Level);
				_iProductCategoryService.UpdateSort(productCategorySortDtos);
				LoadingWindowHelper.CloseLoading();
				Toast.Show("分类排序展示保存成功");
				NavigationParameters parm = new NavigationParameters();
				parm.Add("Title", "分类管理");
				_navManager.RequestNavigate<ClassificationView>("MainSecondRegion", parm);
			}
			else
			{
				LoadingWindowHelper.CloseLoading();
				// Shows Message when it is present, otherwise ReturnMsg.
				Toast.Show(result?.Message ?? result?.ReturnMsg);
			}
		}

		/// <summary>
		/// Removes the item, then inserts it one place past its old index, capped at Count. For [A,
		/// B, C], moving B gives [A, C, B]. Moving C leaves Count at 2, so C goes back to index 2
		/// and nothing changes. The copy at the end gives the setter a new reference, so it
		/// notifies.
		/// </summary>
		private void MoveDownMethod(object obj)
		{
			//展示界面替换
			ClassicalInfo item = (ClassicalInfo)obj;
			int selectNumber = ClassicalInfos.IndexOf(item);
			ClassicalInfos.Remove(item);
			ClassicalInfos.Insert(Math.Min(selectNumber + 1, ClassicalInfos.Count), item);
			ClassicalInfos = new List<ClassicalInfo>(ClassicalInfos);
		}

		/// <summary>
		/// Mirror of MoveDownMethod with the index floored at 0, so the first item stays where it
		/// is.
		/// </summary>
		private void MoveUpMethod(object obj)
		{
			//展示界面替换
			ClassicalInfo item = (ClassicalInfo)obj;
			int selectNumber = ClassicalInfos.IndexOf(item);
			ClassicalInfos.Remove(item);
			ClassicalInfos.Insert(Math.Max(selectNumber - 1, 0), item);
			ClassicalInfos = new List<ClassicalInfo>(ClassicalInfos);
		}

		/// <summary>
		/// Moves the item to index 0 from any position.
		/// </summary>
		private void TopMethod(object obj)
		{
			//展示界面替换
			ClassicalInfo item = (ClassicalInfo)obj;
			ClassicalInfos.Remove(item);
			ClassicalInfos.Insert(0, item);
			ClassicalInfos = new List<ClassicalInfo>(ClassicalInfos);
		}

		/// <summary>
		/// Same as TopMethod, but on the selected parent's Children. The new positions reach the
		/// cache only through SaveChildren or SaveCategory.
		/// </summary>
		private void ChildTopMethod(object obj)
		{
			//展示界面替换
			ClassicalInfo item = (ClassicalInfo)obj;
			Children.Remove(item);
			Children.Insert(0, item);
			Children = new List<ClassicalInfo>(Children);
		}

		/// <summary>
		/// Same capped move as MoveDownMethod, applied to Children; the last child stays last.
		/// </summary>
		private void ChildMoveDownMethod(object obj)
		{
			//展示界面替换
			ClassicalInfo item = (ClassicalInfo)obj;
			int selectNumber = Children.IndexOf(item);
			Children.Remove(item);
			Children.Insert(Math.Min(selectNumber + 1, Children.Count), item);
			Children = new List<ClassicalInfo>(Children);
		}

		/// <summary>
		/// Same floored move as MoveUpMethod, applied to Children; the first child stays first.
		/// </summary>
		private void ChildMoveUpMethod(object obj)
		{
			//展示界面替换
			ClassicalInfo item = (ClassicalInfo)obj;
			int selectNumber = Children.IndexOf(item);
			Children.Remove(item);
			Children.Insert(Math.Max(selectNumber - 1, 0), item);
			Children = new List<ClassicalInfo>(Children);
		}
	}
}
