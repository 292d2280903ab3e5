/*
 * Shows one waste record and its item lines, which are loaded page by page from the stock service.
 * A QueryWasteRecordsDetailEvent carries a record id into Init, which resets paging and the item
 * list and then starts the first query. InvWasteDetailListNextPage asks for later pages with the
 * same id, and the rows from every page are appended to DataModel.WasteList. The _init and
 * _detailQuery flags stop a page request from starting during a reset or while a query is pending.
 * The print command hands the loaded DataModel to BatchCancelStockViewModel.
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
using Product.Model.Response;
using Product.Stock.Model;
using Product.Stock.ViewModels.Batch;
using MiveDor.Cashier.Common.Toast;
using NLog;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Product.Stock.ViewModels
{
    /// <summary>
    /// 废弃记录明细
    /// </summary>
    public class InvWasteDetailViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly IContainerProvider _containerProvider;
        private readonly IEventAggregator _eventAggregator;
        private readonly IProductStockService _productStockService;
        private readonly ILogger _logger;

        /// <summary>
        /// True only while Init runs. Because the query is async void, Init clears this once the
        /// query reaches its first await, and from then on _detailQuery keeps paging blocked until
        /// the response is handled.
        /// </summary>
        private bool _init;
        /// <summary>
        /// Set for the length of one service call, so a page request made meanwhile is dropped.
        /// Init clears it before starting a new record's query.
        /// </summary>
        private bool _detailQuery;

        private InvWasteDetailModel _dataModel;
        /// <summary>
        /// 
        /// </summary>
        public InvWasteDetailModel DataModel
        {
            get => _dataModel;
            set
            {
                // Assigning the same instance again raises nothing. Otherwise PrintInStockCommand
                // is raised as well, because that property builds a new command on every read.
                if (Equals(_dataModel, value)) return;
                _dataModel = value;
                OnPropertyChanged(nameof(PrintInStockCommand));
                OnPropertyChanged(nameof(DataModel));
            }
        }

        /// <summary>
        /// 打印命令
        /// </summary>
        public DelegateCommand PrintInStockCommand => new DelegateCommand(PrintInvWaste);


        private int _pageNum = 1;
        /// <summary>
        /// Sent as pageSize on every detail request. The page number itself is never sent; it only
        /// decides whether lastId is filled.
        /// </summary>
        private int _pageSize = 500;

        /// <summary>
        /// Id of the record currently shown, kept so InvWasteDetailListNextPage can repeat the
        /// query. It is empty when Init got no id.
        /// </summary>
        private string _id = string.Empty;
        /// <summary>
        /// 
        /// </summary>
        public InvWasteDetailViewModel(IContainerProvider containerProvider, IEventAggregator eventAggregator,
            IProductStockService productStockService, ILogger logger)
        {
            _containerProvider = containerProvider;
            _eventAggregator = eventAggregator;
            _productStockService = productStockService;
            _logger = logger;
            // The subscription is the only way a record id reaches this view model, and Init
            // receives the event's id string.
            _eventAggregator.GetEvent<QueryWasteRecordsDetailEvent>().Subscribe(Init);

            DataModel = new InvWasteDetailModel();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init(string id)
        {
            _init = true;

            // A new record starts again at page one. Clearing _detailQuery lets its first query
            // run even if an earlier call is still awaiting.
            _pageNum = 1;
            _detailQuery = false;

            _id = string.Empty;
            if (!string.IsNullOrEmpty(id))
            {
                _id = id;
                // The previous record's rows are dropped here, because each query only appends
                // rows.
                DataModel.WasteList.Clear();
                //查询详情
                GetInventoryWasteDetail(id);
            }
            else
            {
                // With no id the list is only hidden; any rows already in WasteList stay in the
                // collection.
                DataModel.IsShowDetailInfoListData = false;//详情Is出3
            }

            _init = false;
        }

        /// <summary>
        /// 获取废弃记录详情
        /// </summary>
        public async void GetInventoryWasteDetail(string id)
        {
            // Returns without calling the service while a query is pending or when no id is known,
            // such as a next-page request after Init got an empty id.
            if (_detailQuery) return;
            if (string.IsNullOrEmpty(id)) return;
            try
            {
                //在子线程中执行异步查询接口信息
                _detailQuery = true;
                LoadingWindowHelper.ShowLoading("数据加载中...");
                var request = new InvDetailReq
                {
                    id = id,
                    pageSize = _pageSize,
                    // Later pages carry on after the last line loaded, as the rows are appended.
                    lastId = _pageNum > 1 ? DataModel.WasteList.LastOrDefault()?.Id : null
                };
                var result = await _productStockService.GeInventoryWasteDetail(request);
                // The flag and the loading window are released before the result is checked, so a
                // success and a failed response both leave them cleared.
                _detailQuery = false;
                LoadingWindowHelper.CloseLoading();

                if (result != null && result.Success)
                {
                    // Every page's response overwrites the header fields, while the item rows
                    // below are appended.
                    DataModel.Id = result.Id;
                    DataModel.WasteNo = result.WasteNo;
                    DataModel.WasteTypeConvert = result.WasteTypeConvert;
                    DataModel.CreateUser = result.CreateUser;
                    DataModel.WasteTime = result.WasteTime;
                    DataModel.WasteReason = result.WasteReason;
                    DataModel.WasteSpecies = result.WasteSpecies;
                    DataModel.Total = result.Total.ToDecimal(0, NumberStyles.Currency);
                    DataModel.TotalPrice = result.TotalPrice.ToDecimal(0, NumberStyles.Currency);

                    //库存废弃记录详情
                    if (result.WasteList != null && result.WasteList.Any())
                    {
                        foreach (var item in result.WasteList)
                        {
                            // BatchNoText masks batch numbers longer than 8 characters, keeping
                            // the first 3 and the last 5, so "ABC12345XYZ" becomes "ABC***45XYZ".
                            // Shorter or null values are shown as they are.
                            var stockDetail = new InvWasteDetailInfo
                            {
                                Id = item.Id,
                                ProductName = item.ProductName,
                                ProductBarCode = item.ProductBarCode,
                                CoverImageAddress = item.CoverImageAddress,
                                UnitName = item.UnitName,
                                BatchNo = item.BatchNo,
                                //脱敏
                                BatchNoText = item.BatchNo != null && item.BatchNo.Length > 8
                                    ? item.BatchNo.Substring(0,3) + "***" + item.BatchNo.Substring(item.BatchNo.Length-5)
                                    : item.BatchNo,
                            };
                            if (!string.IsNullOrEmpty(item.ProductionDate))
                            {
                                // If the text does not parse, _resTime holds DateTime.MinValue and
                                // is shown as "0001-01-01".
                                DateTime.TryParse(item.ProductionDate, out DateTime _resTime);
                                stockDetail.ProductionDate = _resTime.ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                stockDetail.ProductionDate ="--";
                            }
                            // The "0.####" format keeps at most four decimals and drops trailing
                            // zeros, so 12.50 becomes "12.5" and 3.000 becomes "3".
                            stockDetail.WastePrice = item.WastePrice.ToDecimal(0, NumberStyles.Currency).ToString("0.####");
                            stockDetail.WasteQuantity = item.WasteQuantity.ToDecimal(0, NumberStyles.Currency).ToString("0.####");
                            stockDetail.WasteTotalPrice = item.WasteTotalPrice.ToDecimal(0, NumberStyles.Currency);

                            DataModel.WasteList.Add(stockDetail);
                        }

                        // The list is shown only when this page brought rows. An empty later page
                        // leaves the visibility as it was.
                        DataModel.IsShowDetailInfoListData = true;//详情项列表Is出3
                    }
                }
                else
                {
                    DataModel.IsShowDetailInfoListData = false;//详情项列表Is出3

                    // The fixed fallback text is used when the response is null or carries no
                    // message.
                    var _message = string.IsNullOrEmpty(result?.Message) ? "盘点列表查询超时" : result?.Message;
                    Toast.Show(_message);
                }
            }
            catch (Exception ex)
            {
                // The loading window and the query flag are released here too, so a later page or
                // record can still be requested after an exception.
                LoadingWindowHelper.CloseLoading();
                _detailQuery = false;
                _logger.Error($"查询废弃记录详情异常,{ex}");
                // Only the message is shown; the full exception with its stack trace is kept
                // only in the log line above.
                Toast.Show(ex.Message);
            }
        }

        public void InvWasteDetailListNextPage()
        {
            // Ignored during a reset or while a query is pending, so repeated calls produce one
            // request per page.
            if (_init || _detailQuery) return;
            // From the second page on the request sends the last loaded line's Id as lastId.
            _pageNum++;
            //查询详情
            GetInventoryWasteDetail(_id);
        }

        private void PrintInvWaste()
        {
            if (!DataModel.WasteList.Any())
            {
                Toast.Show("当前无数据");
                return;
            }

            // The ticket is produced by a BatchCancelStockViewModel resolved from the container,
            // which receives null and this record's DataModel.
            _containerProvider.Resolve<BatchCancelStockViewModel>().PrintTicket(null, DataModel);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext) => true;
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
    }
}
