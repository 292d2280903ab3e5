/*
 * Runs a stock count for one product. The user enters the counted quantity (typed in or read from
 * a scale) and the unit cost after the count, and the view model shows the difference in quantity
 * and money against the recorded stock. Any change to AfterNum or AfterPrice reruns
 * ComputeTotalMoney, which writes CheckChangeNum and CheckChangeMoney and shows '-' while inputs
 * are missing. Init fills the prices and quantity from StockInfo after the base setup.
 * WarehouseInCmd validates the inputs, submits one count record through _productStockList, updates
 * the local inventory and resets the form with InitData.
 */
using Prism.Commands;
using Prism.Events;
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
using MiveDor.Cashier.Common.Http;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;

namespace Product.Stock.ViewModels.Single
{
    /// <summary>
    /// 盘点
    /// </summary>
    public class WarehouseCheckViewModel : StockSingleBaseViewModel
    {
        #region 属性定义

        private string _afterNum;

        /// <summary>
        /// Counted quantity after the check. The early return on an equal string skips both the
        /// change notification and the recalculation.
        /// </summary>
        public string AfterNum
        {
            get => _afterNum;
            set
            {
                if (string.Equals(_afterNum, value, StringComparison.Ordinal))
                    return;
                SetProperty<string>(ref _afterNum, value, nameof(AfterNum));

                //计算盘点后价格以及 损溢金额
                ComputeTotalMoney();
            }
        }
        private string _afterPrice;
        /// <summary>
        /// 盘点后单价
        /// </summary>
        public string AfterPrice
        {
            get => _afterPrice;
            // Unit cost after the count, either preset by Init or edited by the user. Like
            // AfterNum, it triggers ComputeTotalMoney only when the text actually changes.
            set
            {
                if (string.Equals(_afterPrice, value, StringComparison.Ordinal))
                    return;
                SetProperty<string>(ref _afterPrice, value);
                //计算盘点后价格以及 损溢金额
                ComputeTotalMoney();
            }
        }

