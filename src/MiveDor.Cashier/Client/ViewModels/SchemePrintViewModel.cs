/*
 * Hosts the price-tag scheme picker: a command carrying the scheme type switches OrdersView among
 * five selector views, and OK collects products from whichever one is shown. Each view is built
 * lazily with its own view model on first use and then reused, so its filters and loaded pages
 * survive switching back and forth. Confirm asks the current view's DataContext, as an
 * IEssentialProductSelector, for products on a background worker and stores them in
 * SelectedProducts. It then closes the window with an OK result on the UI thread.
 */
using Prism.Commands;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Pages.PriceTag.SchemePrint;
using MiveDor.Cashier.Pages.PriceTag.SchemePrint.Schemes;
using MiveDor.Cashier.UI.Manage.Processing;
using MiveDor.Cashier.Client.Views;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using MiveDor.Cashier.Infrastructure.Invocation;

namespace MiveDor.Cashier.Client.ViewModels
{
	public class SchemePrintViewModel : MiveDorViewModelBase
	{
		private FrameworkElement ordersView;
		private List<EssentialPricedProduct> selectedProducts;

		private readonly Lazy<PriceAdjustingListView> lazyPriceAdjustingListView = new Lazy<PriceAdjustingListView>(() =>
		{
			return new PriceAdjustingListView { DataContext = new PriceAdjustingListViewModel() };
		});

		private PriceAdjustingListView PriceAdjustingListView => lazyPriceAdjustingListView.Value;

		private readonly Lazy<PromotionSelectView> lazyPromotionSelectView = new Lazy<PromotionSelectView>(() =>
		{
			return new PromotionSelectView { DataContext = new PromotionSelectViewModel() };
		});

		private PromotionSelectView PromotionSelectView => lazyPromotionSelectView.Value;

		private readonly Lazy<PurchaseSelectView> _lazyPurchaseSelectView = new Lazy<PurchaseSelectView>(() =>
	   {
		   return new PurchaseSelectView { DataContext = new PurchaseSelectViewModel() };
	   });

		private PurchaseSelectView PurchaseSelectView => _lazyPurchaseSelectView.Value;

		private readonly Lazy<NewProductSelectView> _lazyNewProductSelectView = new Lazy<NewProductSelectView>(() =>
		{
			return new NewProductSelectView { DataContext = new NewProductSelectViewModel() };
		});

		private NewProductSelectView NewProductSelectView => _lazyNewProductSelectView.Value;

		private readonly Lazy<LabelOrderSelectView> _lazyLabelOrderSelectView = new Lazy<LabelOrderSelectView>(() =>
		{
			return new LabelOrderSelectView { DataContext = new LabelOrderSelectViewModel() };
		});

		private readonly LoadingShowExecutor _loadingShowExecutor = new LoadingShowExecutor();

		public SchemePrintViewModel() : base(null)
		{
			Init();
		}

		private void Init()
		{
			// The price-adjusting list is the view shown before any type is chosen, so it is
			// created at construction.
			OrdersView = PriceAdjustingListView;
		}

		#region properties

		public ICommand OrderTypeCheckedCommand => new DelegateCommand<string>(ChangeOrderType);

		public ICommand OkCommand => new DelegateCommand(Confirm);

		public FrameworkElement OrdersView
		{
			get { return ordersView; }
			set
			{
				if (Equals(ordersView, value))
				{
					return;
				}
				ordersView = value;
				OnPropertyChanged(() => OrdersView);
				// SelectedProducts is announced again on every switch, though its value is set
				// only by Confirm.
				OnPropertyChanged(() => SelectedProducts);
			}
		}

		public List<EssentialPricedProduct> SelectedProducts
		{
			get { return selectedProducts; }
			set
			{
				if (Equals(selectedProducts, value))
				{
					return;
				}
				selectedProducts = value;
				OnPropertyChanged(() => SelectedProducts);
			}
		}
		#endregion

		private void ChangeOrderType(string schemeTypeValue)
		{
			// The command parameter is the numeric PriceTagSchemeType value as text; a value that
			// matches no case leaves the current view in place.
			switch ((PriceTagSchemeType)schemeTypeValue.ToInt())
			{
				case PriceTagSchemeType.PriceAdjusting:
					OrdersView = PriceAdjustingListView;
					break;

				case PriceTagSchemeType.SpecialPrice:
					OrdersView = PromotionSelectView;
					break;

				case PriceTagSchemeType.Purchase:
					OrdersView = PurchaseSelectView;
					break;

				case PriceTagSchemeType.NewArrival:
					OrdersView = NewProductSelectView;
					break;
				case PriceTagSchemeType.LabelPrintOrder:
					OrdersView = _lazyLabelOrderSelectView.Value;
					break;
			}
		}

		private void Confirm()
		{
			// Further OK presses are ignored while a load is running.
			if (_loadingShowExecutor.IsExecuting)
				return;

			// The products come from the view's DataContext, so each view model switched in here
			// has to implement IEssentialProductSelector.
			var prodcutSelector = OrdersView.DataContext as IEssentialProductSelector;

			_loadingShowExecutor.ExecuteActionAsync(() =>
			{
				LoadProducts(prodcutSelector);
			}, () =>
			{
				// This second delegate is the follow-up to the load; closing the window touches
				// the UI, so it is dispatched to the UI thread.
				InvocationHelper.DispatchInUiThreadAsync(() =>
				{
					CloseWindowOk();
				});
			});
		}

		private void LoadProducts(IEssentialProductSelector essentialProductSelector)
		{
			// This runs on the worker; for the purchase view it includes a blocking detail
			// request.
			SelectedProducts = essentialProductSelector.GetSelectedProdcts();
		}
	}
}
