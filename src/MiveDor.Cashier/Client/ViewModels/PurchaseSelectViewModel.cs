/*
 * Lists purchase receipt orders, one page of 15 at a time, filtered by date range, audit status
 * and an optional order number, and turns the selected order's lines into price-tag products for
 * IEssentialProductSelector. Paging requests run on a background worker through
 * LoadingShowExecutor, which calls the purchase API and then hands the result to the UI thread to
 * rebuild Orders. The selection is kept as SelectedOrderIndex and reset to 0 on every load.
 * GetSelectedProdcts fetches that order's detail lines with a second, synchronous API call.
 */
using Prism.Commands;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Common;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Pages.PriceTag.SchemePrint.Schemes;
using MiveDor.Cashier.Service.ServerApi.Model.Purchase;
using MiveDor.Cashier.Service.ServerApi.Purchase;
using MiveDor.Cashier.UI.Manage.Processing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels
{
	public class PurchaseSelectViewModel : MiveDorViewModelBase, IEssentialProductSelector
	{
		private ObservableCollection<IdNameModel> orderStatusList;
		private IdNameModel selectedOrderStatus;
		private string orderNo;
		private DateTime startTime;
		private DateTime endTime;
		private int totalCount;
		private ObservableCollection<PurchaseReceiptOrder> orders;
		private int selectedOrderIndex;

		private readonly PurchaseApi _purchaseApi = new PurchaseApi();

		private readonly LoadingShowExecutor _loadingShowExecutor = new LoadingShowExecutor();

		public PurchaseSelectViewModel() : base(null)
		{
			// AuditStatus must hold at least one entry, since the first one is selected as the
			// default.
			OrderStatusList = new ObservableCollection<IdNameModel>(DataDictionaryPool.AuditStatus);
			SelectedOrderStatus = OrderStatusList[0];

			Orders = new ObservableCollection<PurchaseReceiptOrder>();
			Orders.CollectionChanged += Orders_CollectionChanged;

			// The default range covers the current day, from 00:00:00 to 23:59:59 local time.
			var dateNow = DateTime.Now.ToString("yyyy-MM-dd");
			QueryStartTime = (dateNow + " 00:00:00").ToDateTime();
			QueryEndTime = (dateNow + " 23:59:59").ToDateTime();
		}

		private void Orders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// A Reset, which Clear raises, moves the selection back to the first row.
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				SelectedOrderIndex = 0;
			}
		}

		#region properties

		public ObservableCollection<IdNameModel> OrderStatusList
		{
			get { return orderStatusList; }
			set
			{
				if (Equals(orderStatusList, value))
				{
					return;
				}
				orderStatusList = value;
				OnPropertyChanged(() => OrderStatusList);
			}
		}

		public IdNameModel SelectedOrderStatus
		{
			get { return selectedOrderStatus; }
			set
			{
				if (Equals(selectedOrderStatus, value))
				{
					return;
				}
				selectedOrderStatus = value;
				OnPropertyChanged(() => SelectedOrderStatus);
			}
		}

		public string OrderNo
		{
			get { return orderNo; }
			set
			{
				if (string.Equals(orderNo, value, StringComparison.Ordinal))
				{
					return;
				}
				orderNo = value;
				OnPropertyChanged(() => OrderNo);
			}
		}

		public DateTime QueryStartTime
		{
			get { return startTime; }
			set
			{
				if (DateTime.Equals(startTime, value))
				{
					return;
				}
				startTime = value;
				OnPropertyChanged(() => QueryStartTime);
			}
		}

		public DateTime QueryEndTime
		{
			get { return endTime; }
			set
			{
				if (DateTime.Equals(endTime, value))
				{
					return;
				}
				endTime = value;
				OnPropertyChanged(() => QueryEndTime);
			}
		}

		public int PageSize => 15;

		public int TotalCount
		{
			get { return totalCount; }
			set
			{
				if (totalCount == value)
				{
					return;
				}
				totalCount = value;
				OnPropertyChanged(() => TotalCount);
			}
		}

		/// <summary>
		/// The pager passes the page number as a string, and it is converted with ToInt before
		/// querying.
		/// </summary>
		public ICommand PageChangedCommand => new DelegateCommand<string>(LoadOrdersPagedAsync);

		public ObservableCollection<PurchaseReceiptOrder> Orders
		{
			get { return orders; }
			set
			{
				if (Equals(orders, value))
				{
					return;
				}
				orders = value;
				OnPropertyChanged(() => Orders);
			}
		}

		public int SelectedOrderIndex
		{
			get { return selectedOrderIndex; }
			set
			{
				if (selectedOrderIndex == value)
				{
					return;
				}
				selectedOrderIndex = value;
				OnPropertyChanged(() => SelectedOrderIndex);
			}
		}

		#endregion

		#region implements on IEssentialProductSelector

		public List<EssentialPricedProduct> GetSelectedProdcts()
		{
			return GetOrderDetails();
		}

		#endregion

		public override void InitData()
		{
			// Loads page 0 with the default filters.
			LoadOrdersPagedAsync("0");
		}

		#region private members

		private bool IsSelectedIndexValid()
		{
			// With an empty list any index, including the default 0, is invalid.
			return SelectedOrderIndex >= 0 && SelectedOrderIndex < Orders.Count;
		}

		private void LoadOrdersPagedAsync(string pageIndex)
		{
			var actor = new System.Action(() =>
			{
				// This runs on the executor's worker, so the query reads the filter properties off
				// the UI thread.
				LoadOrdersPagedInternal(pageIndex.ToInt());
			});
			_loadingShowExecutor.ExecuteActionAsync(actor);
		}

		private void LoadOrdersPagedInternal(int pageIndex)
		{
			var queryModel = new PurchaseReceiptListParam
			{
				startDate = QueryStartTime.ToDateTimeString(),
				endDate = QueryEndTime.ToDateTimeString(),
				pageSize = PageSize,
				pageNum = pageIndex
			};
			// A status whose Index is -1 leaves confirmStatus unset in the request.
			if (SelectedOrderStatus != null && SelectedOrderStatus.Index != -1)
			{
				queryModel.confirmStatus = SelectedOrderStatus.Index;
			}

			if (OrderNo != null)
            {
                // Whitespace is trimmed, so " PO12 " becomes "PO12", and an all-blank entry adds
                // no order number.
                var trimOrderNo = OrderNo.Trim();
				if (trimOrderNo != "")
				{
					queryModel.orderNo = trimOrderNo;
				}
            }

			var resp = _purchaseApi.GetPurchaseReceiptOrders(queryModel);
			// TotalCount is set here on the worker thread, while the order list itself is swapped
			// later on the UI thread.
			SetOrders(resp.data);
			TotalCount = resp.total;
		}

		private void SetOrders(List<PurchaseReceiptOrder> orders)
		{
			System.Action cmd = () =>
			{
				// Clearing first raises Reset on the current collection; a new collection then
				// replaces it and the index is set to 0 again.
				Orders.Clear();
				Orders = new ObservableCollection<PurchaseReceiptOrder>(orders);
				SelectedOrderIndex = 0;
			};

			// The collection is bound to the view, so it is replaced on the UI thread rather than
			// on the worker.
			InvocationHelper.DispatchInUiThreadAsync(cmd);
		}

		private List<EssentialPricedProduct> GetOrderDetails()
		{
			if (Orders == null || !IsSelectedIndexValid())
			{
				return new List<EssentialPricedProduct>();
			}

			var order = Orders[SelectedOrderIndex];
			// Blocks the caller while the detail is fetched; SchemePrintViewModel calls this from
			// a background worker.
			var detail = _purchaseApi.GetPurchaseReceiptDetail(order.id);
			if (detail == null || detail.PurchaseReceiptDetailList == null)
			{
				return new List<EssentialPricedProduct>();
			}

			// Supplier, VIP price and special price are not taken from the receipt lines, so they
			// are filled with 0 and an empty name.
			var result = detail.PurchaseReceiptDetailList.Select(item => new EssentialPricedProduct
			{
				SpecId = item.specId,
				ProductId = item.productId,
				ProductName = item.productName,
				BarCode = item.barCode,
				SubNo = item.subNo,
				UnitId = item.unitId,
				UnitName = item.unitName,
				SupplierId = 0,
				SupplierName = "",
				SpecName = item.specName,
				SalePrice = item.salePrice,
				VipPrice = 0,
				SpecialPrice = 0
			});

			return result.ToList();
		}
		#endregion
	}
}
