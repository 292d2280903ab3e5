/*
 * Builds the sales-statistics view for the cashier client. When the view is navigated to, or a
 * date range is picked through QueryDetailCommand, QuerySalesInfoStatistics works out a start and
 * end time string. It then fills the figures from one of two paths: local order and recharge
 * records when the client is offline, or a remote distributed-statistics call when it is online.
 * Both paths publish the same bindable shape: per-way mobile and accounting row lists, a member
 * row, two "合计" total rows, and a set of summary amount strings. The online path adds up running
 * double fields, which are reset before each parse; the offline path zeroes the rows with the Init
 * helpers and then overwrites them from payment records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.SaleOrder.Search;
using MiveDor.Cashier.Model.Statistical;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.View.Extensions;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Service.HttpRequest;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// Implements INavigationAware so that Prism region navigation drives the refresh through
    /// OnNavigatedTo.
    /// </summary>
    public class SalesInfoViewModel : MiveDorViewModelBase, INavigationAware
    {
        #region 服务
        /// <summary>
        /// Http 统计服务
        /// </summary>
        public readonly StatisticalService _statisticalService;
        /// <summary>
        /// 销售订单服务
        /// </summary>
        readonly SaleOrderService _saleOrderService = new SaleOrderService();
        /// <summary>
        /// 会员充值
        /// </summary>
        readonly MemberRechargeService _memberRechargeService = new MemberRechargeService();
        /// <summary>
        /// Used only to resolve the RollDateTimePicker dialog when the user picks a custom date
        /// range.
        /// </summary>
        private readonly IContainerProvider _containerProvider;
        #endregion

        #region 属性
        /// <summary>
        /// 查询数据类型
        /// </summary>
        private DateTypeEnum _datetime;
        /// <summary>
        /// 营业收入
        /// </summary>
        private double _saleAmount;
        /// <summary>
        /// 收款
        /// </summary>
        private double _cash;
        /// <summary>
        /// 其他
        /// </summary>
        private double _other;
        /// <summary>
        /// 会员
        /// </summary>
        private double _member;
        /// <summary>
        /// 简单用法，直接提供委托BindCommand调用即可
        /// </summary>
        private DelegateCommand<DateTypeEnum?> queryDetailCommand;
        /// <summary>
        /// 通用Toast弹窗
        /// </summary>
        private DelegateCommand<string> toastShowCommand;
        /// <summary>
        /// 简单用法，直接提供委托BindCommand调用即可
        /// </summary>
        public DelegateCommand<DateTypeEnum?> QueryDetailCommand
        {
            get => queryDetailCommand;
            set => SetProperty(ref queryDetailCommand, value);
        }
        /// <summary>
        /// 简单用法，直接提供委托BindCommand调用即可
        /// </summary>
        public DelegateCommand<string> ToastShowCommand
        {
            get => toastShowCommand;
            set => SetProperty(ref toastShowCommand, value);
        }
        /// <summary>
        ///  移动支付
        /// </summary>
        private List<DistributionOfReceipts> mobilePay;

        /// <summary>
        /// Bound list of mobile-payment rows. The offline path finds its rows by the Way labels
        /// "扫码支付" and "离线码支付" set in InitMobilePay.
        /// </summary>
        public List<DistributionOfReceipts> MobilePay
        {
            get => mobilePay;
            set => SetProperty(ref mobilePay, value);
        }
        /// <summary>
        /// 记账收款
        /// </summary>
        private List<DistributionOfReceipts> accountingReceipts;

        /// <summary>
        /// Bound list of accounting rows. The offline path finds its rows by the Way labels "现金支付"
        /// and "其他支付" set in InitAccountingReceipts.
        /// </summary>
        public List<DistributionOfReceipts> AccountingReceipts
        {
            get => accountingReceipts;
            set => SetProperty(ref accountingReceipts, value);
        }
        /// <summary>
        /// 会员
        /// </summary>
        private DistributionOfReceipts memberReceipts;
        /// <summary>
        /// A single member-payment row, not a list. Online it is filled from the first entry of the
        /// type "3" group; offline it is a "合计" row built from member payments.
        /// </summary>
        public DistributionOfReceipts MemberReceipts
        {
            get => memberReceipts;
            set => SetProperty(ref memberReceipts, value);
        }
        /// <summary>
        /// 合计移动支付
        /// </summary>
        private DistributionOfReceipts amountMobilePay;

        /// <summary>
        /// Total row for the mobile list. Online it comes from SetAmountDistributionOfReceipts over
        /// the type "1" group; offline it is two rows added with ComputeTotal.
        /// </summary>
        public DistributionOfReceipts AmountMobilePay
        {
            get => amountMobilePay;
            set => SetProperty(ref amountMobilePay, value);
        }

        /// <summary>
        /// 合计记账收款
        /// </summary>
        private DistributionOfReceipts amountAccounting;

        /// <summary>
        /// Total row for the accounting list, built the same way from the type "2" group or from
        /// the cash and other rows.
        /// </summary>
        public DistributionOfReceipts AmountAccounting
        {
            get => amountAccounting;
            set => SetProperty(ref amountAccounting, value);
        }
        /// <summary>
        /// 营业收入
        /// </summary>
        private string operatingRevenue;

        /// <summary>
        /// Online this is cash + mobile + other. Offline it is the sum of every payment whose
        /// method is not Member.
        /// </summary>
        public string OperatingRevenue
        {
            get => operatingRevenue;
            set => SetProperty(ref operatingRevenue, value);
        }
        /// <summary>
        /// 扫码支付
        /// </summary>
        private string mobilePayment;

        /// <summary>
        /// Online this is the mobile running total. Offline it also includes member recharges paid
        /// by a mobile method.
        /// </summary>
        public string MobilePayment
        {
            get => mobilePayment;
            set => SetProperty(ref mobilePayment, value);
        }
        /// <summary>
        /// 记账收款
        /// </summary>
        private string accounting;

        /// <summary>
        /// Online this is cash + other. Offline it is copied from the net revenue of the accounting
        /// total row.
        /// </summary>
        public string Accounting
        {
            get => accounting;
            set => SetProperty(ref accounting, value);
        }
        /// <summary>
        /// 现金
        /// </summary>
        private string cash;

        public string Cash
        {
            get => cash;
            set => SetProperty(ref cash, value);
        }
        /// <summary>
        /// 其他
        /// </summary>
        private string otherPay;

        public string OtherPay
        {
            get => otherPay;
            set => SetProperty(ref otherPay, value);
        }
        /// <summary>
        /// 会员支付
        /// </summary>
        private string member;

        /// <summary>
        /// Member payment amount shown in the summary; it is never part of OperatingRevenue on
        /// either path.
        /// </summary>
        public string Member
        {
            get => member;
            set => SetProperty(ref member, value);
        }

        /// <summary>
        /// 统计时间
        /// </summary>
        private string dateTitle;
        /// <summary>
        /// Shown date range text; see the branch in QuerySalesInfoStatistics that chooses between
        /// one date and a "start至 end" range.
        /// </summary>
        public string DateTitle
        {
            get => dateTitle;
            set => SetProperty(ref dateTitle, value);
        }

        private bool _isToday;

        /// <summary>
        /// In the shown code this is only set, to true, in OnNavigatedTo.
        /// </summary>
        public bool IsToday
        {
            get => _isToday;
            set => SetProperty(ref _isToday, value);
        }
        #endregion

        #region 方法
        /// <summary>
        /// Creates its own statistics service and wires both commands. The query command wraps the
        /// async method in an async lambda, so the bound control does not wait for it to finish.
        /// </summary>
        public SalesInfoViewModel(IContainerProvider containerProvider) : base()
        {
            this._statisticalService = new StatisticalService();
            _containerProvider = containerProvider;
            QueryDetailCommand = new DelegateCommand<DateTypeEnum?>(async s => await QuerySalesInfoStatistics(s));
            ToastShowCommand = new DelegateCommand<string>(ToastShow);
        }
        /// <summary>
        /// 弹窗Toast
        /// </summary>
        /// <param name="toast"></param>
        private void ToastShow(string toast)
        {
            // Forwards the command parameter text straight to the shared Toast popup.
            Toast.Show(toast);
        }
        /// <summary>
        /// 获取本地销售信息
        /// </summary>
        private async Task QuerySalesInfoStatistics(DateTypeEnum? datetime)
        {
            //选择时间范围
            _datetime = datetime.Value;
            // The .Value read just above throws InvalidOperationException if the command is
            // invoked with a null parameter. Item1 of time is the start string and Item2 is the
            // end string.
            Tuple<string, string> time;
            // A custom range asks the user through a dialog. Cancelling returns before any
            // property changes, so the previous figures stay on screen.
            if (datetime == DateTypeEnum.Custom)
            {
                var rollDateTimePicker = _containerProvider.Resolve<RollDateTimePicker>();
                var isSure = rollDateTimePicker.ShowDialogTopmostMask();
                // Only a true result from the dialog goes on; any other result is treated as a
                // cancel.
                if (isSure == true)
                {
                    // The picker exposes its chosen start and end strings as a tuple, in the same
                    // shape StartToEndTime returns.
                    time = rollDateTimePicker.Time;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Fixed ranges such as Today or Yesterday get their bounds from
                // CommonMethods.StartToEndTime.
                time = CommonMethods.StartToEndTime(_datetime);
            }
            _datetime = datetime.Value;
            var req = new SaleStatisticsReq();
            // Single-day ranges show one date. Other ranges show the start date, "至  ", then the
            // end date, both passed through ConvertStringToData.
            if (datetime == DateTypeEnum.Today || datetime == DateTypeEnum.Yesterday)
            {
                DateTitle = CommonMethods.ConvertStringToData(time.Item1);
            }
            else
            {
                DateTitle = CommonMethods.ConvertStringToData(time.Item1) + "至  " +
                            CommonMethods.ConvertStringToData(time.Item2);
            }
            // The remote request takes the time strings unchanged.
            req.StartDate = time.Item1;
            req.EndDate = time.Item2;
            // When offline, QueryLocalData fills every property from the local database and
            // returns true, so the remote call is skipped. When online it returns false without
            // touching any state.
            if (QueryLocalData(time))
            {
                return;
            }
            
            // The response is a list of groups told apart by the Type string: "1" for mobile, "2"
            // for accounting and "3" for member.
            var response = await _statisticalService.PostDistributed(req);
            // An empty or null response zeroes the detail rows and the running totals, so the
            // summary lines below show zero.
            if (response!=null&&response.Count>0)
            {
                //统计所有值
                InitStatisticsAmount();
                // The running totals were reset just above, so a repeat query starts from zero
                // instead of adding onto the previous result.
                var mobilePays = new List<DistributionOfReceipts>();
                // Only the first group with Type "1" is used; any later duplicates are ignored.
                var mobilePay = response.FirstOrDefault(t => t.Type == "1");
                if (mobilePay != null)
                {
                    // Each entry becomes one display row, with its label taken from
                    // PayWayEnumConvertor.
                    foreach (var distributedResp in mobilePay.List)
                    {
                        mobilePays.Add(new DistributionOfReceipts()
                        {
                            Way = PayWayEnumConvertor(distributedResp.Way),
                            SalesAmount =
                                CommonMethods.ConvertAmountToString(distributedResp.SaleAmount),
                            MemberRechargeAmount =
                                CommonMethods.ConvertAmountToString(distributedResp.MemberRechargeAmount),
                            NetRevenue = CommonMethods.ConvertAmountToString(distributedResp.NetSaleAmount),
                            ReturnAmount =
                                CommonMethods.ConvertAmountToString(distributedResp.ReturnAmount),
                        });

                        // double.Parse throws FormatException on a non-numeric NetSaleAmount,
                        // whereas the total row treats such values as zero. For example, net
                        // amounts "12.50" and "3.00" give _saleAmount = 15.5.
                        _saleAmount += double.Parse(distributedResp.NetSaleAmount);
                    }
                    // The list is replaced only when the group exists; the else branch below
                    // zeroes it otherwise.
                    MobilePay = mobilePays;
                }

                // Without a type "1" group the mobile rows and their total row are zeroed.
                if (mobilePay != null)
                    AmountMobilePay = SetAmountDistributionOfReceipts(mobilePay);
                else
                {
                    // Without a type "1" group, both the mobile rows and their total are reset to
                    // zeroed placeholders.
                    InitMobilePay();
                    InitAmountMobilePayReceipts();
                }

                // Type "2" holds the accounting receipts. Cash rows add to _cash and every other
                // way adds to _other.
                var accounting = new List<DistributionOfReceipts>();
                var accountings = response.FirstOrDefault(t => t.Type == "2");
                if (accountings != null)
                {
                    foreach (var distributedResp in accountings.List)
                    {
                        accounting.Add(new DistributionOfReceipts()
                        {
                            Way = PayWayEnumConvertor(distributedResp.Way),
                            SalesAmount =
                                CommonMethods.ConvertAmountToString(distributedResp.SaleAmount),
                            MemberRechargeAmount =
                                CommonMethods.ConvertAmountToString(distributedResp.MemberRechargeAmount),
                            NetRevenue = CommonMethods.ConvertAmountToString(distributedResp.NetSaleAmount),
                            ReturnAmount =
                                CommonMethods.ConvertAmountToString(distributedResp.ReturnAmount),
                        });
                        // Only PayWayEnum.Cash counts as cash. For example, Cash 100 and Other 20
                        // give _cash = 100 and _other = 20.
                        if (distributedResp.Way == PayWayEnum.Cash)
                        {
                            _cash += double.Parse(distributedResp.NetSaleAmount);
                        }
                        else
                        {
                            _other += double.Parse(distributedResp.NetSaleAmount);
                        }
                    }
                    // Published once, after every row has been built.
                    AccountingReceipts = accounting;
                }

                if (accountings != null)
                    AmountAccounting = SetAmountDistributionOfReceipts(accountings);
                else
                {
                    // Without a type "2" group, both the accounting rows and their total are
                    // zeroed.
                    InitAccountingReceipts();
                    InitAmountAccountingReceipts();
                }

                // Type "3" carries member payments, and only its first list entry is shown.
                var memberReceipts = new DistributionOfReceipts();
                var member = response.FirstOrDefault(t => t.Type == "3");
                if (member != null)
                {
                    //如果会员金额为0
                    if (member.List != null && member.List.Count > 0)
                    {
                        // A later entry in the member list would be ignored, as would its amount.
                        var res = member.List[0];
                        memberReceipts.Way = PayWayEnumConvertor(res.Way);
                        memberReceipts.SalesAmount = CommonMethods.ConvertAmountToString(res.SaleAmount);
                        memberReceipts.MemberRechargeAmount =
                            CommonMethods.ConvertAmountToString(res.MemberRechargeAmount);
                        memberReceipts.NetRevenue = CommonMethods.ConvertAmountToString(res.NetSaleAmount);
                        memberReceipts.ReturnAmount = CommonMethods.ConvertAmountToString(res.ReturnAmount);
                        MemberReceipts = memberReceipts;
                        // Assigned rather than added, because only one member entry is read.
                        _member = double.Parse(res.NetSaleAmount);
                        
                    }
                    else
                    {
                        // An empty member list resets the row to zeros. If the response has no
                        // type "3" group at all, MemberReceipts keeps its previous value.
                        InitMemberReceipts();
                    }
                }
            }
            else
            {
                // A null or empty response zeroes every row and total, so all the summary strings
                // below come out as zero.
                InitStatisticsAmount();
                InitMobilePay();
                InitAccountingReceipts();
                InitMemberReceipts();
                InitAmountMobilePayReceipts();
                InitAmountAccountingReceipts();
            }

            // The summary lines are derived from the running fields. For example, cash 100, mobile
            // 50 and other 20 give revenue 170, accounting 120 and mobile 50.
            OperatingRevenue = CommonMethods.ConvertAmountToString(_cash + _saleAmount + _other);
            MobilePayment = CommonMethods.ConvertAmountToString(_saleAmount);
            Accounting = CommonMethods.ConvertAmountToString(_cash + _other);
            // _member is shown on its own line and kept out of revenue.
            Member = CommonMethods.ConvertAmountToString(_member);
            Cash = CommonMethods.ConvertAmountToString(_cash);
            OtherPay = CommonMethods.ConvertAmountToString(_other);
        }

        /// <summary>
        /// 查询本地数据库
        /// </summary>
        /// <param name="time"></param>
        private bool QueryLocalData(Tuple<string, string> time)
        {
            //非断网模式
            if (GlobalData.Instance.IsOnline)
            {
                // Online mode defers to the remote statistics call and changes nothing here.
                return false;
            }

            //根据时间选择本地销售数量 

            var req = new OrderSearchOption()
            {
                OrderType = (SaleOrderType)(-1),
                StartTime = DateTime.Parse(time.Item1),
                EndTime = DateTime.Parse(time.Item2),
            };
            // The DateTime.Parse calls in the option above throw FormatException on a time string
            // they cannot read.
            var posOrders = _saleOrderService.SearchOrdersByOption(req);
            // Member recharges are fetched over the same window and feed the mobile and cash
            // recharge columns.
            var memberRecharges = _memberRechargeService.GetRecharge_ByStartEndTime(req.StartTime, req.EndTime);
            // Every row is reset to zero first. The FirstOrDefault lookups below rely on the Way
            // labels that these Init methods write.
            InitMobilePay();
            InitAccountingReceipts();
            InitMemberReceipts();
            InitAmountMobilePayReceipts();
            InitAmountAccountingReceipts();
            // With no orders and no recharges, the rows stay zeroed and the method still reports
            // the query as handled.
            if (posOrders.IsNullOrEmpty() && memberRecharges.IsNullOrEmpty())
            {
                return true;
            }

            var xOrderIds = posOrders.Select(x => x.Id).ToList();

            // Every payment line of the found orders; all the offline figures below are sums over
            // these lines.
            var posOrderPayList = _saleOrderService.GetOrderPaysByOrderIds(xOrderIds);
            //日结记录会员支付总额

            var memberAmount = posOrderPayList.Where(x => x.PaymentMethod == MiveDorPaymentMethod.Member)
                .Sum(x => x.Amount);
            //日结记录移动支付总额

            var mobileAmount = posOrderPayList.Where(x => PayHelper.IsMobilePay(x.PaymentMethod))
                .Sum(x => x.Amount)  + memberRecharges.Where(x=>PayHelper.IsMobilePay(PayHelper.MapPaymentSignToPaymentType(x.payMethodSign)))
                .Sum(x => x.receiableAmount);

            //营业收入
            OperatingRevenue = CommonMethods.ConvertAmountDecimal(posOrderPayList.Where(x => x.PaymentMethod != MiveDorPaymentMethod.Member).Sum(x => x.Amount));

            //移动支付
            MobilePayment = CommonMethods.ConvertAmountDecimal(mobileAmount);
            //会员
            Member = CommonMethods.ConvertAmountDecimal(memberAmount);

            // The scan row gathers AliPay and WxPay lines. Positive amounts are sales, negative
            // amounts are shown as positive returns, and net is the signed sum. For example, 30,
            // 20 and −5 give sales 50, return 5 and net 45. Only recharges mapped to AliPay count
            // in its recharge column.
            var mobilePay = MobilePay.FirstOrDefault(x => x.Way == "扫码支付");
            if (mobilePay != null)
            {
                var scanPays = posOrderPayList.Where(x => x.PaymentMethod ==  MiveDorPaymentMethod.AliPay || x.PaymentMethod == MiveDorPaymentMethod.WxPay).ToList();
                mobilePay.NetRevenue = CommonMethods.ConvertAmountDecimal(scanPays.Sum(x => x.Amount));
                mobilePay.SalesAmount = CommonMethods.ConvertAmountDecimal(scanPays.Where(x => x.Amount > 0).Sum(x => x.Amount));
                mobilePay.ReturnAmount = CommonMethods.ConvertAmountDecimal(scanPays.Where(x => x.Amount < 0).Sum(x => -x.Amount));
                mobilePay.MemberRechargeAmount =
                    CommonMethods.ConvertAmountDecimal(memberRecharges.Where(x => PayHelper.MapPaymentSignToPaymentType(x.payMethodSign) == MiveDorPaymentMethod.AliPay).Sum(x => x.receiableAmount));
            }

            // The offline-code row gathers AliFacePay lines only. Its recharge column keeps the
            // zero set by InitMobilePay.
            var scanPayOffline = MobilePay.FirstOrDefault(x => x.Way == "离线码支付");
            if (scanPayOffline != null)
            {
                var offScanPays = posOrderPayList.Where(x => x.PaymentMethod ==  MiveDorPaymentMethod.AliFacePay).ToList();
                scanPayOffline.NetRevenue = CommonMethods.ConvertAmountDecimal(offScanPays.Sum(x => x.Amount));
                scanPayOffline.SalesAmount = CommonMethods.ConvertAmountDecimal(offScanPays.Where(x => x.Amount > 0).Sum(x => x.Amount));
                scanPayOffline.ReturnAmount = CommonMethods.ConvertAmountDecimal(offScanPays.Where(x => x.Amount < 0).Sum(x => -x.Amount));
            }

            // Adds the two mobile rows column by column through ComputeTotal, parsing the
            // formatted strings back to numbers.
            AmountMobilePay = new DistributionOfReceipts()
            {
                Way = "合计",
                SalesAmount = ComputeTotal(mobilePay.SalesAmount, scanPayOffline.SalesAmount),
                MemberRechargeAmount = ComputeTotal(mobilePay.MemberRechargeAmount, scanPayOffline.MemberRechargeAmount),
                NetRevenue = ComputeTotal(mobilePay.NetRevenue, scanPayOffline.NetRevenue),
                ReturnAmount = ComputeTotal(mobilePay.ReturnAmount, scanPayOffline.ReturnAmount)
            };

            //记账收款=现金+其他+会员

            var cash = AccountingReceipts.FirstOrDefault(x => x.Way == "现金支付");
            // The cash row uses Cash payment lines plus recharges mapped to Cash, with the same
            // sales, return and net split as the scan row.
            if (cash != null)
            {
                var cashPays = posOrderPayList.Where(x => x.PaymentMethod ==  MiveDorPaymentMethod.Cash)
                    .ToList();
                cash.NetRevenue = CommonMethods.ConvertAmountDecimal(cashPays.Sum(x => x.Amount));
                cash.SalesAmount = CommonMethods.ConvertAmountDecimal(cashPays.Where(x => x.Amount > 0).Sum(x => x.Amount));
                cash.ReturnAmount = CommonMethods.ConvertAmountDecimal(cashPays.Where(x => x.Amount < 0).Sum(x => -x.Amount));
                cash.MemberRechargeAmount =
                    CommonMethods.ConvertAmountDecimal(memberRecharges.Where(x => PayHelper.MapPaymentSignToPaymentType(x.payMethodSign) == MiveDorPaymentMethod.Cash).Sum(x => x.receiableAmount));
            }

            // The other row takes every method except Cash, AliPay, AliFacePay and WxPay, so
            // Member payment lines are counted here as well.
            var other = AccountingReceipts.FirstOrDefault(x => x.Way == "其他支付");

            if (other != null)
            {
                var OtherPays = posOrderPayList.Where(x => x.PaymentMethod !=  MiveDorPaymentMethod.Cash && 
                                                                  x.PaymentMethod !=  MiveDorPaymentMethod.AliPay && 
                                                                  x.PaymentMethod !=  MiveDorPaymentMethod.AliFacePay && 
                                                                  x.PaymentMethod !=  MiveDorPaymentMethod.WxPay)
                    .ToList();
                other.NetRevenue = CommonMethods.ConvertAmountDecimal(OtherPays.Sum(x => x.Amount));
                other.SalesAmount = CommonMethods.ConvertAmountDecimal(OtherPays.Where(x => x.Amount > 0).Sum(x => x.Amount));
                other.ReturnAmount = CommonMethods.ConvertAmountDecimal(OtherPays.Where(x => x.Amount < 0).Sum(x => -x.Amount));
            }

            // Adds the cash and other rows in the same way as the mobile total.
            AmountAccounting = new DistributionOfReceipts()
            {
                Way = "合计",
                SalesAmount = ComputeTotal(cash.SalesAmount, other.SalesAmount),
                MemberRechargeAmount = ComputeTotal(cash.MemberRechargeAmount, other.MemberRechargeAmount),
                NetRevenue = ComputeTotal(cash.NetRevenue, other.NetRevenue),
                ReturnAmount = ComputeTotal(cash.ReturnAmount, other.ReturnAmount)
            };
            // Unlike the online path, these summary strings are copied from the already-formatted
            // row values.
            Accounting = AmountAccounting.NetRevenue;
            Cash = cash.NetRevenue;
            OtherPay = other.NetRevenue;

            //会员
            var memberPays = posOrderPayList.Where(x => x.PaymentMethod ==  MiveDorPaymentMethod.Member)
                .ToList();
            // The member row sums PaidAmount rather than Amount, uses the "合计" label and always
            // shows a zero recharge.
            MemberReceipts = new DistributionOfReceipts()
            {
                Way = "合计",
                SalesAmount = CommonMethods.ConvertAmountDecimal(memberPays.Where(x => x.PaidAmount > 0).Sum(x => x.PaidAmount)),
                MemberRechargeAmount =
                    CommonMethods.ConvertAmountToString(0),
                NetRevenue = CommonMethods.ConvertAmountDecimal(memberPays.Sum(x => x.PaidAmount)),
                ReturnAmount = CommonMethods.ConvertAmountDecimal(memberPays.Where(x => x.PaidAmount < 0).Sum(x => -x.PaidAmount))
            };

            // Reports that local data was used, so the caller skips the remote request.
            return true;
        }

        /// <summary>
        /// 合并金额（错误数据格式按照零处理）
        /// </summary>
        /// <param name="firstAmount"></param>
        /// <param name="secondAmount"></param>
        /// <returns></returns>
        private string ComputeTotal(string firstAmount, string secondAmount)
        {
            // Strips leading ￥ signs so formatted amounts parse, and counts unparseable text as
            // zero. For example, "￥12.50" plus "abc" gives 12.5, formatted.
            return CommonMethods.ConvertAmountToString(
                (double.TryParse(firstAmount.TrimStart('￥'), out double firstValue)
                    ? firstValue
                    : 0) + (double.TryParse(secondAmount.TrimStart('￥'), out double secondValue) ? secondValue : 0));
        }

        /// <summary>
        /// Two zeroed mobile rows whose labels match both PayWayEnumConvertor and the offline
        /// lookups.
        /// </summary>
        private void InitMobilePay()
        {
            MobilePay = new List<DistributionOfReceipts>()
            {
                new DistributionOfReceipts()
                {
                    Way = "扫码支付",
                    SalesAmount = CommonMethods.ConvertAmountToString(0),
                    MemberRechargeAmount = CommonMethods.ConvertAmountToString(0),
                    NetRevenue = CommonMethods.ConvertAmountToString(0),
                    ReturnAmount = CommonMethods.ConvertAmountToString(0),
                },
                new DistributionOfReceipts()
                {
                    Way = "离线码支付",
                    SalesAmount = CommonMethods.ConvertAmountToString(0),
                    MemberRechargeAmount = CommonMethods.ConvertAmountToString(0),
                    NetRevenue = CommonMethods.ConvertAmountToString(0),
                    ReturnAmount = CommonMethods.ConvertAmountToString(0),
                },
            };
        }

        /// <summary>
        /// Two zeroed accounting rows, cash and other, used as lookup targets by the offline path.
        /// </summary>
        private void InitAccountingReceipts()
        {
            AccountingReceipts = new List<DistributionOfReceipts>()
            {
                new DistributionOfReceipts()
                {
                    Way = "现金支付",
                    SalesAmount = CommonMethods.ConvertAmountToString(0),
                    MemberRechargeAmount = CommonMethods.ConvertAmountToString(0),
                    NetRevenue = CommonMethods.ConvertAmountToString(0),
                    ReturnAmount = CommonMethods.ConvertAmountToString(0),
                },
                new DistributionOfReceipts()
                {
                    Way = "其他支付",
                    SalesAmount = CommonMethods.ConvertAmountToString(0),
                    MemberRechargeAmount = CommonMethods.ConvertAmountToString(0),
                    NetRevenue = CommonMethods.ConvertAmountToString(0),
                    ReturnAmount = CommonMethods.ConvertAmountToString(0),
                },
            };
        }

        /// <summary>
        /// Zeroed member row labelled "会员支付".
        /// </summary>
        private void InitMemberReceipts()
        {
            MemberReceipts = new DistributionOfReceipts()
            {
                Way = "会员支付",
                SalesAmount = CommonMethods.ConvertAmountToString(0),
                MemberRechargeAmount = CommonMethods.ConvertAmountToString(0),
                NetRevenue = CommonMethods.ConvertAmountToString(0),
                ReturnAmount = CommonMethods.ConvertAmountToString(0),
            };
        }

        /// <summary>
        /// Zeroed mobile total row labelled "合计".
        /// </summary>
        private void InitAmountMobilePayReceipts()
        {
            AmountMobilePay = new DistributionOfReceipts()
            {
                Way = "合计",
                SalesAmount = CommonMethods.ConvertAmountToString(0),
                MemberRechargeAmount = CommonMethods.ConvertAmountToString(0),
                NetRevenue = CommonMethods.ConvertAmountToString(0),
                ReturnAmount = CommonMethods.ConvertAmountToString(0),
            };
        }

        /// <summary>
        /// Zeroed accounting total row labelled "合计".
        /// </summary>
        private void InitAmountAccountingReceipts()
        {
            AmountAccounting = new DistributionOfReceipts()
            {
                Way = "合计",
                SalesAmount = CommonMethods.ConvertAmountToString(0),
                MemberRechargeAmount = CommonMethods.ConvertAmountToString(0),
                NetRevenue = CommonMethods.ConvertAmountToString(0),
                ReturnAmount = CommonMethods.ConvertAmountToString(0),
            };
        }

        /// <summary>
        /// 初始化金额
        /// </summary>
        private void InitStatisticsAmount()
        {
            // Clears the online running totals; the online branch calls this before it
            // accumulates.
            _saleAmount = 0;
            _cash = 0;
            _other = 0;
            _member = 0;
        }

        /// <summary>
        /// Sums each column over the group's entries, with unparseable values counted as zero. Way
        /// is left unset. For example, sale amounts "10" and "x" give 10.
        /// </summary>
        private DistributionOfReceipts SetAmountDistributionOfReceipts(DistributedStatisticsResponse response)
        {
            return new DistributionOfReceipts()
            {
                SalesAmount = CommonMethods.ConvertAmountToString
                (response.List.Sum(t => double.TryParse(t.SaleAmount, out double result) ? result : 0)),
                ReturnAmount = CommonMethods.ConvertAmountToString
                (response.List.Sum(t => double.TryParse(t.ReturnAmount, out double result) ? result : 0)),
                MemberRechargeAmount = CommonMethods.ConvertAmountToString
                (response.List.Sum(t => double.TryParse(t.MemberRechargeAmount, out double result) ? result : 0)),
                NetRevenue = CommonMethods.ConvertAmountToString
                (response.List.Sum(t => double.TryParse(t.NetSaleAmount, out double result) ? result : 0)),
            };
        }

        /// <summary>
        /// Maps a pay way to the row label used across this class. Any value not listed becomes
        /// "其他方式".
        /// </summary>
        private string PayWayEnumConvertor(PayWayEnum payWay)
        {
            var way = "其他方式";
            switch (payWay)
            {
                case PayWayEnum.Weixin:
                    way = "扫码支付";
                    break;
                case PayWayEnum.AliPay:
                    way = "离线码支付";
                    break;
                case PayWayEnum.Cash:
                    way = "现金支付";
                    break;
                case PayWayEnum.Other:
                    way = "其他支付";
                    break;
            }
            return way;
        }
        /// <summary>
        /// 活动窗口显示
        /// </summary>
        /// <param name="navigationContext"></param>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each navigation resets the view to today's figures before querying.
            IsToday = true;
            _datetime = DateTypeEnum.Today;
            await QuerySalesInfoStatistics(_datetime);
        }
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance, so OnNavigatedTo runs the query
            // again on each visit.
            return true;
        }
        /// <summary>
        /// Nothing is kept or released when the user leaves the view.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion


    }
}
