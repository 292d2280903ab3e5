/*
 * Builds a checked product list for a selection dialog. Products get into the list by checking
 * categories in a tree, by keyword search, or through brand and supplier check handlers, and
 * Confirm copies the checked ones into SelectedProducts. The category tree is loaded once through
 * a Lazy during construction and reused when the dimension switches back to "Category". Checking a
 * node appends matching products and unchecking removes them. After each change
 * CheckSelectedStatus recomputes the three-state IsSelectAll, whose setter in turn checks or
 * unchecks every product. _isLocalChange mutes tree callbacks while the tree is being reset.
 */
using Prism.Commands;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Modules.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Product;
using System.Windows.Input;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Common.Toast;
using System.Windows;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Client.ViewModels
{
	public class ProductSelectorViewModel : MiveDorViewModelBase
	{
		private readonly ProductService _productService = new ProductService();
		/// <summary>
		/// Forced in the constructor, so the service call for the first two category levels runs
		/// once for each view model.
		/// </summary>
		private readonly Lazy<List<TreeViewCategoryModel>> _cachedCategories;
		/// <summary>
		/// Current dimension; only "Category" rebuilds a tree in OnDimensionChanged.
		/// </summary>
		private string _productDimension = "Category";
		/// <summary>
		/// True only inside SetTreeData, and OnCheckedChangeInternal ignores every tree callback
		/// while it is set.
		/// </summary>
		private bool _isLocalChange;
		private readonly IDispatcherService _dispatcherService;

		#region Properties

		private ObservableCollection<TreeViewCategoryModel> _tvCategoryDatas;
		public ObservableCollection<TreeViewCategoryModel> TvCategoryDatas
		{
			get { return _tvCategoryDatas; }
			set
			{
				if (Equals(_tvCategoryDatas, value)) return;
				_tvCategoryDatas = value;
				OnPropertyChanged();
			}
		}

		private bool? _weightOrCount;
		public bool? WeightOrCount
		{
			get { return _weightOrCount; }
			set
			{
				if (_weightOrCount == value) return;
				_weightOrCount = value;
				OnPropertyChanged();
			}
		}

		private string _searchKeyword;
		public string SearchKeyword
		{
			get { return _searchKeyword; }
			set
			{
				if (string.Equals(_searchKeyword, value, StringComparison.Ordinal)) return;
				_searchKeyword = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(SearchCommand));
			}
		}

		private ObservableCollection<SelectProductModel> _products = new ObservableCollection<SelectProductModel>();
		public ObservableCollection<SelectProductModel> Products
		{
			get { return _products; }
			set
			{
				if (Equals(_products, value)) return;
				_products = value;
				// The handlers replace the whole collection rather than editing it, so this setter
				// is where the list and the command bindings get refreshed.
				OnPropertyChanged();
				OnPropertyChanged(nameof(OkCommand));
				OnPropertyChanged(nameof(SearchCommand));
				OnPropertyChanged(nameof(SelectAllCommand));
				OnPropertyChanged(nameof(UnselectAllCommand));
				OnPropertyChanged(nameof(CheckSelectedStatusCommand));
			}
		}

		private bool? isSelectAll = false;
		public bool? IsSelectAll
		{
			get { return isSelectAll; }
			set
			{
				if (isSelectAll == value) return;
				// null stands for a mixed selection and leaves the products untouched; true or
				// false checks or unchecks every product before the value is stored.
				if (value != null)
				{
					if (value == true)
					{
						SelectAll();
					}
					else
					{
						UnselectAll();
					}
				}

				SetProperty(ref isSelectAll, value);
				OnPropertyChanged(nameof(CheckSelectedStatusCommand));
			}
		}

		public ICommand SearchCommand
		{
			get { return new DelegateCommand(SearchProductsAndSelect); }
		}

		public ICommand ProductDimensionChangedCommand
		{
			get { return new DelegateCommand<string>(OnDimensionChanged); }
		}

		public ICommand SelectAllCommand
		{
			get { return new DelegateCommand(SelectAll); }
		}

		public ICommand UnselectAllCommand
		{
			get { return new DelegateCommand(UnselectAll); }
		}

		public ICommand OkCommand
		{
			get { return new DelegateCommand(Confirm); }
		}


		#endregion

		public ICommand CheckSelectedStatusCommand
		{
			get { return new DelegateCommand(CheckSelectedStatus); }
		}

		private void CheckSelectedStatus()
		{
			// Maps the check marks to the tri-state flag. With 3 products, all checked gives true,
			// none checked gives false, and 2 of 3 gives null. An empty list gives false.
			if (Products.IsNotNullAndEmpty())
			{
				if (Products.All(o => o.IsChecked))
				{
					if (IsSelectAll != true) //设置false的时候不会被All, 从null开始往false设置时会被All
					{
						IsSelectAll = true;
					}
				}
				else if (Products.All(o => !o.IsChecked))
				{
					if (IsSelectAll != false) //设置true的时候不会被All, 从false开始往true设置时会被All
					{
						IsSelectAll = false;
					}
				}
				else
				{
					if (IsSelectAll != null)
					{
						IsSelectAll = null;
					}
				}
			}
			else
			{
				IsSelectAll = false;
			}
		}

		private List<SelectProductModel> _selectedProducts;
		public List<SelectProductModel> SelectedProducts
		{
			get { return _selectedProducts; }
			set
			{
				if (Equals(_selectedProducts, value)) return;
				_selectedProducts = value;
				OnPropertyChanged();
			}
		}

		private void Confirm()
		{
			// Snapshot of the checked products, taken just before CloseWindowOk, so callers read
			// SelectedProducts after an OK result.
			SelectedProducts = Products.FindAll(o => o.IsChecked).ToList();
			CloseWindowOk();
		}

		private void UnselectAll()
		{
			SelectAllOrNot(false);
		}

		private void SelectAllOrNot(bool value)
		{
			foreach (var productModel in Products)
			{
				productModel.IsChecked = value;
			}
		}

		private void SelectAll()
		{
			SelectAllOrNot(true);
		}

		private void OnDimensionChanged(string dimension)
		{
			// The list is emptied on every dimension switch. Only the category dimension rebuilds
			// its tree, with the roots unchecked again.
			Products.Clear();
			_productDimension = dimension;
			if (_productDimension == "Category")
			{
				SetTreeData(_cachedCategories.Value);
			}
		}


		private void SearchProductsAndSelect()
		{
			if (SearchKeyword.IsNullOrEmpty())
			{
				Toast.Show("请输入搜索关键字", MessageBoxImage.None);
				return;
			}

			// Asks only for page 1 of up to 200 vague matches, so a broad keyword brings in at
			// most 200 products.
			List<Dtos.Product.ProductInfoDto> searchedProducts = _productService.SearchProductsPaging(200, 1,
					new ProductSearchParam { Keyword = SearchKeyword, KeywordAccuracy = SearchAccuracy.Vague },
					Pos.Instance.ProductConfig.SortType, EnumShowMode.ProductSelect);
            // The keyword is cleared right after the query, even when nothing matched.
            SearchKeyword = "";
            if (searchedProducts.Count == 0)
			{
				ShowToast("无匹配商品");
				return;
			}

			foreach (var item in searchedProducts)
			{
				// A product already listed with the same spec id is just checked. A new one is
				// converted and inserted at the top, already checked.
				var model = Products.FirstOrDefault(o => o.specId == item.Id);
				if (model != null)
				{
					model.IsChecked = true;
				}
				else
				{
					SelectProductModel res = EntityConverter.ToSelectProductModel(item, ProductShowViewModel.productShowInfo.IsCheckWeightUnit,
							 EnumShowMode.BusinessManagement, ProductShowViewModel.productShowInfo.weightUnit.UniName, false);
					res.IsChecked = true;
					Products.Insert(0, res);
				}
			}
		}

		private void OnCategoryCheckedChanged(TreeViewCategoryModel treeCategory)
		{
			OnCheckedChangeInternal(() =>
			{
				treeCategory.SelectSubTree();
				if (treeCategory.IsChecked.Value)
				{
					AppendProductByCategory(treeCategory);
				}
				else
				{
					List<SelectProductModel> list = Products.ToList();
					// Removal is by path prefix, so unchecking a category also drops products of
					// its subcategories: any product whose path equals or starts with the
					// category's path is removed.
					list.RemoveAll(o => o.CategoryPath.IsNotNullAndEmpty() && o.CategoryPath.StartsWith(treeCategory.categoryPath));
					Products = new ObservableCollection<SelectProductModel>(list);
				}

				CheckSelectedStatus();
			});
		}


		/// <summary>
		/// 分类树一次性获取商品
		/// </summary>
		/// <param name="tvCategoryData"></param>
		private void AppendProductByCategory(TreeViewCategoryModel tvCategoryData)
		{
			// A null node leaves CategoryPath unset, so only the weight/count filter applies to
			// the search.
			var productSearchParam = GetSearchParam();
			if (tvCategoryData != null)
			{
				productSearchParam.CategoryPath = tvCategoryData.categoryPath;
			}

			SearchAndAppendProducts(productSearchParam);
		}

		private LoadingWindow _loadingWindow;
		private LoadingWindow loadingWindow
		{
			get { return _loadingWindow; }
			set
			{
				if (Equals(_loadingWindow, value)) return;
				_loadingWindow = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// 按照指定条件去搜索商品 - 追加到现有列表的末尾
		/// </summary>
		/// <param name="searchParam"></param>
		private void SearchAndAppendProducts(ProductSearchParam searchParam)
		{
			// The result is built in a copy and swapped in as one new collection, so the Products
			// setter notifies once per call.
			List<SelectProductModel> list = new List<SelectProductModel>();
			list.AddRange(Products);
			var resultProducts = EntityConverter.ToSelectProductModels(_productService.SearchProducts(searchParam, Pos.Instance.ProductConfig.SortType),
				ProductShowViewModel.productShowInfo.IsCheckWeightUnit, EnumShowMode.BusinessManagement,
				ProductShowViewModel.productShowInfo.weightUnit.UniName, false);
			foreach (SelectProductModel model in resultProducts)
			{
				// Every fetched product arrives checked. One whose spec id already matches a
				// listed product's id is skipped, which keeps the existing entry and its check
				// state.
				model.IsChecked = true;
				if (Products.Where(o => o.id == model.specId.ToStringEx()).Count() == 0)
				{
					list.Add(model);
				}
			}

			Products = new ObservableCollection<SelectProductModel>(list);
		}

		private List<TreeViewCategoryModel> GetCategories()
		{
			var productSearchParam = GetSearchParam();
			// Only the roots and their direct children get the callback and an unchecked state,
			// which matches the two levels this call loads.
			List<TreeViewCategoryModel> treeCategories = _productService.GetFirstTwoLevelTreeCategory(productSearchParam);
			treeCategories.ForEach(item =>
			{
				item.IsChecked = false;
				item.OnCheckedChanged = OnCategoryCheckedChanged;
			});
			treeCategories.ForEach(o =>
			{
				o.children?.ForEach(t =>
				{
					t.IsChecked = false;
					t.OnCheckedChanged = OnCategoryCheckedChanged;
				});
			});
			return treeCategories;
		}

		private void OnBrandCheckedChanged(TreeViewCategoryModel treeCategory)
		{
			OnCheckedChangeInternal(() =>
			{
				// Unchecking removes every listed product with this BrandId, including ones that
				// were added through a checked category.
				var brandId = treeCategory.id.ToLong();
				if (treeCategory.IsChecked.Value)
				{
					var productSearchParam = GetSearchParam();
					productSearchParam.BrandId = brandId;
					SearchAndAppendProducts(productSearchParam);
				}
				else
				{
					var list = Products.ToList();
					list.RemoveAll(o => o.BrandId == brandId);
					Products = new ObservableCollection<SelectProductModel>(list);
				}

				CheckSelectedStatus();
			});
		}

		private void OnSuplierCheckedChanged(TreeViewCategoryModel treeCategory)
		{
			OnCheckedChangeInternal(() =>
			{
				// Same flow as the brand handler, keyed by SupplierId.
				var supplierId = treeCategory.id.ToLong();
				if (treeCategory.IsChecked.Value)
				{
					var productSearchParam = GetSearchParam();
					productSearchParam.SupplierId = supplierId;
					SearchAndAppendProducts(productSearchParam);
				}
				else
				{
					var list = Products.ToList();
					list.RemoveAll(o => o.SupplierId == supplierId);
					Products = new ObservableCollection<SelectProductModel>(list);
				}
				CheckSelectedStatus();
			});
		}

		private void OnCheckedChangeInternal(Action onChanged)
		{
			// Skips the handler while SetTreeData resets the tree, so resetting check marks starts
			// no searches or removals.
			if (_isLocalChange) return;
			onChanged.Invoke();
		}

		private void SetTreeData(List<TreeViewCategoryModel> treeCategories)
		{
			// Only root nodes are set to unchecked here.
			_isLocalChange = true;
			treeCategories.ForEach(o =>
			{
				o.IsChecked = false;
			});
			TvCategoryDatas = new ObservableCollection<TreeViewCategoryModel>(treeCategories);
			_isLocalChange = false;
		}

		private ProductSearchParam GetSearchParam()
		{
			// Every category, brand and supplier search carries the current WeightOrCount filter,
			// and null leaves that filter unset.
			return new ProductSearchParam()
			{
				WeightOrCount = WeightOrCount,
			};
		}

		public ProductSelectorViewModel(IDispatcherService dispatcherService) : base(null)
		{
			_dispatcherService = dispatcherService;
			// The Lazy is forced on the next line, so GetCategories runs during construction and
			// later dimension switches reuse its result.
			_cachedCategories = new Lazy<List<TreeViewCategoryModel>>(() =>
			{
				return GetCategories();
			});
			SetTreeData(_cachedCategories.Value);
		}
	}
}
