/*
 * Shows sales statistics for one period: sales, refunds, net profit, discounts, recharges and a
 * top-ten ranking by product or by category. A date-type command or a navigation event starts
 * QueryOrderStatistics, which builds the period title and request, then either QueryLocalData
 * fills everything from the local order database when the register is offline, or two statistical
 * service calls fill it when online. The chosen date type is kept in _datetime, and the
 * product/category switch is kept in IsTypeRank. Ranking switches and later navigations reuse both
 * values to re-query. Every figure is exposed as a preformatted string for binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using Prism.Commands;
using Prism.Regions;
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Statistical;
using MiveDor.Cashier.Service.HttpRequest;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.SaleOrder.Search;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Dtos.Product;
using ProductType = MiveDor.Cashier.Dtos.Enums.ProductType;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// Used as a Prism navigation target; the same instance is reused for every navigation because
    /// IsNavigationTarget returns true.
    /// </summary>
    public class CollectionInfoViewModel : MiveDorViewModelBase, INavigationAware
    {
        /// <summary>
        /// Created in the constructor and used only on the online path for both the summary and the
        /// sales ranking requests.
        /// </summary>
        public readonly StatisticalService _statisticalService;
        /// <summary>
        /// Used only by QueryLocalData to read orders from the local store when offline.
        /// </summary>
        private readonly SaleOrderService _saleOrderService = new SaleOrderService();
        /// <summary>
        /// Supplies recharge flows for the offline RechargeAmount figure.
        /// </summary>
        private readonly MemberRechargeService _memberRechargeService = new MemberRechargeService();
        /// <summary>
        /// Injected; QueryLocalData uses it to turn category ids into display names for the offline
        /// category ranking.
        /// </summary>
        private readonly IProductCategoryService _productCategoryService;
        /// <summary>
        /// Bound with a nullable date type; the async handler awaits QueryOrderStatistics for the
        /// chosen period.
        /// </summary>
        public DelegateCommand<DateTypeEnum?> QueryOrderDetailCommand { get => _queryOrderDetailCommand; set { if (Equals(_queryOrderDetailCommand, value)) return; _queryOrderDetailCommand = value; OnPropertyChanged(nameof(QueryOrderDetailCommand)); } }


        public DelegateCommand<string> ToastShowCommand { get => _toastShowCommand; set { if (Equals(_toastShowCommand, value)) return; _toastShowCommand = value; OnPropertyChanged(nameof(ToastShowCommand)); } }

        /// <summary>
        /// Takes a label string; QueryRanking maps it to IsTypeRank and re-runs the current
        /// period's query.
        /// </summary>
        public DelegateCommand<string> QueryRankingCommand { get => _queryRankingCommand; set { if (Equals(_queryRankingCommand, value)) return; _queryRankingCommand = value; OnPropertyChanged(nameof(QueryRankingCommand)); } }



        /// <summary>
        /// One formatted date for day reports, or "start至  end" for week and month reports; set
        /// before the offline check, so it updates on both paths.
        /// </summary>
        public string DateTitle
        {
            get => _dateTitle;
            set
            {
                if (string.Equals(_dateTitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                _dateTitle = value;
                OnPropertyChanged(nameof(DateTitle));
            }
        }
        /// <summary>
        /// True ranks by category, false by product. It sets info.SalesType online and picks the
        /// SQL grouping offline; OnNavigatedTo resets it to false.
        /// </summary>
        public bool IsTypeRank
        {
            get => _isTypeRank;
            set
            {
                if (_isTypeRank == value)
                {
                    return;
                }
                _isTypeRank = value;
                OnPropertyChanged(nameof(IsTypeRank));
            }
        }

        /// <summary>
        /// Always assigned a new list rather than mutated, so the reference check in the setter
        /// passes and the view rebinds.
        /// </summary>
        public List<RankingModel> RankingModels
        {

            get => _rankingModels;
            set
            {
                if (Equals(_rankingModels, value)) return;
                _rankingModels = value;
                OnPropertyChanged(nameof(RankingModels));
            }
        }

        public string SalesAmount
        {
            get => _salesAmount;
            set
            {
                if (string.Equals(_salesAmount, value, StringComparison.Ordinal))
                {
                    return;
                }
                _salesAmount = value;
                OnPropertyChanged(nameof(SalesAmount));
            }
        }

        public string SalesNumb
        {
            get => _salesNumb;
            set
            {
                if (string.Equals(_salesNumb, value, StringComparison.Ordinal))
                {
                    return;
                }
                _salesNumb = value;
                OnPropertyChanged(nameof(SalesNumb));
            }
        }

        /// <summary>
        /// Derived, not read from a source. Online it is ReceivedAmount minus RefundAmount; offline
        /// it is normal plus refund receipts.
        /// </summary>
        public string NetProfit
        {
            get => _netProfit;
            set
            {
                if (string.Equals(_netProfit, value, StringComparison.Ordinal))
                {
                    return;
                }
                _netProfit = value;
                OnPropertyChanged(nameof(NetProfit));
            }
        }

        public string ReturnAmount
        {
            get => _returnAmount;
            set
            {
                if (string.Equals(_returnAmount, value, StringComparison.Ordinal))
                {
                    return;
                }
                _returnAmount = value;
                OnPropertyChanged(nameof(ReturnAmount));
            }
        }

        public string ReturnNumb
        {
            get => _returnNumb;
            set
            {
                if (string.Equals(_returnNumb, value, StringComparison.Ordinal))
                {
                    return;
                }
                _returnNumb = value;
                OnPropertyChanged(nameof(ReturnNumb));
            }
        }

        public string DiscountAmount
        {
            get => _discountAmount;
            set
            {
                if (string.Equals(_discountAmount, value, StringComparison.Ordinal))
                {
                    return;
                }
                _discountAmount = value;
                OnPropertyChanged(nameof(DiscountAmount));
            }
        }

        public string RechargeAmount
        {
            get => _rechargeAmount;
            set
            {
                if (string.Equals(_rechargeAmount, value, StringComparison.Ordinal))
                {
                    return;
                }
                _rechargeAmount = value;
                OnPropertyChanged(nameof(RechargeAmount));
            }
        }
        /// <summary>
        /// Passes null to the base constructor. Creates the statistical service here rather than
        /// injecting it, then wires the three commands to their handlers.
        /// </summary>
        public CollectionInfoViewModel(IProductCategoryService productCategoryService)
            : base(null)
        {
            _productCategoryService = productCategoryService;
            _statisticalService = new StatisticalService();
            QueryOrderDetailCommand = new DelegateCommand<DateTypeEnum?>(async (s) =>
            {
                await QueryOrderStatistics(s);
            });
            ToastShowCommand = new DelegateCommand<string>(ToastShow);
            QueryRankingCommand = new DelegateCommand<string>(QueryRanking);
        }
        /// <summary>
        /// Stores the date type first, so a later ranking switch or navigation repeats the same
        /// period; datetime must be non-null because .Value is read unguarded.
        /// </summary>
        private async Task QueryOrderStatistics(DateTypeEnum? datetime)
        {
            _datetime = datetime.Value;
            // Item1 is the period start and Item2 the end, both as strings; the request's
            // CurrentDate is the end.
            var times = CommonMethods.StartToEndTime(_datetime);
            var info = new SaleInfo();
            // This throws when Global.UserInfo is null, before login.
            info.StoreId = Global.UserInfo.user_info.storeId;
            info.CurrentDate = times.Item2;
            List<ProductSales> salesResult;
            List<RankingModel> rankingModels;
            // Today and Yesterday report by day; Week reports by week; every other date type falls
            // through to month.
            if (datetime == DateTypeEnum.Today || datetime == DateTypeEnum.Yesterday)
            {
                DateTitle = CommonMethods.ConvertStringToData(times.Item1);
                info.ReportType = "day";
            }
            else
            {
                if (datetime == DateTypeEnum.Week)
                {
                    info.ReportType = "week";
                }
                else
                {
                    info.ReportType = "month";
                }
                DateTitle = CommonMethods.ConvertStringToData(times.Item1) + "至  " + CommonMethods.ConvertStringToData(times.Item2);
            }
            info.SalesType = IsTypeRank ? "category" : "product";
            // Offline, this fills every property from the local database and returns true, so no
            // network request is made; online it returns false immediately.
            if (QueryLocalData(_datetime))
            {
                return;
            }
            // The summary and ranking requests run one after the other, both with the same
            // SaleInfo.
            var result = await _statisticalService.GetDoBusinessInfo(info);
            salesResult = await _statisticalService.GetSalesInfo(info);
            // A null summary shows zero for every amount and "0笔" for both counts instead of
            // leaving the previous period's figures on screen.
            if (result == null)
            {
                SalesAmount = CommonMethods.ConvertAmountToString(0);
                SalesNumb = "0笔";
                ReturnAmount = CommonMethods.ConvertAmountToString(0);
                NetProfit = CommonMethods.ConvertAmountToString(0);
                ReturnNumb = "0笔";
                DiscountAmount = CommonMethods.ConvertAmountToString(0);
                RechargeAmount = CommonMethods.ConvertAmountToString(0);
                RankingModels = new List<RankingModel>();
            }
            else
            {
                SalesAmount = CommonMethods.ConvertAmountToString(result.OperatingIncome.ReceivedAmount);
                SalesNumb = result.OperatingIncome.SalesNumber + "笔";
                ReturnAmount = CommonMethods.ConvertAmountToString(result.OperatingIncome.RefundAmount);
                // With ReceivedAmount 500 and RefundAmount 50, NetProfit shows the formatted 450.
                NetProfit = CommonMethods.ConvertAmountToString(result.OperatingIncome.ReceivedAmount - result.OperatingIncome.RefundAmount);
                ReturnNumb = result.OperatingIncome.ReturnNumber + "笔";
                DiscountAmount = CommonMethods.ConvertAmountToString(result.OperatingIncome.DiscountAmount);
                RechargeAmount = CommonMethods.ConvertAmountToString(result.OperatingIncome.RechargeAmount);
            }
            rankingModels = new List<RankingModel>();
            if (salesResult != null && salesResult.Count > 0)
            {
                // Ranks start at 1 and at most ten rows are taken: 15 results give ranks 1–10 from
                // indices 0–9, and 3 results give ranks 1–3.
                for (int i = 1, len = Math.Min(10, salesResult.Count); i < len + 1; i++)
                {
                    ProductSales item = salesResult[i - 1];
                    rankingModels.Add(new RankingModel
                    {
                        Ranking = i,
                        Name = IsTypeRank ? item.CategoryName : item.ProductName,
                        Amount = CommonMethods.ConvertAmountToString(item.PaidAmount),
                        NumberOrWeight = item.SalesQuantity.ToString(),
                        ProportionOfAmount = (item.SalesPercentage.Value * 100).ToString("F2") + "%"
                    });
                }

            }
            RankingModels = rankingModels;
        }

        /// <summary>
        /// Returns false when online, without touching any property; otherwise recomputes the same
        /// period's start and end and builds every figure from local orders and recharge flows.
        /// </summary>
        private bool QueryLocalData(DateTypeEnum datetime)
        {
            if (GlobalData.Instance.IsOnline)
            {
                return false;
            }
            var times = CommonMethods.StartToEndTime(datetime);
            var filter = new OrderSearchOption
            { OrderType = (SaleOrderType)(-1) };
            // Parses the period strings from StartToEndTime; the same bounds filter both orders
            // and recharge flows.
            filter.StartTime = DateTime.Parse(times.Item1);
            filter.EndTime = DateTime.Parse(times.Item2);
            var orders = _saleOrderService.SearchOrdersByOption(filter);
            // Orders are split by type: Normal orders feed sales and discounts, and Refund orders
            // feed returns; an order of any other type still counts toward orders.Count.
            var success = orders.Where(x => x.OrderType == SaleOrderType.Normal);
            var fail = orders.Where(x => x.OrderType == SaleOrderType.Refund);
            List<pos_member_recharge_flow> recharges = _memberRechargeService.GetRecharge_ByStartEndTime(filter.StartTime, filter.EndTime);
            // With no orders in range every figure is zero, including RechargeAmount, even if
            // recharge flows exist for that period.
            if (orders.Count == 0)
            {
                SalesAmount = CommonMethods.ConvertAmountToString(0);
                SalesNumb = "0笔";
                ReturnAmount = CommonMethods.ConvertAmountToString(0);
                NetProfit = CommonMethods.ConvertAmountToString(0);
                ReturnNumb = "0笔";
                DiscountAmount = CommonMethods.ConvertAmountToString(0);
                RechargeAmount = CommonMethods.ConvertAmountToString(0);
                RankingModels = new List<RankingModel>();
            }
            else
            {
                // Refund rows carry a negative Receivedamount, as ReturnAmount's negation shows.
                // With normal orders at 100 and refunds at -20, SalesAmount shows 100, ReturnAmount
                // 20 and NetProfit 80.
                SalesAmount = CommonMethods.ConvertAmountDecimal(success.Sum(x => x.Receivedamount));
                SalesNumb = success.Count().ToString() + "笔";
                ReturnAmount = CommonMethods.ConvertAmountDecimal(fail.Sum(x => -x.Receivedamount));
                NetProfit = CommonMethods.ConvertAmountDecimal(success.Sum(x => x.Receivedamount) + fail.Sum(x => x.Receivedamount));
                ReturnNumb = fail.Count().ToString() + "笔";
                DiscountAmount = CommonMethods.ConvertAmountDecimal(success.Sum(x => x.Discountamount));
                RechargeAmount = CommonMethods.ConvertAmountDecimal(recharges.Sum(x => x.rechargeAmount));

                // These ids become the IN list of the ranking query, so only items from orders in
                // the period are ranked.
                var orderIDs = orders.Select(x => x.Id);
                List<PosProductCategoryDto> categoryDto = new List<PosProductCategoryDto>();
                // Product ranking grouped by specId. Quantity is netted, with rows whose ordertype
                // is '1' subtracted. FrontMeal and Customize item types are excluded, and the top
                // ten by net quantity are kept.
                string sql = $@"
            SELECT  po.productName AS Pname
                 , SUM( case when ordertype=='1' then  -po.quantity else po.quantity end) AS Quantity
                 , SUM(po.amount) AS Amount
                 , po.specId AS SpecID                
            FROM pos_order_item po
            WHERE po.orderId IN ({orderIDs.ToCommaSeparatedString()}) 
              AND po.Producttype NOT IN ('{(int)ProductType.FrontMeal}', '{(int)ProductType.Customize}')   
group by  po.specId 
order by SUM(case when ordertype=='1' then  -po.quantity  else po.quantity end) desc limit 10 OFFSET 0 ";
                // Category variant: categoryId goes into both Pname and SpecID, so the loop below
                // can replace Pname with a category name matched on SpecID.
                if (IsTypeRank)
                {
                    categoryDto = _productCategoryService.GetAllCategoryItemsByTenanId(0);
                    sql = $@"
            SELECT  po.categoryId AS Pname
                 , SUM( case when ordertype=='1' then  -po.quantity else po.quantity end) AS Quantity
                 , SUM(po.amount) AS Amount
                 , po.categoryId AS SpecID                
            FROM pos_order_item po
            WHERE po.orderId IN ({orderIDs.ToCommaSeparatedString()}) 
              AND po.Producttype NOT IN ('{(int)ProductType.FrontMeal}', '{(int)ProductType.Customize}')   
group by  po.categoryId 
order by SUM(case when ordertype=='1' then  -po.quantity  else po.quantity end) desc limit 10 OFFSET 0 ";
                }
                List<OrderItemStatisticalModel> rank = new EntityBaseDAL<OrderItemStatisticalModel>().GetList(sql);
                // Drops rows whose net quantity is zero or negative, such as fully refunded items,
                // so the list can hold fewer than ten entries.
                rank.RemoveAll(x => x.Quantity <= 0);
                var datas = new List<RankingModel>();
                var categoryAll = _productCategoryService.GetAllCategoryItemsByTenanId(0);
                if (rank.IsNotNullAndEmpty())
                {
                    if (IsTypeRank)
                    {
                        foreach (var item in rank)
                        {
                            // Category ids are compared as strings; when no category matches, the
                            // row keeps the raw categoryId as its name.
                            var category = categoryDto.Where(x => x.Id == item.SpecID.ToString()).FirstOrDefault();
                            if (category != null)
                            {
                                item.Pname = category.PcName;
                            }
                        }
                    }
                    // The total covers only the remaining top rows, so shares are relative to the
                    // list: amounts 300 and 100 give 75.00% and 25.00%.
                    var amountSum = rank.Sum(x => x.Amount);
                    for (int i = 0; i < rank.Count; i++)
                    {
                        datas.Add(new RankingModel
                        {
                            Ranking = i + 1,
                            Name = rank[i].Pname,
                            Amount = CommonMethods.ConvertAmountDecimal(rank[i].Amount),
                            NumberOrWeight = rank[i].Quantity.ToString("0.###"),
                            ProportionOfAmount = amountSum > 0 ? (rank[i].Amount / amountSum * 100).ToString("F2") + "%" : "0.00%",
                        });
                    }
                }
                RankingModels = datas;
            }

            // True means the display was filled locally, which ends QueryOrderStatistics before
            // any request.
            return true;
        }

        private void ToastShow(string toast)
        {
            Toast.Show(toast);
        }

        /// <summary>
        /// The exact literal "分类排行" selects category ranking, and any other string selects product
        /// ranking. The refresh is started without awaiting, so this returns before the figures
        /// update.
        /// </summary>
        private void QueryRanking(string type)
        {
            if (type == "分类排行")
            {
                IsTypeRank = true;
            }
            else
            {
                IsTypeRank = false;
            }
            QueryOrderStatistics(_datetime);
        }

        #region Prism Navigation
        /// <summary>
        /// Each arrival resets to product ranking and re-queries the last stored period; before any
        /// date command has run, that is the enum's default value.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            IsTypeRank = false;
            await QueryOrderStatistics(_datetime);
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance rather than create a new one on each
        /// navigation.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion

        #region Fields

        private DelegateCommand<DateTypeEnum?> _queryOrderDetailCommand;
        private DelegateCommand<string> _toastShowCommand;
        private DelegateCommand<string> _queryRankingCommand;
        /// <summary>
        /// The last period requested; QueryRanking and OnNavigatedTo read it to repeat that
        /// period's query.
        /// </summary>
        private DateTypeEnum _datetime;
        string _dateTitle;
        private bool _isTypeRank;
        private List<RankingModel> _rankingModels;
        private string _salesAmount;
        private string _salesNumb;
        private string _netProfit;
        private string _returnAmount;
        private string _returnNumb;
        private string _discountAmount;
        private string _rechargeAmount;
        #endregion
    }
}
