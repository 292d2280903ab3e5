/*
 * Lets the user edit the production date, shelf life, shelf-life unit and warning mode of one
 * stock batch. Navigation delivers the batch as JSON, and OnNavigatedTo stores it in
 * DataModel.ExpireInfo. It then loads the batch's current settings from the stock service into
 * DataModel. Ok checks the fields, asks for confirmation and sends the update. It then publishes
 * the returned data through UpdateListSingleDataEvent so a listening list can refresh that row,
 * and closes the MaskHost region. The production date is kept as a yyyy-MM-dd string throughout.
 */
#region using

using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Product.Controls.Controls;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Core.Models;
using Product.Infrastructure.Extensions;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using Product.Stock.Model;
using Product.Stock.Views;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Prism.Services.Dialogs;
using DialogParameters = Prism.Services.Dialogs.DialogParameters;

#endregion

namespace Product.Stock.ViewModels
{
    public class BatchNoExpireWarnViewModel : INavigationAware
    {
        #region 变量

        private readonly IContainerProvider _containerProvider;

        private readonly IRegionManager _regionManager;

        private readonly IEventAggregator _eventAggregator;

        private readonly INavRegionManager _navRegionManager;

        private readonly IDialogService _dialogService;

        private readonly IProductStockService _productStockService;
        #endregion

        #region  构造
        
        public BatchNoExpireWarnViewModel(IContainerProvider containerProvider, IRegionManager regionManager, IEventAggregator eventAggregator, INavRegionManager navRegionManager, IDialogService dialogService, IProductStockService productStockService)
        {
            this._containerProvider = containerProvider;
            this._regionManager = regionManager;
            this._eventAggregator = eventAggregator;
            this._navRegionManager = navRegionManager;
            this._dialogService = dialogService;
            this._productStockService = productStockService;

            // DataModel must exist before InitData fills the unit list. The unit then defaults to
            // the first entry until a server value replaces it.
            DataModel = new BatchNoExpireWarnModel();
            InitData();
        }

        #endregion

        #region 属性

        public BatchNoExpireWarnModel DataModel { get; set; }

        /// <summary>
        /// Each read of these command properties builds a new DelegateCommand around the matching
        /// method.
        /// </summary>
        public DelegateCommand CloseCommand
        {
            get
            {
                return new DelegateCommand(this.Close);
            }
        }

        public DelegateCommand OkCommand
        {
            get
            {
                return new DelegateCommand(this.Ok);
            }
        }

