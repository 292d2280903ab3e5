/*
 * Runs a stock-out for one product. The user picks an out type, a batch and a quantity, and the
 * view model shows the purchase price and an estimated loss amount. Batch holds either a real
 * batch chosen in the BatchSelectedView dialog or a placeholder whose batchNo '先进先出' means no
 * specific batch. Changing Batch or StoreOutNum reruns ComputeTotalMoney. Init and InitData both
 * install the placeholder; InitData also clears the quantity and selects the first out type.
 * WarehouseOutCmd validates the inputs, sends one outbound record, subtracts the quantity from the
 * local inventory and resets the form.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using Product.Core;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Stock.Business;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Utils;
using Product.Model;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Dtos.Product;
using Product.Stock.ViewModels.Single;
using System.Windows;
using Product.Model.Stock;
using Product.Model.Response;
using System.Globalization;
using MiveDor.Cashier.Common.Http;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Product.Stock.ViewModels.Single
{
    /// <summary>
    /// 出库
    /// </summary>
    public class WarehouseOutViewModel : StockSingleBaseViewModel
    {
        /// <summary>
        /// Dialog service used only by BatchSelectedClickMethod to open the batch picker.
        /// </summary>
        readonly IDialogService _dialogService;

        #region 属性定义
        private QueryBatchList_InventoryBatch _batch;
        public QueryBatchList_InventoryBatch Batch
        {
            get => _batch;
            set
            {
                if (Equals(_batch, value))
                    return;
                SetProperty<QueryBatchList_InventoryBatch>(ref _batch, value);
                // A null batch is also shown as first-in-first-out, so FirstInOut is blank only
                // when a real batch is chosen.
                if (_batch == null || _batch.batchNo == "先进先出")
                {
                    FirstInOut = "先进先出";
                }
                else
                {
                    FirstInOut = "";
                }
                //估算损溢金额
                ComputeTotalMoney();
            }
        }
        private string _storeOutNum;
        /// <summary>
        /// 出库数量
        /// </summary>
        public string StoreOutNum
        {
            // Quantity to take out. Init presets it to '1' and InitData clears it; every change
            // recalculates the amount.
            get => _storeOutNum;
            set
            {
                if (string.Equals(_storeOutNum, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref _storeOutNum, value, nameof(StoreOutNum));
                //估算损溢金额
                ComputeTotalMoney();
            }
        }

        /// <summary>
        /// Text shown for the batch mode: '先进先出' for the placeholder or no batch, and empty for a
        /// chosen batch.
        /// </summary>
        private string _firstInOut;
        public string FirstInOut
        {
            get => _firstInOut;
            set
            {
                if (string.Equals(_firstInOut, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref _firstInOut, value, nameof(FirstInOut));
            }
        }

        private ICommand _warehouseOutCmd;
        public ICommand WarehouseOutCmd
        {
            get => _warehouseOutCmd;
            private set
            {
                if (Equals(_warehouseOutCmd, value))
                    return;
                _warehouseOutCmd = value;
                OnPropertyChanged(ElementNames.WarehouseOutCmd);
            }
        }

        #endregion

        /// <summary>
        /// 选择批次
        /// </summary>
        private ICommand _batchSelectedClickCmd;
        public ICommand BatchSelectedClickCmd
        {
            get => _batchSelectedClickCmd;
            private set
            {
                if (Equals(_batchSelectedClickCmd, value))
                    return;
                _batchSelectedClickCmd = value;
                OnPropertyChanged(ElementNames.BatchSelectedClickCmd);
            }
        }

        /// <summary>
        /// 进货价
        /// </summary>
        private string _purPrice;
        /// <summary>
        /// Purchase price shown for the current batch. This setter raises the change notification
        /// itself and does not recalculate anything.
        /// </summary>
        public string PurPrice
        {
            get => _purPrice;
            set
            {
                if (string.Equals(_purPrice, value, StringComparison.Ordinal))
                    return;
                _purPrice = value;
                OnPropertyChanged(ElementNames.PurPrice);
            }
        }

        /// <summary>
        /// 损溢金额
        /// </summary>
        private string _totalMoney;
        /// <summary>
        /// Estimated loss amount as text. It stays '-' until a batch, StockInfo and a quantity are
        /// all present.
        /// </summary>
        public string TotalMoney
        {
            get => _totalMoney;
            set
            {
                if (string.Equals(_totalMoney, value, StringComparison.Ordinal))
                    return;
                _totalMoney = value;
                OnPropertyChanged(ElementNames.TotalMoney);
            }
        }

        #region 初始化
        /// <summary>
        /// 估算损溢金额
        /// </summary>
        private void ComputeTotalMoney()
        {
            // Starts at '-' so an incomplete selection never shows an old amount.
            TotalMoney = "-";
            // Without a batch or StockInfo nothing can be priced. For the placeholder batch,
            // PurPrice follows _isLastPrice, but the amount always uses AvgPurchasePrice: an
            // average of 2.5 × quantity 4 gives '10.0000'. For a real batch, both the price and
            // the amount use the batch's productPurchasePrice: 3.2 × 5 gives '16.0000'. The amount
            // stays '-' while StoreOutNum is empty.
            if (Batch == null ||StockInfo == null)
                return;
            //判断此批次是否先进先出
            if (Batch.batchNo == "先进先出")
            {
                //进货价
                PurPrice = _isLastPrice ? StockInfo.LastPurchasePrice.ToString("0.0000") : StockInfo.AvgPurchasePrice.ToString("0.0000");
                //损溢金额（损溢金额 = 进货价 × 出库数量） 用平均价算
                if (!string.IsNullOrEmpty(StoreOutNum))
                    TotalMoney = (StockInfo.AvgPurchasePrice * StoreOutNum.ToDecimal(0, NumberStyles.Currency)).ToString("0.0000");
            }
            else
            {
                //进货价 传过来的批次价格
                PurPrice = Batch.productPurchasePrice.ToDecimal(0, NumberStyles.Currency).ToString("0.0000");
                //损溢金额（损溢金额 = 进货价 × 出库数量）
                if (!string.IsNullOrEmpty(StoreOutNum))
                    TotalMoney = (Batch.productPurchasePrice.ToDecimal(0, NumberStyles.Currency) * StoreOutNum.ToDecimal(0, NumberStyles.Currency)).ToString("0.0000");
            }
        }

        /// <summary>
        /// 获取区域特性
        /// </summary>
        /// <returns></returns>
        public override WarehouseBussnissType GetBussnissType()
        {
            return WarehouseBussnissType.出库;
        }
        /// <summary>
        /// 称重回传
        /// </summary>
        /// <param name="str"></param>
        public override void GetWeightBack(string str)
        {
            // A scale reading becomes the out quantity and recalculates the amount.
            StoreOutNum = str;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="product"></param>
        public override void Init(ProductStockExtendDto product, bool isLastPrice)
        {
            // Base setup runs first; the rest needs StockInfo and stops without it. A fresh
            // placeholder batch with '--' detail fields then replaces any earlier batch choice,
            // and its setter recalculates. Next, PurPrice is taken from the product argument, and
            // StoreOutNum is preset to '1', whose setter recomputes the amount.
            base.Init(product, isLastPrice);
            if (StockInfo == null)
                return;
            //批次
            Batch = new QueryBatchList_InventoryBatch()
            {
                batchNo = "先进先出",
                createDate = "--",
                residualNumStr = "--",
                productProductionTime = "--",
                productExpireDays = "--",
                expireDaystr = "--",

            };
            //进货价
            PurPrice = isLastPrice ? product?.LastPurchasePrice.ToString("0.0000") : product?.AvgPurchasePrice.ToString("0.0000");

            //出库数量
            StoreOutNum = "1";
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="productStockService"></param>
        /// <param name="navRegionManager"></param>
        /// <param name="productStockList"></param>
        /// <param name="dialogService"></param>
        public WarehouseOutViewModel(IEventAggregator eventAggregator, IProductStockService productStockService, INavRegionManager navRegionManager, IProductStockList productStockList, IDialogService dialogService) : base(eventAggregator, productStockService, navRegionManager, productStockList)
        {
            InitCommand();
            InitData();
            // InitData runs before _dialogService is assigned. It only resets fields and opens no
            // dialog.
            _dialogService = dialogService;
        }
        /// <summary>
        /// Resets the form after construction and after each successful stock-out. It installs the
        /// placeholder batch, empties the quantity, selects the first entry of InTypeList if there
        /// is one, and clears the free-text reason.
        /// </summary>
        private void InitData()
        {
            //批次
            Batch = new QueryBatchList_InventoryBatch()
            {
                batchNo = "先进先出",
                createDate = "--",
                residualNumStr = "--",
                productProductionTime = "--",
                productExpireDays = "--",
                expireDaystr = "--",
            };

            // Clearing the quantity returns the amount to '-' through ComputeTotalMoney.
            StoreOutNum = "";

            //入库类型
            if (InTypeList.IsNotNullAndEmpty())
            {
                SelectedItem = InTypeList[0];
            }
            ortherReson = "";
        }
        /// <summary>
        /// 初始化Command
        /// </summary>
        private void InitCommand()
        {
            WarehouseOutCmd = new DelegateCommand(WarehouseOutMethod);
            BatchSelectedClickCmd = new DelegateCommand(BatchSelectedClickMethod);
        }

        private void BatchSelectedClickMethod()
        {
            // The picker receives the spec id, the current batch (possibly the placeholder), the
            // requested quantity and the current stock, the last two parsed as decimals.
            // OnBatchCallback handles the result.
            var param = new DialogParameters();
            param.Add("SpecId", StockInfo.SpecId);//商品SpecId
            param.Add("Batch", Batch);//当前选中的批次（可能为空）
            param.Add("Num", StoreOutNum.ToDecimal(0, NumberStyles.Currency));//出库数量
            param.Add("Total", InvNum.ToDecimal(0, NumberStyles.Currency));//当前库存
            _dialogService.ShowDialog("BatchSelectedView", param, OnBatchCallback);
        }

        private void OnBatchCallback(IDialogResult result)
        {
            // Only an OK result carrying a non-null batch replaces Batch. Cancel or an empty
            // result keeps the current choice.
            if (result == null)
                return;
            if (result.Result == ButtonResult.OK)
            {
                var ret = result.Parameters.GetValue<QueryBatchList_InventoryBatch>("Batch");
                if (ret != null)
                {
                    Batch = ret;
                }
            }
        }
        #endregion

        /// <summary>
        /// 检测参数
        /// </summary>
        /// <returns></returns>
        private bool VerifyPara()
        {
            // Batch is checked first, then the out type, then a quantity that parses above zero.
            // Only the first failure is reported.
            if (Batch == null)
            {
                Toast.Show("请选择批次");
                return false;
            }
            if (SelectedItem == null)
            {
                Toast.Show("请选择出库类型");
                return false;
            }
            else if (StoreOutNum.ToDecimal(0, NumberStyles.Currency) <= 0)
            {
                Toast.Show("请输入出库数量");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 出库
        /// </summary>
        private async void WarehouseOutMethod()
        {
            //当前无网络使用情况下阻止出库
            if (!OnlineValidUtil.RequireOnline())
                return;
            //验证参数
            if (!VerifyPara())
                return;
            //商品出库
            var paras = new Product.Model.Stock.BatchWarehouseOutPara();
            // The out type's Id is sent as an integer businessType. The free-text reason is added
            // only for types that BusinessHelper.OrtherType accepts.
            paras.businessType = SelectedItem.Id.ToInt(0);
            if (BusinessHelper.OrtherType(SelectedItem.Id))
            {
                paras.remark = ortherReson;
            }
            paras.outboundList = new List<OutboundVo>();
            var outboundVo = new OutboundVo();
            outboundVo.productId = StockInfo.ProductId;
            outboundVo.productSpecId = StockInfo.SpecId;
            // Quantity is sent as the entered text.
            outboundVo.outboundQuantity = StoreOutNum;
            // The placeholder is sent as an empty batch number; a real batch sends its own
            // batchNo.
            outboundVo.invBatchNo = Batch.batchNo == "先进先出" ? "" : Batch.batchNo;
            paras.outboundList.Add(outboundVo);
            // Exceptions become a null response, and the finally block closes the loading window
            // in every outcome.
            LoadingWindowHelper.ShowLoading("");
            BatchWarehouseOutResponse rsp;
            try
            {
                rsp = await _productStockList.BatchWarehouseOut(paras);
            }
            catch (Exception)
            {
                rsp = null;
            }
            finally
            {
                LoadingWindowHelper.CloseLoading();
            }
            if (rsp != null && rsp.Success)
            {
                Toast.Success($"商品出库成功");
                // The local stock is lowered by passing the negated quantity to AddInventory, so
                // an out of 3 adds −3. Listeners are then told to refresh, and the form is reset
                // for the next stock-out.
                _productStockList.AddInventory(StockInfo.SpecId, StockInfo.ProductId, -StoreOutNum.ToDecimal(0, NumberStyles.Currency));
                //刷新商品列表库存
                _eventAggregator.GetEvent<InventoryListRefresh>().Publish();
                InitData();
            }
            else
            {
                // A null response, including one from a caught exception, leaves nothing after the
                // prefix.
                Toast.Show("出库失败：" + rsp?.Message);
            }
        }
    }
}