        /// <summary>
        /// 盘点损溢数量
        /// </summary>
        private string _checkChangeNum;
        /// <summary>
        /// Difference between the counted and the recorded quantity. It is kept as text so it can
        /// hold the '-' placeholder.
        /// </summary>
        public string CheckChangeNum
        {
            get => _checkChangeNum;
            set
            {
                if (string.Equals(_checkChangeNum, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref _checkChangeNum, value, nameof(CheckChangeNum));
            }
        }
        /// <summary>
        /// 盘点损溢金额
        /// </summary>
        private string _checkChangeMoney;
        public string CheckChangeMoney
        {
            get => _checkChangeMoney;
            set
            {
                if (string.Equals(_checkChangeMoney, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref _checkChangeMoney, value, nameof(CheckChangeMoney));
            }
        }
        /// <summary>
        /// 进货价
        /// </summary>
        private string _purPrice;
        /// <summary>
        /// Purchase price used as the cost of the recorded stock in the money difference. Init sets
        /// it from the last or the average purchase price.
        /// </summary>
        public string PurPrice
        {
            get => _purPrice;
            set
            {
                if (string.Equals(_purPrice, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref _purPrice, value, nameof(PurPrice));
            }
        }

        private ICommand _warehouseInCmd;
        public ICommand WarehouseInCmd
        {
            get => _warehouseInCmd;
            private set
            {
                if (Equals(_warehouseInCmd, value))
                    return;
                _warehouseInCmd = value;
                OnPropertyChanged(ElementNames.WarehouseInCmd);
            }
        }

        #endregion

        #region 初始化
        /// <summary>
        /// 计算盘点后价格以及 损溢金额
        /// </summary>
        private void ComputeTotalMoney()
        {
            // Both results start as '-', so a missing StockInfo or an empty input never leaves a
            // figure from earlier inputs on screen.
            CheckChangeNum = "-";
            CheckChangeMoney = "-";
            if (StockInfo == null)
                return;
            if (!string.IsNullOrEmpty(AfterNum))
            {
                // Example: AfterNum '12' and InvNum '10' give '2'. The '0.###' format drops
                // trailing zeros and keeps at most three decimals.
                CheckChangeNum = ((AfterNum.ToDecimal(0, NumberStyles.Currency)) - (InvNum.ToDecimal(0, NumberStyles.Currency))).ToString("0.###");
                if (!string.IsNullOrEmpty(AfterPrice))
                {
                    // Money difference = counted quantity × new price − recorded quantity ×
                    // purchase price. For example, 12 × 3.5 − 10 × 3 = 12, shown as '12.0000'. It
                    // needs both AfterNum and AfterPrice; otherwise it stays '-'.
                    CheckChangeMoney = ((AfterNum.ToDecimal(0, NumberStyles.Currency) * (AfterPrice.ToDecimal(0, NumberStyles.Currency)) - (InvNum.ToDecimal(0, NumberStyles.Currency) * (PurPrice.ToDecimal(0, NumberStyles.Currency))))).ToString("0.0000");
                }
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="product"></param>
        public override void Init(ProductStockExtendDto product, bool isLastPrice)
        {
            // Runs the base setup first. Everything below reads StockInfo and stops when it is
            // null.
            base.Init(product, isLastPrice);
            if (StockInfo == null)
                return;
            //进货价
            PurPrice = isLastPrice ? StockInfo.LastPurchasePrice.ToString("0.0000") : StockInfo.AvgPurchasePrice.ToString("0.0000");
            //盘点后单价（四舍六入）有效小数位数不足补0
            var afterNum = Math.Round(isLastPrice ? StockInfo.LastPurchasePrice.ToDecimal(0, NumberStyles.Currency) : StockInfo.AvgPurchasePrice.ToDecimal(0, NumberStyles.Currency), 4);
            //截取小数部分的第1到4位小数 
            var nint = (int)Math.Round((afterNum - Math.Floor(afterNum)) * 10000);
            //去掉末尾多余的0，至少保留2位小数
            var format = nint % 10 != 0 ? "0.0000" : nint % 100 != 0 ? "0.000" : "0.00";
            //一次性将 format 的格式设置好 减否循环判断
            AfterPrice = afterNum.ToString(format);

            //盘点量
            AfterNum = InvNum;
            // The PurPrice setter does not recalculate, and the AfterNum and AfterPrice setters
            // skip it when their text is unchanged. This call makes sure the results reflect the
            // new purchase price.
            ComputeTotalMoney();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="productStockService"></param>
        /// <param name="navRegionManager"></param>
        /// <param name="productStockList"></param>
        public WarehouseCheckViewModel(IEventAggregator eventAggregator, IProductStockService productStockService, INavRegionManager navRegionManager, IProductStockList productStockList) : base(eventAggregator, productStockService, navRegionManager, productStockList)
        {
            InitCommand();
            InitData();
        }
        /// <summary>
        /// 初始化Command
        /// </summary>
        private void InitCommand()
        {
            WarehouseInCmd = new DelegateCommand(WarehouseInMethod);
        }
        #endregion

        /// <summary>
        /// 获取区域特性
        /// </summary>
        /// <returns></returns>
        public override WarehouseBussnissType GetBussnissType()
        {
            return WarehouseBussnissType.盘点;
        }

        /// <summary>
        /// 称重回传
        /// </summary>
        /// <param name="str"></param>
        public override void GetWeightBack(string str)
        {
            // A scale reading replaces the counted quantity and, through the setter, recalculates
            // both differences.
            AfterNum = str;
        }
        /// <summary>
        /// 检测参数
        /// </summary>
        /// <returns></returns>
        private bool VerifyPara()
        {
            // Checks run in order — quantity, then reason, then price — and only the first missing
            // item is reported.
            if (string.IsNullOrEmpty(AfterNum))
            {
                Toast.Show("请输入盘点后的库存");
                return false;
            }
            else if (SelectedItem == null)
            {
                Toast.Show("请选择盘点原因");
                return false;
            }
            else if (String.IsNullOrEmpty(AfterPrice))
            {
                Toast.Show("请输入盘点后的进货价");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Resets the form after construction and after each successful submit. The inputs are
        /// emptied through their setters, the first entry of InTypeList is selected if there is
        /// one, and the free-text reason is cleared.
        /// </summary>
        private void InitData()
        {
            AfterPrice = "";
            AfterNum = "";

            //入库类型
            if (InTypeList.IsNotNullAndEmpty())
            {
                SelectedItem = InTypeList[0];
            }
            ortherReson = "";
        }

        /// <summary>
        /// 盘点提交
        /// </summary>
        private async void WarehouseInMethod()
        {
            // Submitting needs a connection. When RequireOnline returns false, the call ends here.
            if (!OnlineValidUtil.RequireOnline())
                return;
            //验证参数
            if (!VerifyPara())
                return;

            //盘存盘点
            var paras = new Product.Model.Stock.BatchWarehouseCheckPara();
            paras.checkType = SelectedItem.Id;
            // The free-text reason is sent only for reason types that BusinessHelper.OrtherType
            // accepts.
            if (BusinessHelper.OrtherType(SelectedItem.Id))
            {
                paras.invCheckMemo = ortherReson;
            }
            paras.invCheckList = new List<InvCheckVo>();
            var invCheckVo = new InvCheckVo();
            invCheckVo.productId = StockInfo.ProductId;
            invCheckVo.productSpecId = StockInfo.SpecId;
            // Price and quantity are sent to the server as the entered text, not as parsed values.
            invCheckVo.checkAmount = AfterPrice;
            invCheckVo.checkQuantity = AfterNum;
            //计算损溢
            invCheckVo.lossAmount = CheckChangeMoney.ToDecimal(0, NumberStyles.Currency);
            invCheckVo.lossNumber = CheckChangeNum.ToDecimal(0, NumberStyles.Currency);
            paras.invCheckList.Add(invCheckVo);
            // Any exception from the call becomes a null response, and the finally block closes
            // the loading window in every outcome.
            LoadingWindowHelper.ShowLoading("");
            StockCheckResponse rsp;
            try
            {
                rsp = await _productStockList.BatchWarehouseCheck(paras);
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
                Toast.Success($"商品盘点成功");
                //刷新商品列表库存
                _productStockList.UpdateInventory(StockInfo.SpecId, StockInfo.ProductId, AfterNum.ToDecimal(0, NumberStyles.Currency), AfterPrice, AfterPrice);
                _eventAggregator.GetEvent<InventoryListRefresh>().Publish();
                InitData();
            }
            else
            {
                // A null response, including one from a caught exception, leaves nothing after the
                // prefix.
                Toast.Show("盘点失败：" + rsp?.Message);
            }
        }
    }
}
