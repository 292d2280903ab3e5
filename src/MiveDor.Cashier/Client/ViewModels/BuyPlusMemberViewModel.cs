/*
 * Lets a cashier pick a PLUS membership scheme for the current member and record its purchase. The
 * constructor loads the schemes into a four-column grid of tiles. Clicking a tile selects its
 * scheme, fetches the scheme detail and turns each benefit group into a display string. A pay
 * command then builds a purchase order from the selected scheme and CurMemberInfo, saves it, marks
 * it paid, asks the server to open the membership, prints a ticket in the background and reloads
 * the member. Only schemes with a price of zero or less take that path; a positive price throws.
 * CurMemberInfo must be assigned before paying.
 */
namespace MiveDor.Cashier.Client.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using Prism.Commands;
    using MiveDor.Cashier.Business.GenericOrdering.TicketPrinting;
    using MiveDor.Cashier.Business.Pay;
    using MiveDor.Cashier.BusinessProcess.Pay;
    using MiveDor.Cashier.Common.Extens;
    using MiveDor.Cashier.Common.Global;
    using MiveDor.Cashier.Common.Model;
    using MiveDor.Cashier.Common.Share;
    using MiveDor.Cashier.Common.Toast;
    using MiveDor.Cashier.Infrastructure.ExceptionHandling;
    using MiveDor.Cashier.Infrastructure.Extensions;
    using MiveDor.Cashier.Infrastructure.Global;
    using MiveDor.Cashier.Infrastructure.Helper;
    using MiveDor.Cashier.Model;
    using MiveDor.Cashier.Model.DbEntity;
    using MiveDor.Cashier.Model.Enums;
    using MiveDor.Cashier.Model.Member.PLUSMember;
    using MiveDor.Cashier.Model.Product;
    using MiveDor.Cashier.Print.TicketTemplate;
    using MiveDor.Cashier.Service;
    using MiveDor.Cashier.Service.Common;
    using MiveDor.Cashier.Service.Hub.PayProvider.Model;
    using MiveDor.Cashier.Service.Member;
    using MiveDor.Cashier.Service.PayService;
    using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;
    using MiveDor.Cashier.Service.ServerApi.Member;
    using MiveDor.Cashier.UI.Controls;

    public class BuyPlusMemberViewModel : MiveDorViewModelBase
    {
        private bool _isPlusMember;

        public bool IsPlusMember {
            get => _isPlusMember;
            set {
                if (_isPlusMember == value) {
                    return;
                }

                _isPlusMember = value;
                OnPropertyChanged(() => IsPlusMember);
            }
        }

        /// <summary>
        /// Holds the member the purchase is for. It is read by order building, by the server call
        /// and by the reload in ShowSuccess.
        /// </summary>
        private QueryMemberModel _curMemberInfo;

        /// <summary>
        /// Besides its own change, the setter raises notifications for
        /// PosMainView.OnlyShowPayContainer and for the name "CurrentMember", and copies
        /// isPlusMember into IsPlusMember. Assigning null leaves IsPlusMember as it was.
        /// </summary>
        public QueryMemberModel CurMemberInfo {
            get => _curMemberInfo;
            set {
                if (Equals(_curMemberInfo, value)) {
                    return;
                }

                _curMemberInfo = value;
                OnPropertyChanged(() => CurMemberInfo);
                OnPropertyChanged(() => PosMainView.OnlyShowPayContainer);
                OnPropertyChanged("CurrentMember");
                if (value != null) IsPlusMember = value.isPlusMember;
            }
        }

        private int _daysRemaining;

        public int DaysRemaining {
            get => _daysRemaining;
            set {
                if (_daysRemaining == value) {
                    return;
                }

                _daysRemaining = value;
                OnPropertyChanged(() => DaysRemaining);
            }
        }

        /// <summary>
        /// Grid of scheme tiles built in code by InitPlusScheme. Replacing it raises a change
        /// notification so bindings pick up the new instance.
        /// </summary>
        private UniformGrid _memberPlusSchemePanel;

        public UniformGrid MemberPlusSchemePanel {
            get => this._memberPlusSchemePanel;
            set {
                if (Equals(this._memberPlusSchemePanel, value)) {
                    return;
                }

                this._memberPlusSchemePanel = value;
                OnPropertyChanged(() => MemberPlusSchemePanel);
            }
        }

        /// <summary>
        /// Passes null to the base constructor and loads the scheme tiles at once. The scheme
        /// service is therefore called as soon as the view model is created.
        /// </summary>
        public BuyPlusMemberViewModel()
            : base(null)
        {
            InitPlusScheme();
        }

        /// <summary>
        /// Replaces the grid with a new four-column one and adds one tile per scheme. Each tile's
        /// Tag holds its PlusSchemeModel, which CustomRadionButton_Click reads back to learn which
        /// scheme was chosen. Calling this again discards the old tiles along with their checked
        /// state.
        /// </summary>
        public void InitPlusScheme()
        {
            var data = _plusService.GetPlusSchemeList("");
            MemberPlusSchemePanel = new UniformGrid {
                Columns = 4
            };

            foreach (var item in data)
            {
                // FindResource throws if no resource with this key is reachable from the
                // application. Tiles share the same colours and are not focusable; only the Tag,
                // name, rounded price and valid days differ from one tile to the next.
                var display = new BuyPlusMemberEquityPlan {
                    Tag = item,
                    BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#019BFE")),
                    Template = (ControlTemplate) Application.Current.FindResource("BuyPlusMemberEquityPlan"),
                    SchemeName = item.schemeName,
                    Price = item.sellingPrice.RoundPrice(),
                    NomalBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE8F6FF")),
                    NomalForground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF019BFE")),
                    Selectedbackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF019BFE")),
                    SelectedForground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF")),
                    ValidDay = item.validDay,
                    Height = 128,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(0, 0, 0, 10),
                    Focusable = false
                };
                // Every tile shares one handler, which also unchecks the others, so the grid
                // behaves like a radio-button group.
                display.Click += CustomRadionButton_Click;
                MemberPlusSchemePanel.Children.Add(display);
            }
        }

        /// <summary>
        /// Scheme chosen by the last tile click. It is null until then, and while null
        /// ExecuteBuyPlusMemberPay stops with a toast.
        /// </summary>
        private PlusSchemeModel _selectPlusScheme;

        public PlusSchemeModel SelectPlusScheme
        {
            get => this._selectPlusScheme;
            set
            {
                if (Equals(this._selectPlusScheme, value))
                {
                    return;
                }

                this._selectPlusScheme = value;
                OnPropertyChanged(() => CurMemberInfo);
                OnPropertyChanged(() => PosMainView.OnlyShowPayContainer);
                OnPropertyChanged("EmbeddedWxPayCode");
            }
        }

        /// <summary>
        /// Clears every benefit string and the selection first, so text from a previously chosen
        /// scheme never survives. Clearing the selection also means setting the same scheme again
        /// still passes the Equals check in the setter. The handler then forces the clicked tile
        /// checked, unchecks the rest, loads the detail and rebuilds the strings.
        /// </summary>
        private void CustomRadionButton_Click(object sender, RoutedEventArgs e)
        {
            CouponStr = "";
            CouponPackageStr = RegularCouponStr = RegularCashStr = RegularCouponPackageStr = "";
            RegularProductStr = BuySpecialProducts = "";
            SelectPlusScheme = null;

            var b = sender as BuyPlusMemberEquityPlan;
            if (b.IsChecked == false)
            {
                b.IsChecked = true;
            }

            SelectPlusScheme = b.Tag as PlusSchemeModel;
            // A tile whose Tag is not a PlusSchemeModel leaves the selection null and every
            // benefit string empty.
            if (SelectPlusScheme == null)
                return;
            // The Cast expects every child to be a BuyPlusMemberEquityPlan, as InitPlusScheme
            // adds. Tiles are matched by scheme id, not by reference.
            foreach (var item in MemberPlusSchemePanel.Children.Cast<BuyPlusMemberEquityPlan>())
            {
                if (((PlusSchemeModel)item.Tag).id != SelectPlusScheme.id)
                {
                    item.IsChecked = false;
                }
            }

            // The detail may be null. Every use below goes through ?. or a null check, so a null
            // detail leaves all benefit strings empty.
            CurrentSchemeDetail = _plusService.QueryPlusSchemeDetail(SelectPlusScheme.id);
            // Each coupon is appended with a leading full-width comma. For example, coupons A×2
            // and B×1 give "，A 2张，B 1张", which starts with a separator. Package text follows the
            // same pattern using number.
            CurrentSchemeDetail?.coupons?.ForEach(o =>
            {
                CouponStr += $"，{o.couponName} {o.quantity.ToIntEx()}张";
            });

            CurrentSchemeDetail?.couponPackages?.ForEach(o =>
            {
                CouponPackageStr += $"，{o.couponsPackageName} {o.number.ToIntEx()}个";
            });

            var tmpstr = "";
            var tmpfixedCycle = "";
            // tmpstr depends only on the scheme's cycle type and day, not on the item, so each
            // iteration writes the same prefix. An empty or null list leaves it empty and produces
            // no text. Type 1 gives a monthly prefix with the day number; any other value gives a
            // weekly prefix built from the day passed through OneBitNumberToChinese.
            CurrentSchemeDetail?.fixedCycleCoupons?.ForEach(o =>
            {
                if (CurrentSchemeDetail.fixedCycleCouponType == 1)
                    tmpstr = $"每月固定{CurrentSchemeDetail.fixedCycleCouponDay}号，赠送";
                else
                    tmpstr = "每周固定星期" + CurrentSchemeDetail.fixedCycleCouponDay.ToStringEx().OneBitNumberToChinese() + "，赠送";
                tmpfixedCycle += $"{o.couponName} {o.quantity.ToIntEx()}张，";
            });
            // Items are appended with a trailing separator, which is cut at its last occurrence.
            // For example, "A 1张，B 2张，" becomes "A 1张，B 2张", and the prefix is then put in front.
            if (!string.IsNullOrEmpty(tmpstr) && !string.IsNullOrEmpty(tmpfixedCycle))
            {
                var pos = tmpfixedCycle.LastIndexOf("，");
                if (pos > 0)
                {
                    tmpfixedCycle = tmpfixedCycle.Remove(pos);
                }

                RegularCouponStr = tmpstr + tmpfixedCycle;
            }

            // Unlike the other groups, cash text is set whenever a detail is loaded, even without
            // items to loop over. Type 1 gives the monthly form; any other value gives the weekly
            // form. The amount is passed through RoundPrice in both.
            if (CurrentSchemeDetail?.fixedCycleCashType == 1)
            {
                RegularCashStr =
                    $"每月固定{CurrentSchemeDetail.fixedCycleCashDay}号，赠送现金{CurrentSchemeDetail.fixedCycleCashNumber.RoundPrice()}元";
            }
            else if (CurrentSchemeDetail != null)
            {
                RegularCashStr =
                    $"每周固定星期{CurrentSchemeDetail.fixedCycleCashDay.ToStringEx().OneBitNumberToChinese()}，赠送现金{CurrentSchemeDetail.fixedCycleCashNumber.RoundPrice()}元";
            }

            // Reset before each group so a prefix or item list from the previous group cannot
            // satisfy the non-empty check of the next one.
            tmpstr = "";
            tmpfixedCycle = "";
            CurrentSchemeDetail?.fixedCycleCouponPackages?.ForEach(o =>
            {
                if (CurrentSchemeDetail.fixedCycleCouponPackageType == 1)
                {
                    tmpstr = $"每月固定{CurrentSchemeDetail.fixedCycleCouponPackageDay}号，赠送";
                }
                else
                {
                    tmpstr = ("每周固定星期" + CurrentSchemeDetail.fixedCycleCouponPackageDay.ToStringEx().OneBitNumberToChinese() + "，赠送");
                }

                tmpfixedCycle += $"{o.couponsPackageName} {o.number.ToIntEx()}个，";
            });
            if (!string.IsNullOrEmpty(tmpstr) && !string.IsNullOrEmpty(tmpfixedCycle))
            {
                var pos = tmpfixedCycle.LastIndexOf("，");
                if (pos > 0)
                {
                    tmpfixedCycle = tmpfixedCycle.Remove(pos);
                }

                RegularCouponPackageStr = tmpstr + tmpfixedCycle;
            }

            tmpstr = "";
            tmpfixedCycle = "";
            // Same prefix and trimming scheme as the coupon groups, listing each product's pname
            // and number.
            CurrentSchemeDetail?.fixedCycleProducts?.ForEach(o =>
            {
                if (CurrentSchemeDetail.fixedCycleProductType == 1)
                    tmpstr = $"每月固定{CurrentSchemeDetail.fixedCycleProductDay}号，赠送";
                else
                    tmpstr = "每周固定星期" + CurrentSchemeDetail.fixedCycleProductDay.ToStringEx().OneBitNumberToChinese() + "，赠送";
                tmpfixedCycle += $"{o.pname} {o.number.ToIntEx()}个，";
            });
            if (!string.IsNullOrEmpty(tmpstr) && !string.IsNullOrEmpty(tmpfixedCycle))
            {
                var pos = tmpfixedCycle.LastIndexOf("，");
                if (pos > 0)
                {
                    tmpfixedCycle = tmpfixedCycle.Remove(pos);
                }

                RegularProductStr = tmpstr + tmpfixedCycle;
            }

            tmpstr = "";
            tmpfixedCycle = "";
            // The special-price prefix carries no day, only monthly for type 1 or weekly
            // otherwise, and each item shows its limitNumber.
            CurrentSchemeDetail?.fixedCycleBuySpecialProducts?.ForEach(o =>
            {
                if (CurrentSchemeDetail.fixedCycleBuySpecialProductType == 1)
                    tmpstr = "每月固定享受特价商品，";
                else
                    tmpstr = "每周固定享受特价商品，";
                tmpfixedCycle += $"{o.pname} {o.limitNumber.ToIntEx()}个，";
            });
            if (!string.IsNullOrEmpty(tmpstr) && !string.IsNullOrEmpty(tmpfixedCycle))
            {
                var pos = tmpfixedCycle.LastIndexOf("，");
                if (pos > 0)
                {
                    tmpfixedCycle = tmpfixedCycle.Remove(pos);
                }

                BuySpecialProducts = tmpstr + tmpfixedCycle;
            }
        }
        /// <summary>
        /// Field initializers run before the constructor body, so _plusService already exists when
        /// the constructor calls InitPlusScheme.
        /// </summary>
        private readonly PlusMemberService _plusService = new PlusMemberService();
        private readonly MemberApi _memberApi = new MemberApi();
        /// <summary>
        /// Starts as an empty detail rather than null, so bindings see an object before any tile is
        /// clicked. After a click it holds whatever QueryPlusSchemeDetail returned, which may be
        /// null.
        /// </summary>
        private PlusSchemeDetail _currentSchemeDetail = new PlusSchemeDetail();

        public PlusSchemeDetail CurrentSchemeDetail
        {
            get => _currentSchemeDetail;
            set
            {
                if (Equals(_currentSchemeDetail, value))
                {
                    return;
                }

                _currentSchemeDetail = value;
                OnPropertyChanged(() => CurrentSchemeDetail);
            }
        }

        /// <summary>
        /// Each benefit-text property compares ordinally and raises a notification only on a real
        /// change. All of them are cleared and rebuilt by CustomRadionButton_Click.
        /// </summary>
        private string couponStr;

        public string CouponStr
        {
            get => couponStr;
            set
            {
                if (string.Equals(couponStr, value, StringComparison.Ordinal))
                {
                    return;
                }

                couponStr = value;
                OnPropertyChanged(() => CouponStr);
            }
        }

        private string couponPackageStr;

        public string CouponPackageStr
        {
            get => couponPackageStr;
            set
            {
                if (string.Equals(couponPackageStr, value, StringComparison.Ordinal))
                {
                    return;
                }

                couponPackageStr = value;
                OnPropertyChanged(() => CouponPackageStr);
            }
        }

        private string regularCouponStr;

        public string RegularCouponStr
        {
            get => regularCouponStr;
            set
            {
                if (string.Equals(regularCouponStr, value, StringComparison.Ordinal))
                {
                    return;
                }

                regularCouponStr = value;
                OnPropertyChanged(() => RegularCouponStr);
            }
        }

        private string regularCashStr;

        public string RegularCashStr
        {
            get => regularCashStr;
            set
            {
                if (string.Equals(regularCashStr, value, StringComparison.Ordinal))
                {
                    return;
                }

                regularCashStr = value;
                OnPropertyChanged(() => RegularCashStr);
            }
        }

        private string regularCouponPackageStr;

        public string RegularCouponPackageStr
        {
            get => regularCouponPackageStr;
            set
            {
                if (string.Equals(regularCouponPackageStr, value, StringComparison.Ordinal))
                {
                    return;
                }

                regularCouponPackageStr = value;
                OnPropertyChanged(() => RegularCouponPackageStr);
            }
        }

        private string regularProductStr;

        public string RegularProductStr
        {
            get => regularProductStr;
            set
            {
                if (string.Equals(regularProductStr, value, StringComparison.Ordinal))
                {
                    return;
                }

                regularProductStr = value;
                OnPropertyChanged(() => RegularProductStr);
            }
        }

        private string buySpecialProducts;

        public string BuySpecialProducts
        {
            get => buySpecialProducts;
            set
            {
                if (string.Equals(buySpecialProducts, value, StringComparison.Ordinal))
                {
                    return;
                }

                buySpecialProducts = value;
                OnPropertyChanged(() => BuySpecialProducts);
            }
        }

        /// <summary>
        /// The getter builds a new DelegateCommand on every read. Both pay commands run the same
        /// purchase path and differ only in the sign string they pass.
        /// </summary>
        public ICommand MobilePayCommand => new DelegateCommand(() =>
        {
            ExecuteBuyPlusMemberPay(MobileSign);
        });

        private const string MobileSign = "mobile";

        public ICommand CashPayCommand => new DelegateCommand(() =>
        {
            ExecuteBuyPlusMemberPay("");
        });

        /// <summary>
        /// The order is built before the price is checked, so a missing CurMemberInfo fails there.
        /// A positive selling price throws ServiceException instead of paying. Otherwise the order
        /// is saved with an empty payment method and marked paid with blank pay results, then the
        /// member is reloaded and the window closes.
        /// </summary>
        private void ExecuteBuyPlusMemberPay(string paySign)
        {
            if (SelectPlusScheme == null)
            {
                Toast.Show("当前未选中需购买的PLUS会员方案");
                return;
            }

            var plusPurchaseOrder = BuildPlusPurchaseOrder();
            if (SelectPlusScheme.sellingPrice > 0)
            {
                throw new ServiceException("暂不支持");
            }
            else
            {
                // PosPayMode.Empty supplies the payment method id, sign and name that
                // CreateExchangeOrder copies onto the order.
                var args = new PayStartEventArgs
                {
                    PaymentMethod = PosPayMode.Empty
                };
                CreateExchangeOrder(args, plusPurchaseOrder);

                // These pay results are freshly constructed; if PayQueryResult.PayTime is null,
                // the success handler records the current time as the pay time.
                OnExchangeOrderPaySuccess(new PayCompleteEventArgs()
                {
                    PayQueryResult = new PayQueryResult(),
                    PayParam = new PayParam()
                }, plusPurchaseOrder);

                ShowSuccess();
            }
        }

        /// <summary>
        /// Reloads the member from the server by id so the shown days and PLUS flag reflect the new
        /// membership. The CurMemberInfo setter already copies isPlusMember, so the later
        /// IsPlusMember assignment changes nothing when the values match. CurMemberInfo must be
        /// non-null before the call. The method ends by closing with OK.
        /// </summary>
        private void ShowSuccess()
        {
            CurMemberInfo = _memberApi.GetMemberById(CurMemberInfo.id);
            DaysRemaining = CurMemberInfo.DaysRemaining;
            IsPlusMember = CurMemberInfo.isPlusMember;
            Toast.Show("购买成功");
            CloseWindowOk();
        }

        /// <summary>
        /// Needs both SelectPlusScheme and CurMemberInfo. An existing PLUS member's term is
        /// extended: with 10 days remaining and a 30-day scheme, ValidDay is 40, BeginDate keeps
        /// the old begin date and EndDate is the old end date plus 30 days. A non-member gets
        /// ValidDay 30, starting now and ending now plus 30 days. OrderPayNo is derived from the
        /// new order number. The order starts open, not valid, not uploaded, with TryCount 1 and
        /// TradeTime set from Consts.NullDateTime.
        /// </summary>
        private PlusPurchaseOrder BuildPlusPurchaseOrder()
        {
            var orderNo = OrderNoService.GenerateOrderNo(TradeOrderType.SaleOrder);
            var orderPayNo = OrderPaymentHelper.GenerateTradeNo(orderNo);
            var plusPurchaseOrder = new PlusPurchaseOrder
            {
                Id = IdWorker.Instance.nextId(),
                TenantId = ShareData.TenantId,
                StoreId = ShareData.StoreId,
                ShiftId = ShiftViewModel.PosShiftLog.ID,
                PosId = ShareData.posId,
                PosNo = ShareData.posNo,
                OrderNo = orderNo,
                MemberType = (PlusMemberType)SelectPlusScheme.memberType,
                MemberId = CurMemberInfo.id,
                MemberName = CurMemberInfo.mname,
                MemberNo = CurMemberInfo.memberNo,
                MemberMobile = CurMemberInfo.mobile,
                MemberCardNo = CurMemberInfo.cardNo,
                Amount = SelectPlusScheme.sellingPrice.RoundPrice(),
                PlusSchemeId = SelectPlusScheme.id,
                PlusSchemeName = SelectPlusScheme.schemeName,
                SaleTime = DateTime.Now.ToDateTimeString(),
                CreateUserId = ShareData.UserId,
                CreateUserNo = Global.UserInfo.merchantName,
                CreateUserName = ShareData.UserName,
                ModifyUserId = ShareData.UserId,
                ModifyUserNo = Global.UserInfo.merchantName,
                ModifyUserName = ShareData.UserName,
                UploadMessage = "",
                UploadStatus = TaskHandleStatus.NoHandle,
                UploadTime = DateTime.Now.ToDateTimeString(),
                TryCount = 1,
                OrderPayNo = orderPayNo,
                ChannelPayNo = "",
                TradeStatus = TradeStatus.Opening,
                Valid = false,
                TradeTime = Consts.NullDateTime.ToDateTimeString(),
                ValidDay = (CurMemberInfo.isPlusMember ? CurMemberInfo.DaysRemaining + SelectPlusScheme.validDay : SelectPlusScheme.validDay),
                BeginDate = (CurMemberInfo.isPlusMember ? CurMemberInfo.plusMemberBeginDateStr : DateTime.Now.ToDateTimeString()),
                EndDate = (CurMemberInfo.isPlusMember ? CurMemberInfo.plusMemberEndDate.AddDays(SelectPlusScheme.validDay).ToDateTimeString() : DateTime.Now.AddDays(SelectPlusScheme.validDay).ToDateTimeString())
            };

            return plusPurchaseOrder;
        }

        /// <summary>
        /// Copies the payment method's id, sign and name onto the order, derives PayMethodType from
        /// the sign, and saves the order. It must run before OnExchangeOrderPaySuccess, which
        /// updates the saved order by Id and reads PayMethodType.
        /// </summary>
        private void CreateExchangeOrder(PayStartEventArgs args, PlusPurchaseOrder plusPurchaseOrder)
        {
            var paymentMethod = args.PaymentMethod;

            plusPurchaseOrder.PayMethodId = paymentMethod.ID;
            plusPurchaseOrder.PayMethodSign = paymentMethod.Pmsign;
            plusPurchaseOrder.PayMethodName = paymentMethod.Pmname;
            plusPurchaseOrder.PayMethodType = PayHelper.MapPaymentSignToPaymentType(paymentMethod.Pmsign);

            _plusService.CreatePlusPurchaseOrder(plusPurchaseOrder);
        }

        /// <summary>
        /// Records the channel trade number on the saved order only when the pay result carries a
        /// non-empty one.
        /// </summary>
        private void OnExchangePayCreate(PayResult payResult, PlusPurchaseOrder plusPurchaseOrder)
        {
            if (payResult.ChannelTradeNo.IsNotNullAndEmpty())
            {
                this._plusService.SavePlusOrderChannelTradeNo(plusPurchaseOrder.Id, payResult.ChannelTradeNo);
            }
        }

        /// <summary>
        /// Marks the local order paid first, outside the try, so a failure there propagates to the
        /// caller. It then asks the server to open the membership, sending the scheme price and id,
        /// member id, order number, POS number and a payment type mapped from PayMethodType. A
        /// false first tuple item shows the second item as a toast and skips printing. Exceptions
        /// inside the try go to ExceptionHandler.
        /// </summary>
        private void OnExchangeOrderPaySuccess(PayCompleteEventArgs completedArgs, PlusPurchaseOrder plusPurchaseOrder)
        {
            _plusService.SetPlusOrderPaySuccess(plusPurchaseOrder.Id, completedArgs.PayQueryResult.PayTime ?? DateTime.Now);
            var type = PayHelper.ConvertPaymentMethodToUsualPayType(plusPurchaseOrder.PayMethodType).ToInt();
            try
            {
                var param = new OpenPlusPurchaseParameter
                {
                    amount = SelectPlusScheme.sellingPrice,
                    memberId = CurMemberInfo.id,
                    orderNo = plusPurchaseOrder.OrderNo,
                    plusSchemeId = SelectPlusScheme.id,
                    posNo = ShareData.posNo,
                    paymentType = type
                };
                var result = _plusService.OpenPlusPurchase(param);
                if (!result.Item1)
                {
                    Toast.Show(result.Item2);
                    return;
                }

                PrintPlusPurchaseOrderTicket(plusPurchaseOrder, paymentSign: plusPurchaseOrder.PayMethodSign);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "开通plus会员出错");
            }
        }

        /// <summary>
        /// Runs on a thread-pool task so building the ticket, printing and opening the cash box do
        /// not block the caller. The task reads the order object after this method has returned.
        /// </summary>
        private void PrintPlusPurchaseOrderTicket(PlusPurchaseOrder plusPurchaseOrder, string paymentSign)
        {
            //打印小票
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var plusPurchaseTicket = new PlusPurchaseTicket();
                plusPurchaseTicket.InitData(plusPurchaseOrder);
                TicketPrintHelper.PrintTicketAndOpenCashBox(plusPurchaseTicket, paymentSign);
            });
        }
    }
}
