/*
 * Shows one inbound or outbound stock receipt with its product lines loaded in pages, and lets the
 * user print it or open a linked check record. A QueryInStockRecordsDetailEvent brings the summary
 * row into Init, which resets paging, starts the first page request and copies the totals. A
 * DetailViewChangeTextEvent sets inbound or outbound mode, which decides the operation text and
 * which ticket PrintInStock builds. The view requests later pages through
 * InStockDetailListNextPage. _pageNum, _detailQuery and _detailVersion are shared between these
 * calls to keep pages in order and to drop responses that arrive after a newer request has
 * started.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using Product.Model;
using Product.Model.Request;
using Product.Model.Stock;
using Product.Print;
using Product.Stock.Business;
using Product.Stock.Model;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Common.Toast;
using NLog;
using System;
using System.Linq;

namespace Product.Stock.ViewModels
{
    public class InStockDetailViewModel : INavigationAware
    {
        private readonly IContainerProvider _containerProvider;
        private readonly IEventAggregator _eventAggregator;
        private readonly INavRegionManager _navRegionManager;
        private readonly IProductStockService _productStockService;
        private readonly ILogger _logger;

        /// <summary>
        /// True only during the synchronous part of Init. GetInStockDetail is async void, so Init
        /// clears this flag as soon as the request reaches its await. It therefore only blocks
        /// next-page calls made before that point.
        /// </summary>
        private bool _init = false;
        /// <summary>
        /// Set while a page request is outstanding, so a second call returns without sending one.
        /// Init clears it, so a new receipt can be requested even while an older request is still
        /// pending.
        /// </summary>
        private bool _detailQuery = false;
        /// <summary>
        /// Each request takes the next number. A response whose number is no longer the latest is
        /// dropped, so lines from a receipt that is no longer selected cannot be added to the
        /// current one.
        /// </summary>
        private int _detailVersion = 0;
        public InStockDetailModel DataModel { get; set; }
        /// <summary>
        /// Reading this property creates a new command instance each time.
        /// </summary>
        public DelegateCommand PrintInStockCommand => new DelegateCommand(PrintInStock);
        public DelegateCommand<string> ChangeToInCheckCommand => new DelegateCommand<string>(ChangeToInCheck);

        int _pageNum = 1;
        /// <summary>
        /// Lines are requested 500 at a time; from the second page on the request sends the last
        /// loaded line's Id as lastId.
        /// </summary>
        int _pageSize = 500;

        public InStockDetailViewModel(IContainerProvider containerProvider, IEventAggregator eventAggregator, INavRegionManager navRegionManager, IProductStockService productStockService, ILogger logger)
        {
            _containerProvider = containerProvider;
            _eventAggregator = eventAggregator;
            _navRegionManager = navRegionManager;
            _productStockService = productStockService;
            _logger = logger;

            _eventAggregator.GetEvent<DetailViewChangeTextEvent>().Subscribe(OnChangeText);
            _eventAggregator.GetEvent<QueryInStockRecordsDetailEvent>().Subscribe(Init);

            DataModel = new InStockDetailModel();
        }

        private void OnChangeText(Infrastructure.Enums.BusinessTypeEnum currentType)
        {
            // Only the value 1002 switches to outbound mode. Every other value gives inbound mode.
            if (((int)currentType) == 1002)
            {
                DataModel.OperType = "出库";
                DataModel.IsInStock = false;
            }
            else
            {
                DataModel.OperType = "入库";
                DataModel.IsInStock = true;
            }
        }

        void Init(InOutStockTotalInfo info)
        {
            _init = true;
            _pageNum = 1;
            _detailQuery = false;
            // The totals come from the summary row, not from the detail response. They are
            // assigned as soon as the request is sent, before it completes. Total is formatted
            // with "0.##", so 12.500 shows as "12.5" and 3.00 as "3".
            if (info != null && !string.IsNullOrEmpty(info.Id))
            {
                GetInStockDetail(info.Id);
                DataModel.ProductCategoryNum = info.ProductCategoryNum;
                DataModel.Total = info.Total.ToDecimal().ToString("0.##");
                DataModel.TotalPrice = info.TotalPrice;
            }
            else
            {
                DataModel.IsShowDetailInfoListData = false;
                DataModel.ProductCategoryNum = "0";
                DataModel.Total = "0";
                DataModel.TotalPrice = "0";
            }
            _init = false;
        }

        /// <summary>
        /// Async void, so callers cannot await it. After the detail is logged, only its message is
        /// shown; it is not passed on to the synchronization context.
        /// </summary>
        public async void GetInStockDetail(string id)
        {
            // Returns at once while another page is in flight or when there is no id.
            if (_detailQuery || string.IsNullOrEmpty(id)) return;
            try
            {
                _detailQuery = true;
                // The version is taken before the await so it can be compared once the response
                // arrives.
                var version = ++_detailVersion;
                // The list is cleared before the first page; later pages are added to it.
                if (_pageNum <= 1)
                {
                    DataModel.ReceiptList.Clear();
                }
                InvDetailReq detailReq = new InvDetailReq()
                {
                    id = id,
                    pageSize = _pageSize,
                    lastId = _pageNum > 1 ? DataModel.ReceiptList.LastOrDefault()?.Id : null
                };
                var resp = await _productStockService.GetInventoryReceiptDetail(detailReq);
                // A newer request, for example one started by Init for another receipt, has
                // replaced this one. The model is left untouched, and _detailQuery is left for the
                // newer request to clear.
                if (version != _detailVersion) return;
                _detailQuery = false;
                if (resp != null && resp.Success)
                {
                    DataModel.Id = resp.Id.ToString();
                    DataModel.ReceiptNo = resp.ReceiptNo;
                    DataModel.BusinessNo = resp.BusinessNo;
                    DataModel.BusinessType = resp.BusinessType;
                    DataModel.BusinessNoText = string.Empty;

                    // A label is set only when both the number and the type are present. Type "7"
                    // and type "3" each pick a label text; any other type leaves the label empty.
                    if (!string.IsNullOrEmpty(resp.BusinessNo) && !string.IsNullOrEmpty(resp.BusinessType))
                    {
                        if (resp.BusinessType == "7")
                        {
                            DataModel.BusinessNoText = "盘点单号";
                        }
                        else if (resp.BusinessType == "3")
                        {
                            DataModel.BusinessNoText = "调拨单号";
                        }
                    }
                    DataModel.BusinessTypeConvert = resp.BusinessTypeConvert;
                    DataModel.CreateUser = resp.CreateUser;
                    DataModel.CreateTime = resp.CreateTime;
                    DataModel.Remark = resp.Remark;
                    DataModel.OperateType = resp.OperateType;

                    // The header row for the linked number or remark is shown when there is a
                    // label or a remark.
                    if (!string.IsNullOrEmpty(DataModel.BusinessNoText) || !string.IsNullOrEmpty(resp.Remark))
                    {
                        DataModel.IsShowInCheckOrResion = true;
                    }
                    else
                    {
                        DataModel.IsShowInCheckOrResion = false;
                    }

                    // The HashSet removes repeated supplier names, so a supplier on several lines
                    // appears once in the joined text; it starts with those of the lines loaded.
                    System.Collections.Generic.HashSet<string> supplierNames = new System.Collections.Generic.HashSet<string>(DataModel.ReceiptList.Select(r => r.SupplierName).Where(n => n != "--"));
                    // A response with no lines leaves the list visibility and the supplier text as
                    // the previous page set them.
                    if (resp.ReceiptList != null && resp.ReceiptList.Any())
                    {
                        foreach (var item in resp.ReceiptList)
                        {
                            InvReceiptDetailInfo detail = new InvReceiptDetailInfo()
                            {
                                Id = item.Id,
                                ProductName = item.ProductName,
                                ProductBarCode = item.ProductBarCode,
                                CoverImageAddress = item.CoverImageAddress,
                                UnitName = item.UnitName,
                                ActualInvNum = item.ActualInvNum.ToDecimal().ToString("0.##"),
                                BatchNo = item.BatchNo,
                                BatchNoText = item.BatchNo != null && item.BatchNo.Length >= 5 ? item.BatchNo.Substring(0, 3) + "***" + item.BatchNo.Substring(item.BatchNo.Length - 5) : item.BatchNo,
                            };
                            if (!string.IsNullOrEmpty(item.ProductProductionTime))
                            {
                                // The parse result is ignored. Text that does not parse leaves pt
                                // at DateTime.MinValue, which is shown as "0001-01-01".
                                DateTime.TryParse(item.ProductProductionTime, out DateTime pt);
                                detail.ProductProductionTime = pt.ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                detail.ProductProductionTime = "--";
                            }
                            detail.ProductPurchasePrice = item.ProductPurchasePrice.ToDecimal();
                            detail.ProductTotalPrice = item.ProductTotalPrice.ToDecimal();

                            // "--" is only a display placeholder, which is why the supplier set is
                            // seeded without it.
                            detail.SupplierName = !string.IsNullOrEmpty(item.SupplierName) ? item.SupplierName : "--";
                            if (!string.IsNullOrEmpty(item.SupplierName))
                            {
                                supplierNames.Add(item.SupplierName);
                            }
                            DataModel.ReceiptList.Add(detail);
                        }
                        DataModel.IsShowDetailInfoListData = true;
                        // Suppliers A, B, A across the lines become "A、B".
                        DataModel.SupplierNameItems = string.Join("、", supplierNames);
                        DataModel.SupplierName = DataModel.SupplierNameItems;
                    }
                }
                else
                {
                    DataModel.IsShowDetailInfoListData = false;
                    // An empty or missing message falls back to a fixed timeout text.
                    var msg = string.IsNullOrEmpty(resp?.Message) ? "盘点列表查询超时" : resp?.Message;
                    Toast.Show(msg);
                }
            }
            catch (Exception ex)
            {
                _detailQuery = false;
                // The operation text from OnChangeText names which kind of record failed.
                _logger.Error(string.Format("查询{0}记录详情异常,{1}", DataModel.OperType, ex));
                Toast.Show(ex.Message);
            }
        }

        public void InStockDetailListNextPage()
        {
            // Page requests are ignored while Init is running.
            if (_init) return;
            // The request only uses whether _pageNum exceeds 1. The position in the list comes
            // from the last loaded line.
            _pageNum++;
            // From the second page on the request sends the last loaded line's Id as lastId.
            GetInStockDetail(DataModel.Id.ToString());
        }

        private void PrintInStock()
        {
            try
            {
                TicketBase base_ticket = null;
                // The mode set by OnChangeText picks both the ticket class and the builder that
                // fills its values.
                if (DataModel.IsInStock)
                {
                    InvInTicket v = new InvInTicket(Product.Data.Helper.IntToTypeString.GetTypeByString(DataModel.BusinessType))
                    {
                        TicketType = MiveDor.Cashier.Common.Enums.PrintTicketEnum.InvInTicket,
                        IsReprinting = false,
                        StoreName = Global.UserInfo?.user_info?.storeName,
                        Remark = DataModel.Remark,
                    };
                    base_ticket = v;
                    base_ticket.values = BuildPrintData.BuildPrint_In(DataModel);
                }
                else
                {
                    InvOutTicket t = new InvOutTicket(Product.Data.Helper.IntToTypeString.GetTypeByString(DataModel.BusinessType))
                    {
                        TicketType = MiveDor.Cashier.Common.Enums.PrintTicketEnum.InvOutTicket,
                        IsReprinting = false,
                        StoreName = Global.UserInfo?.user_info?.storeName,
                        Remark = DataModel.Remark,
                    };
                    base_ticket = t;
                    base_ticket.values = BuildPrintData.BuildPrint_Out(DataModel);
                }

                if (base_ticket != null)
                {
                    // DoPrint returns a pair: Item1 false means the print failed, and Item2 holds
                    // the message shown.
                    var result = ModelsPrintManager.Instance.DoPrint(base_ticket, true);
                    if (!result.Item1)
                    {
                        Toast.Show(result.Item2);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("打印{0}单异常,{1}", DataModel.OperType, ex));
                // The full exception goes to the log. The caller gets a new exception that carries
                // only the message.
                throw new Exception(ex.Message);
            }
        }

        private void ChangeToInCheck(string BusinessNo)
        {
            // No navigation happens without a linked number.
            if (string.IsNullOrEmpty(BusinessNo)) return;

            NavigationParameters npa = new NavigationParameters();
            npa.Add("checkNo", BusinessNo);
            // The linked number is passed to InvCheckRecordView under the key "checkNo".
            _navRegionManager.NavProductRegion("MaskHost", "盘点记录", "InvCheckRecordView", "", "", npa);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning false tells Prism never to reuse this instance for a navigation request,
            // so a new view is created.
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
    }
}