        public DelegateCommand SelectDateCommand
        {
            get
            {
                return new DelegateCommand(this.SelectDateMethod);
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 初始化页面数据
        /// </summary>
        private void InitData()
        {
            // The three unit Ids (1 year, 2 months, 3 days) are the values exchanged with the
            // service as ExpireType. Clearing first keeps repeated calls from growing the list.
            DataModel.SellByDateList.Clear();
            DataModel.SellByDateList.Add(new Product.Model.LabelInfo() { Id = 1, Name = "年" });
            DataModel.SellByDateList.Add(new Product.Model.LabelInfo() { Id = 2, Name = "个月" });
            DataModel.SellByDateList.Add(new Product.Model.LabelInfo() { Id = 3, Name = "天" });
            DataModel.SelectSellByDate = DataModel.SellByDateList.FirstOrDefault();
        }

        /// <summary>
        /// 获取当前商品生产日期类型
        /// </summary>
        public async void GetSelectProductProductionTime()
        {
            // Without a batch number there is nothing to query, so the user is told and no request
            // is made.
            if (string.IsNullOrEmpty(DataModel.ExpireInfo.BatchNo))
            {
                Toast.Show("批次号为空");
                return;
            }

            SelectProductProductionTimeReq reqData = new SelectProductProductionTimeReq();
            reqData.batchNo = DataModel.ExpireInfo.BatchNo;
            // Because the method is async void, OnNavigatedTo does not wait for it; DataModel is
            // filled only when the response arrives.
            var result = await _productStockService.SelectProductProductionTime(reqData);
            if (result != null && result.Success)
            {
                if (result?.Data != null)
                {
                    // Data arrives as a JSON string and is parsed into the batch settings that
                    // DataModel then mirrors.
                    var resData = JsonConvert.DeserializeObject<InvBatchAuthorityResp>(result.Data);
                    DataModel.ProductSpecId = resData.ProductSpecId;
                    DataModel.ExpireDays = resData.ExpireDays;
                    DataModel.ExpireType = resData.ExpireType;
                    DataModel.CustomShelfLife = resData.CustomShelfLife;
                    //预警日期单位
                    DataModel.SelectSellByDate = DataModel.SellByDateList?.ToList()?.Find(f => f.Id == resData.ExpireType.ToInt());
                    //未找到预警天数赋值“天”
                    if (DataModel.SelectSellByDate == null)
                    {
                        // If ExpireType matches none of Ids 1 to 3, the unit falls back to Id 3
                        // (days). For example, an ExpireType of "5" is shown as days.
                        DataModel.SelectSellByDate = DataModel.SellByDateList?.Find(f => f.Id == 3);
                    }

                    //赋值预警方式
                    DataModel.ShelfLifeWarning = resData.ShelfLifeWarning;
                    // The warning code sets one of three flags: 0 sets IsCloseExpire, 1 sets
                    // IsExpireShelfLife and 2 sets IsCustomExpire; other codes set none. Flags are
                    // only set to true here, and Ok reads them in the same order to rebuild the
                    // code.
                    switch (resData.ShelfLifeWarning)
                    {
                        case "0":
                            DataModel.IsCloseExpire = true;
                            break;
                        case "1":
                            DataModel.IsExpireShelfLife = true;
                            break;
                        case "2":
                            DataModel.IsCustomExpire = true;
                            break;
                        default:
                            break;
                    }
                    // A non-empty production date is reduced to yyyy-MM-dd. If TryParse fails, dt
                    // keeps DateTime's default value, and that default is what gets formatted.
                    if (!string.IsNullOrEmpty(resData?.ProductionDate))
                    {
                        DateTime dt;
                        DateTime.TryParse(resData.ProductionDate, out dt);
                        DataModel.ProductionDate = dt.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        DataModel.ProductionDate = string.Empty;
                    }
                }
                else
                {
                    // A successful response without data leaves DataModel unchanged and shows no
                    // message.
                    return;
                }
            }
            else
            {
                // A failed or missing response shows result?.Message, which is null when no
                // response came back.
                Toast.Show(result?.Message);
            }
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        public void Close()
        {
            // Removes this view from the MaskHost region, the same call Ok makes after a
            // successful save.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "BatchNoExpireWarnView", false);
        }

        /// <summary>
        /// 确认设置
        /// </summary>
        public async void Ok()
        {
            // Shelf life and production date are both required before the confirmation dialog
            // opens; the first empty one stops the save with a toast.
            if (string.IsNullOrEmpty(DataModel.ExpireDays))
            {
                Toast.Show("保质期不能为空");
                return;
            }
            if (string.IsNullOrEmpty(DataModel.ProductionDate))
            {
                Toast.Show("生产日期不能为空");
                return;
            }
            var dialogL = new ShowMessageDialog()
            {
                CustomTitle = "确认修改",
                TipText1 = "修改后，商品保质期状态将在次日更新",
                TipTxt3TextVisVisibility = System.Windows.Visibility.Visible,
                ConfirmText = "确认"
            };
            // ShowDialog blocks until the confirmation closes. Only a result of true continues, so
            // cancelling or closing the window sends nothing.
            var result = dialogL.ShowDialog();
            if (result == true)
            {
                LoadingWindowHelper.ShowLoading("设置中");
                UpdateProductProductionTimeReq reqData = new UpdateProductProductionTimeReq();
                reqData.BatchNo = DataModel.ExpireInfo.BatchNo;
                reqData.CustomShelfLife = DataModel.CustomShelfLife;
                reqData.ExpireDays = DataModel.ExpireDays;
                // The selected unit's Id is sent as ExpireType, so Id 2 is sent as "2". The
                // production date gets " 00:00:00" appended to form a full timestamp.
                reqData.ExpireType = DataModel.SelectSellByDate.Id.ToString();
                reqData.ProductProductionTime = DataModel.ProductionDate + " 00:00:00";
                // The flags are checked in the order 0, 1, 2, and the first true one wins. If none
                // is set, ShelfLifeWarning is not assigned.
                if (DataModel.IsCloseExpire)
                {
                    reqData.ShelfLifeWarning = "0";
                }
                else if (DataModel.IsExpireShelfLife)
                {
                    reqData.ShelfLifeWarning = "1";
                }
                else if (DataModel.IsCustomExpire)
                {
                    reqData.ShelfLifeWarning = "2";
                }
                var resutData = await _productStockService.UpdateProductProductionTime(reqData);
                // The loading window is closed before the result is inspected, so it goes away on
                // both success and failure.
                LoadingWindowHelper.CloseLoading();
                await Task.Delay(100);
                if (resutData != null && resutData.Success)
                {
                    Toast.Show("修改成功");
                    // BatchNo and Id are copied from the batch being edited because the list page
                    // finds the row to update by BatchNo.
                    var resData = JsonConvert.DeserializeObject<InvBatchExpireResp>(resutData?.Data);
                    resData.BatchNo = DataModel.ExpireInfo.BatchNo;
                    resData.Id = DataModel.ExpireInfo.Id;
                    //向效期预警页面传数据 刷新数据
                    _eventAggregator.GetEvent<UpdateListSingleDataEvent>().Publish(resData);
                    _navRegionManager.CloseNavMaskHostRegion("MaskHost", "BatchNoExpireWarnView", false);
                }
                else
                {
                    // A failed or missing response shows the service message, or an empty string
                    // when no response came back.
                    Toast.Show(resutData?.Message ?? "");
                }
            }
        }

        /// <summary>
        /// 生产日期选择
        /// </summary>
        public void SelectDateMethod()
        {
            // The current production date goes to the date dialog under "Date"; the chosen value
            // comes back under "SeleteExprieDate".
            DialogParameters dialogParameters = new DialogParameters();
            dialogParameters.Add("Date", DataModel.ProductionDate);

            _dialogService.ShowDialog("DateSelectedView", dialogParameters, ((dr) =>
            {
                // Only an OK result with a non-empty date changes ProductionDate. A date that
                // TryParse cannot read is written as the formatted default DateTime.
                if (dr.Result == ButtonResult.OK)
                {
                    var date = dr.Parameters.GetValue<string>("SeleteExprieDate");
                    if (!string.IsNullOrEmpty(date))
                    {
                        DateTime dt;
                        DateTime.TryParse(date, out dt);
                        DataModel.ProductionDate = dt.ToString("yyyy-MM-dd");
                    }
                }
            }));
        }

        /// <summary>
        /// 日期选择返回值处理
        /// </summary>
        private void SelectDateCallBack(DateTime dt)
        {
            // Produces the same yyyy-MM-dd form that the dialog callback in SelectDateMethod
            // writes.
            DataModel.ProductionDate = dt.ToString("yyyy-MM-dd");
        }
        #endregion

        #region 激活导航

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {

            // Returning true lets the region reuse this instance for any navigation to the view
            // instead of creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The list page serializes a row into "jsondata", and it is read back here as
            // ExpireInfo. Only a non-null result stores the batch and loads its settings.
            var json = navigationContext.Parameters.GetValue<string>("jsondata");
            var info = JsonConvert.DeserializeObject<ExpireInfo>(json);
            if (info != null)
            {
                DataModel.ExpireInfo = info;
                GetSelectProductProductionTime();
            }
        }
        #endregion

    }
}
