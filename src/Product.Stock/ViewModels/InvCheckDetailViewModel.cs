/*
 * Shows one stock check record and its product lines in pages of 20, and hands the loaded record
 * to the print flow. QueryInCheckRecordsDetailEvent delivers the record id to Init, which resets
 * paging and requests the first page. The view calls InvCheckDetailListNextPage for later pages,
 * each sending the last loaded line's Id as lastId. _pageNum and _detailQuery are shared between
 * these calls. PrintInCheck does not print; it publishes the record's data as a
 * StockCheckPrintEvent.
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
using Product.Stock.Model;
using MiveDor.Cashier.Common.Toast;
using NLog;
using System;
using System.Linq;

namespace Product.Stock.ViewModels
{
    public class InvCheckDetailViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly IContainerProvider _containerProvider;
        private readonly IEventAggregator _eventAggregator;
        private readonly IProductStockService _productStockService;
        private readonly ILogger _logger;

        /// <summary>
        /// True only until the first await in GetInventoryCheckDetail. While it is set, next-page
        /// calls are ignored.
        /// </summary>
        private bool _init = false;
        /// <summary>
        /// Set while a request is outstanding, so repeated scroll triggers do not send a second
        /// one. Init clears it so a new record can always be requested.
        /// </summary>
        private bool _detailQuery = false;
        private InvCheckDetailModel _dataModel;
        public InvCheckDetailModel DataModel
        {
            get { return _dataModel; }
            set
            {
                // Assigning an equal model raises nothing. Otherwise both the command and the
                // model are reported as changed.
                if (object.Equals(_dataModel, value)) return;
                _dataModel = value;
                OnPropertyChanged("PrintInCheckCommand");
                OnPropertyChanged("DataModel");

            }
        }
        public DelegateCommand PrintInCheckCommand => new DelegateCommand(PrintInCheck);

        int _pageNum = 1;
        int _pageSize = 20;

        public InvCheckDetailViewModel(IContainerProvider containerProvider, IEventAggregator eventAggregator, IProductStockService productStockService, ILogger logger)
        {
            _containerProvider = containerProvider;
            _eventAggregator = eventAggregator;
            _productStockService = productStockService;
            _logger = logger;

            _eventAggregator.GetEvent<QueryInCheckRecordsDetailEvent>().Subscribe(Init);

            DataModel = new InvCheckDetailModel();
        }

        void Init(string id)
        {
            _init = true;
            _pageNum = 1;
            _detailQuery = false;
            if (!string.IsNullOrEmpty(id))
            {
                GetInventoryCheckDetail(id);
            }
            else
            {
                DataModel.IsShowDetailInfoListData = false;
            }
            _init = false;
        }

        public async void GetInventoryCheckDetail(string id)
        {
            // Returns at once while a request is in flight or when the id is empty.
            if (_detailQuery || string.IsNullOrEmpty(id)) return;

            try
            {
                _detailQuery = true;
                // The loading overlay is closed both after the await and in the catch block, so it
                // does not stay open after a failure.
                LoadingWindowHelper.ShowLoading("数据加载中...");
                InvDetailReq detailReq = new InvDetailReq()
                {
                    id = id,
                    pageSize = _pageSize
                };

                // The first page clears the list. Later pages send the last loaded line's Id; on
                // an empty list lastId stays unset.
                if (_pageNum <= 1)
                {
                    DataModel.CheckList.Clear();
                }
                else
                {
                    if (DataModel.CheckList != null && DataModel.CheckList.Any())
                    {
                        detailReq.lastId = DataModel.CheckList.LastOrDefault().Id.ToString();
                    }
                }
                var resp = await _productStockService.GetInventoryCheckDetail(detailReq);
                _detailQuery = false;
                LoadingWindowHelper.CloseLoading();
                if (resp != null && resp.Success)
                {
                    DataModel.Id = resp.Id;
                    DataModel.CheckNo = resp.CheckNo;
                    DataModel.CheckTypeConvert = resp.CheckTypeConvert;
                    DataModel.CreateUser = resp.CreateUser;
                    DataModel.OperateTime = resp.OperateTime;
                    DataModel.Reason = resp.Reason;
                    // These totals use the decimal's default text, so 12.500 stays "12.500",
                    // unlike the "0.##" format used for the line values.
                    DataModel.Total = resp.Total.ToDecimal().ToString();
                    DataModel.TotalPrice = resp.TotalPrice.ToDecimal().ToString();

                    // An empty page adds nothing and leaves the list visibility as it was.
                    if (resp.CheckList != null && resp.CheckList.Any())
                    {
                        foreach (var item in resp.CheckList)
                        {
                            InvCheckProductDetailInfo detail = new InvCheckProductDetailInfo()
                            {
                                Id = item.Id,
                                ProductName = item.ProductName,
                                ProductBarCode = item.ProductBarCode,
                                CoverImageAddress = item.CoverImageAddress,
                                UnitName = item.UnitName,
                                AvgPurchasePrice = item.AvgPurchasePrice.ToDecimal().ToString("0.##"),
                                AvgPurchasePriceAfter = item.AvgPurchasePriceAfter.ToDecimal().ToString("0.##"),
                                CheckAfterQuantity = item.CheckAfterQuantity.ToDecimal().ToString("0.##"),
                                CheckQuantity = item.CheckQuantity.ToDecimal().ToString("0.##"),
                                CheckUpAmount = item.CheckUpAmount.ToDecimal().ToString("0.##"),
                                CheckUpNum = item.CheckUpNum.ToDecimal().ToString("0.##"),
                            };
                            DataModel.CheckList.Add(detail);
                        }
                        DataModel.IsShowDetailInfoListData = true;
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
                LoadingWindowHelper.CloseLoading();
                _detailQuery = false;
                _logger.Error(string.Format("查询盘点记录详情异常,{0}", ex));
                // The user sees a fixed timeout text, not the exception's message; the details go
                // only to the log.
                Toast.Show("盘点列表查询超时");
            }
        }

        public void InvCheckDetailListNextPage()
        {
            // Ignored while Init is still starting the first page.
            if (_init) return;
            // The request only uses whether _pageNum exceeds 1; the lastId comes from the loaded
            // list.
            _pageNum++;
            GetInventoryCheckDetail(DataModel.Id.ToString());
        }

        public void PrintInCheck()
        {
            // Mapster's Adapt copies the lines into InvCheckListVo objects by matching property
            // names. The header fields are copied by hand.
            Product.Model.Stock.InvCheckListResp resp = new Product.Model.Stock.InvCheckListResp()
            {
                CheckNo = DataModel.CheckNo,
                CheckTypeConvert = DataModel.CheckTypeConvert,
                CreateUser = DataModel.CreateUser,
                OperateTime = DataModel.OperateTime,
                Reason = DataModel.Reason,
                Total = DataModel.Total,
                TotalPrice = DataModel.TotalPrice,
                CheckList = Mapster.TypeAdapter.Adapt<System.Collections.Generic.List<Product.Model.Stock.InvCheckListVo>>(DataModel.CheckList),
            };
            _eventAggregator.GetEvent<StockCheckPrintEvent>().Publish(resp);
        }


        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this existing instance when the view is navigated to
            // again.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
    }
}
