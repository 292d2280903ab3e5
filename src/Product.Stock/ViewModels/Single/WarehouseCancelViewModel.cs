/*
 * Abandonment (waste) screen for one product, built on the stock base view model. Batch defaults
 * to a 先进先出 placeholder meaning no specific batch, and changing Batch or StoreOutNum recomputes
 * PurPrice and TotalMoney. BatchSelectedClickCmd opens a BatchSelectedView dialog whose OK result
 * replaces Batch. WarehouseInCmd validates input and sends a BatchWarehouseCancel request. On
 * success it subtracts the quantity from the local inventory list, publishes InventoryListRefresh
 * and resets the form through InitData.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using Product.Model.Stock;
using Product.Stock.Business;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Dtos.Product;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Product.Infrastructure.Utils;

namespace Product.Stock.ViewModels.Single
{
    public class WarehouseCancelViewModel : StockSingleBaseViewModel
    {
        private readonly IDialogService _dialogService;

        public WarehouseCancelViewModel(IEventAggregator eventAggregator, IProductStockService productStockService, INavRegionManager navRegionManager, IProductStockList productStockList, IDialogService dialogService) : base(eventAggregator, productStockService, navRegionManager, productStockList)
        {
            _dialogService = dialogService;
            // InTypeList may still be empty here because the base class fills it on a background
            // task. In that case the base class selects the first item once the load completes.
            InitData();
            InitCommand();
        }

        #region Paras

        private QueryBatchList_InventoryBatch _batch;

        public QueryBatchList_InventoryBatch Batch
        {
            get => _batch;
            set
            {
                if (Equals(_batch, value)) return;
                SetProperty(ref _batch, value);
                // A null or placeholder batch shows the 先进先出 label. A real batch clears it.
                if (_batch == null || _batch.batchNo == "先进先出")
                {
                    FirstInOut = "先进先出";
                }
                else
                {
                    FirstInOut = "";
                }
                ComputeTotalMoney();
            }
        }

        private string _storeOutNum;

        public string StoreOutNum
        {
            get { return _storeOutNum; }
            set
            {
                if (string.Equals(_storeOutNum, value, StringComparison.Ordinal)) return;
                SetProperty(ref _storeOutNum, value);
                // Set by user input or by GetWeightBack, and every change recomputes the totals.
                ComputeTotalMoney();
            }
        }

        private string _firstInOut;

        public string FirstInOut
        {
            get => _firstInOut;
            set
            {
                if (string.Equals(_firstInOut, value, StringComparison.Ordinal)) return;
                SetProperty(ref _firstInOut, value);
            }
        }

        private string _purPrice;

        public string PurPrice
        {
            get => _purPrice;
            set
            {
                if (string.Equals(_purPrice, value, StringComparison.Ordinal)) return;
                _purPrice = value;
                OnPropertyChanged(ConstantsClass.PurPrice);
            }
        }

        private string _totalMoney;

        public string TotalMoney
        {
            get => _totalMoney;
            set
            {
                if (string.Equals(_totalMoney, value, StringComparison.Ordinal)) return;
                _totalMoney = value;
                OnPropertyChanged(ConstantsClass.TotalMoney);
            }
        }

        #endregion Paras
        #region Command

        private ICommand _warehouseInCmd;

        public ICommand WarehouseInCmd
        {
            get => _warehouseInCmd;
            private set
            {
                if (Equals(_warehouseInCmd, value)) return;
                _warehouseInCmd = value;
                OnPropertyChanged(ConstantsClass.WarehouseInCmd);
            }
        }

        #endregion Command

        private ICommand _batchSelectedClickCmd;

        public ICommand BatchSelectedClickCmd
        {
            get => _batchSelectedClickCmd;
            private set
            {
                if (Equals(_batchSelectedClickCmd, value)) return;
                _batchSelectedClickCmd = value;
                OnPropertyChanged(ConstantsClass.BatchSelectedClickCmd);
            }
        }
       
        public override void Init(ProductStockExtendDto product, bool isLastPrice)
        {
            base.Init(product, isLastPrice);
            if (StockInfo == null)
                return;
            // Resets to the placeholder batch for the new product. That assignment already
            // recomputes PurPrice through ComputeTotalMoney.
            Batch = new QueryBatchList_InventoryBatch()
            {
                batchNo = "先进先出",
                createDate = "--",
                residualNumStr = "--",
                productProductionTime = "--",
                productExpireDays = "--",
                expireDaystr = "--",
            };
            // StockInfo was checked above, so product is not null here. The price uses four
            // decimals, e.g. 12.5 becomes "12.5000".
            PurPrice = isLastPrice ? product?.LastPurchasePrice.ToString("0.0000") : product?.AvgPurchasePrice.ToString("0.0000");
            // Starting quantity 1 triggers another recompute when it differs from the current
            // text.
            StoreOutNum = "1";
        }

        #region Method

        private void InitCommand()
        {
            WarehouseInCmd = new DelegateCommand(WarehouseInMethod);
            BatchSelectedClickCmd = new DelegateCommand(BatchSelectedClickMethod);
        }
        /// <summary>
        /// Needs Init to have run with a product, since StockInfo is dereferenced. Sends the
        /// current batch, the requested quantity and the stock total as decimals.
        /// </summary>
        private void BatchSelectedClickMethod()
        {
            DialogParameters para = new DialogParameters();
            para.Add("SpecId",StockInfo.SpecId);
            para.Add("Batch", Batch);
            para.Add("Num", StoreOutNum.ToDecimal());
            para.Add("Total", InvNum.ToDecimal());
            _dialogService.ShowDialog("BatchSelectedView", para, OnBatchCallback);
        }

        /// <summary>
        /// Only an OK result carrying a non-null batch replaces Batch. Cancel or a missing batch
        /// keeps the current one.
        /// </summary>
        private void OnBatchCallback(IDialogResult result)
        {
            if (result == null)
                return;
            if (result.Result == ButtonResult.OK)
            {
                QueryBatchList_InventoryBatch batch = result.Parameters.GetValue<QueryBatchList_InventoryBatch>("Batch");
                if (batch != null)
                {
                    Batch = batch;
                }
            }
        }
        /// <summary>
        /// Resets the form after construction and after a successful submit. Clearing the quantity
        /// leaves TotalMoney at "-". The selection returns to the first type, and the "other"
        /// reason is cleared.
        /// </summary>
        private void InitData()
        {
            Batch = new QueryBatchList_InventoryBatch()
            {
                batchNo = "先进先出",
                createDate = "--",
                residualNumStr = "--",
                productProductionTime = "--",
                productExpireDays = "--",
                expireDaystr = "--",
            };
            StoreOutNum = "";
            if (InTypeList.IsNotNullAndEmpty())
            {
                SelectedItem = InTypeList[0];
            }
            ortherReson = "";
        }

        /// <summary>
        /// TotalMoney stays "-" until Batch, StockInfo and a quantity are present. With the
        /// placeholder batch, the total is the average price times the quantity at four decimals,
        /// e.g. 2.5 × "3" gives "7.5000". With a real batch, the total uses the batch purchase
        /// price at two decimals, e.g. "1.2" × "3" gives "3.60".
        /// </summary>
        private void ComputeTotalMoney()
        {
            TotalMoney = "-";
            if (Batch == null||StockInfo==null)
                return;
            if (Batch.batchNo == "先进先出")
            {
                PurPrice = _isLastPrice ? StockInfo.LastPurchasePrice.ToString("0.0000") : StockInfo.AvgPurchasePrice.ToString("0.0000");
                if (!string.IsNullOrEmpty(StoreOutNum))
                {
                    TotalMoney = (StockInfo.AvgPurchasePrice*StoreOutNum.ToDecimal()).ToString("0.0000");
                }
            }
            else
            {
                PurPrice = Batch.productPurchasePrice.ToDecimal().ToString("0.0000");
                if (!string.IsNullOrEmpty(StoreOutNum))
                {
                    TotalMoney = (Batch.productPurchasePrice.ToDecimal()*StoreOutNum.ToDecimal()).ToString("0.00");
                }
            }
        }

        /// <summary>
        /// Drives the base class to load abandonment types and label the reason view for
        /// abandonment.
        /// </summary>
        public override WarehouseBussnissType GetBussnissType()
        {
            return WarehouseBussnissType.Abandonment;
        }

        /// <summary>
        /// A scale reading becomes the abandon quantity and recomputes the totals.
        /// </summary>
        public override void GetWeightBack(string str)
        {
            StoreOutNum = str;
        }

        /// <summary>
        /// Checks batch, type and quantity in that order. The first failure shows its toast and
        /// returns false. The quantity must convert to a value above zero.
        /// </summary>
        private bool VerifyPara()
        {
            if (Batch == null)
            {
                Toast.Show("请选择批次");
                return false;
            }
            if (SelectedItem == null)
            {
                Toast.Show("请选择废弃类型");
                return false;
            }

            if (StoreOutNum.ToDecimal() <= 0)
            {
                Toast.Show("请输入废弃数量");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The command is async void, so nothing observes its exceptions. The call below catches
        /// them itself.
        /// </summary>
        private async void WarehouseInMethod()
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return ;
            }
            if (!VerifyPara())
            {
                return;
            }


            BatchWarehouseCancelPara para = new BatchWarehouseCancelPara();
            para.wasteType = SelectedItem.Id;
            // The memo is sent only for an "other" type.
            if (SelectedItem.Id.OrtherType())
            {
                para.wasteMemo = ortherReson;
            }
            para.wasteList = new List<WasteVo>();
            var wasteVo = new WasteVo();
            wasteVo.productId = StockInfo.ProductId;
            wasteVo.productSpecId = StockInfo.SpecId;
            // The placeholder batch is sent as an empty batch number.
            wasteVo.invBatchNo = Batch.batchNo == "先进先出" ? "" : Batch.batchNo;
            wasteVo.breakageQuantity = StoreOutNum.ToDecimal();
            para.wasteList.Add(wasteVo);
            // The loading window closes in finally even if the call throws. A thrown exception
            // becomes a null result, which falls to the failure toast with no message text.
            LoadingWindowHelper.ShowLoading();
            BatchWarehouseCancelResponse res;
            try
            {
                res = await _productStockList.BatchWarehouseCancel(para);
            }
            catch (Exception)
            {
                res = null;
            }
            finally
            {
                LoadingWindowHelper.CloseLoading();
            }
            if (res != null && res.Success)
            {
                Toast.Success("商品废弃成功");
                // Subtracts locally by passing the negated quantity, e.g. "2" becomes -2.
                _productStockList.AddInventory(StockInfo.SpecId, StockInfo.ProductId, -StoreOutNum.ToDecimal());
                _eventAggregator.GetEvent<InventoryListRefresh>().Publish();
                // Resets batch, quantity and reason but keeps StockInfo, so another abandonment of
                // the same product can follow.
                InitData();
            }
            else
            {
                Toast.Show("废弃失败：" + res?.Message);
            }
        }


        #endregion

    }
}
